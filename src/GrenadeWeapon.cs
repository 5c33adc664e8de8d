/*
 * A component that throws timed grenades. The holder's instance (set up by CreateGrenadeWeapon)
 * raycasts from the main camera on each mouse press in updateGrenadeWeapon and spawns a grenade at
 * the hit point. Each spawned grenade gets its own GrenadeWeapon, which waits three seconds, plays
 * its particle system, hides its renderer, and pushes every rigidbody under the parent if the
 * parent has a Dummy. After the particle lifetime has passed, it destroys itself.
 */
using UnityEngine;
using System.Collections;

public class GrenadeWeapon : MonoBehaviour 
{
	private Transform _parent;
	private GameObject _grenadeObj;
	/// <summary>
	/// Shared by all grenades: it is the z at which each one spawns and the lower bound of the
	/// random z force.
	/// </summary>
	static float _distance = -1.2f;

	public GrenadeWeapon()
	{
	}

	public static GrenadeWeapon CreateGrenadeWeapon(GameObject grenadeObj, Transform parent, GameObject obj)
	{
		GrenadeWeapon grenade = obj.AddComponent<GrenadeWeapon>();
		grenade._grenadeObj = grenadeObj;
		grenade._parent = parent;
		return grenade;
	}

	public static GrenadeWeapon createGrenade(GameObject grenadeObj, Transform parent, Vector3 position)
	{
		GameObject grenade = Instantiate(grenadeObj, new Vector3(position.x, position.y, _distance),
		                    Quaternion.Euler(Random.Range( 0, 360),Random.Range(0, 360),Random.Range( 0, 360))) as GameObject;

		GrenadeWeapon gw = grenade.AddComponent<GrenadeWeapon>();
		// The x and y of the force are the hit point's coordinates. For example, a hit at (2, 5)
		// pushes with (2, 5, r), where r is between -1.2 and 700.
		grenade.rigidbody.AddForce(position.x, position.y, Random.Range(_distance, 700));
		gw.startCountDown(parent);

		return gw;
	}
	
	public bool updateGrenadeWeapon()
	{
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;

			//get the touch on screen
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
			if (Physics.Raycast(ray, out hit, 1000))
			{
				createGrenade(_grenadeObj, _parent, hit.point);
			}
		}
		// Returns false whether or not a grenade was thrown.
		return false;
	}

	private void startCountDown(Transform parent, float time = 3)
	{
		// Stopped here so the particles show only at the explosion.
		particleSystem.Stop();
		StartCoroutine(countDown(parent, time));
	}
	
	private IEnumerator countDown(Transform parent, float time)
	{
		yield return new WaitForSeconds(time);
		makeExplosion(parent);
		// Waits one particle lifetime so the explosion particles can play out before the object is
		// removed.
		yield return new WaitForSeconds(particleSystem.startLifetime);
		Destroy(this.gameObject);
	}

	private void makeExplosion(Transform parent)
	{
		particleSystem.Play();
		this.renderer.enabled = false;
		Dummy dummy = parent.GetComponent<Dummy>();
		if (dummy)
		{
			dummy.makeDraggable();
			foreach (Rigidbody limb in parent.GetComponentsInChildren<Rigidbody>())
			{
				limb.AddExplosionForce(1000,transform.position,10);
			}
		}
	}
}
