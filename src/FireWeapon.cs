/*
 * Spawns short-lived fire effects where the mouse ray hits the target hierarchy or a Ball, and
 * tracks them in a list. The instance made by CreateFireWeapon owns that list; every spawned fire
 * carries its own FireWeapon marker whose _parent records the transform it was placed on.
 * countFires matches markers against that transform to cap fires per part, and clearFires prunes
 * entries whose objects have expired.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireWeapon : MonoBehaviour {

	private GameObject _fireObj;
	private List<FireWeapon> _fires;
	private Transform _parent;

	public static FireWeapon CreateFireWeapon(GameObject fireObj, Transform parent, GameObject obj){
		FireWeapon weapon = obj.AddComponent<FireWeapon>();
		weapon._fireObj = fireObj;
		weapon._fires = new List<FireWeapon>();
		weapon._parent = parent;
		return weapon;
	}

	public static FireWeapon createFire(GameObject fireObj, Vector3 position, Transform transform){
		// Each fire is parented to the hit transform and destroyed after 8 seconds, after which
		// its list entry tests false and clearFires drops it.
		GameObject fire = Instantiate(fireObj, position, Quaternion.Euler(-90, 0, 0)) as GameObject;
		fire.transform.parent = transform;
		FireWeapon marker = fire.AddComponent<FireWeapon>();
		marker._parent = transform;
		Destroy(fire, 8);
		return marker;
	}

	public bool validate(Transform trans){
		bool valid = false;
		if(_parent == trans){
			valid = true;
		}
		return valid;
	}

	public bool updateFireWeapon(){
		RaycastHit hit = inputBurn();
		clearFires();
		if(hit.collider){
			// At most 5 fires are placed on any one transform; once a hit happens with 30 or more
			// live fires tracked, this returns true.
			if(countFires(hit.collider.transform) < 5){
				_fires.Add(createFire(_fireObj, hit.point, hit.collider.transform));
			}
			if(_fires.Count >= 30){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns a default RaycastHit with no collider when the button is up or the hit is neither
	/// under _parent nor a Ball; callers test collider for that.
	/// </summary>
	public RaycastHit inputBurn(){
		if (Input.GetMouseButton(0)) {
			Ray ray;
			RaycastHit hit = new RaycastHit();
			ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
			Physics.Raycast(ray, out hit, 1000);
			if(hit.collider){
				if(hit.collider.transform.IsChildOf(_parent) || hit.collider.GetComponent<Ball>() != null){
					return hit;
				}
			}
		}
		return new RaycastHit();
	}
	
	private void clearFires(){
		if(_fires != null && _fires.Count > 0){
			// Walks backwards so removing an entry does not skip the next one.
			for(int i = _fires.Count-1; i >= 0; i--){
				if(!_fires[i]){
					_fires.Remove(_fires[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Destroys every tracked fire at once instead of waiting for its 8-second timer.
	/// </summary>
	public void removeFires(){
		if(_fires != null && _fires.Count > 0){
			for(int i = _fires.Count-1; i >= 0; i--){
				if(_fires[i] != null){
					Destroy(_fires[i].gameObject);
					_fires.Remove(_fires[i]);
				}
			}
		}
	}

	private int countFires(Transform trans){
		int x = 0;
		for(int i = _fires.Count-1; i >= 0; i--){
			if(_fires[i]){
				if(_fires[i].validate(trans)){
					x++;
				}
			}
		}
		return x;
	}
}
