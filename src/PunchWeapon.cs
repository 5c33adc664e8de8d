/*
 * Punches on a mouse press. It raycasts from the main camera, and if the hit collider is under
 * _parent or carries a Ball, it gives that collider's rigidbody a random push. Before the push,
 * the root's Animation is stopped and every rigidbody under the root is made non-kinematic.
 */
using UnityEngine;

public class PunchWeapon : MonoBehaviour 
{
	private Transform _parent;
	public PunchWeapon ()
	{
	}

	public static PunchWeapon CreatePunchWeapon(Transform parent, GameObject obj)
	{
		PunchWeapon pw = obj.AddComponent<PunchWeapon>(); 
		pw._parent = parent;
		return pw;
	}

	public bool updatePunchWeapon()
	{
		Rigidbody body = inputPunch();

		if (body)
		{
			prepareForDrag(body, false);
			// Int ranges exclude the upper bound, so x is from -10000 to 9999 and y and z are from
			// 3000 to 4999.
			body.AddForce(new Vector3(Random.Range(-10000, 10000), Random.Range(3000, 5000), Random.Range(3000, 5000)));
			return true;
		}
		return false;
	}

	private Rigidbody inputPunch()
	{
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0));
			// The return value is not used. On a miss, hit.collider stays null and the check below
			// fails.
			Physics.Raycast (ray, out hit, 1000);
			if (hit.collider && (hit.collider.transform.IsChildOf(_parent) || 
			   hit.collider.GetComponent<Ball>() != null))
			{
					// If the hit collider has no Rigidbody, this returns null, and
					// updatePunchWeapon returns false.
					return hit.collider.transform.GetComponent<Rigidbody>();
			}
		}
		return null;
	}

	private void prepareForDrag(Rigidbody body, bool kinematic) 
	{
		if (!body) 
		{
			return;
		}
		
		if (body.transform.root.GetComponent<Animation>())
		{
			body.transform.root.GetComponent<Animation>().Stop();
		}
		
		Rigidbody[] rigidbodies = body.transform.root.GetComponentsInChildren<Rigidbody>();
		
		foreach (Rigidbody rigidbody in rigidbodies) 
		{
			rigidbody.isKinematic = kinematic;
		}
	}
}
