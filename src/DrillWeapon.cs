/*
 * Builds a hidden drill model inside a kinematic holder that carries a spring joint, and on a left
 * click pulls whatever rigidbody the mouse ray hits. CreateDrillWeapon sets up the holder, the
 * drill copy and one DrillParams instance that the other members read. UpdateDrillWeapon, polled
 * each frame, connects the joint on a fresh click and starts the dragObject coroutine. The
 * coroutine moves the joint and the spinning, fading-in drill along the mouse ray while the button
 * is held, fades the drill out after release, then restores the body's drag values.
 */
using UnityEngine;
using System.Collections;

public class DrillWeapon : MonoBehaviour {

	private DrillParams param;
	private GameObject _drillObj;
	public int speed = 10;

	/// <summary>
	/// The prefab copy must have a child named DrillNose and a renderer, since both are read here.
	/// The holder's Rigidbody is kinematic so its position can be set directly to steer the spring
	/// joint without physics moving it.
	/// </summary>
	public static DrillWeapon CreateDrillWeapon(GameObject drillObj, Transform parent){
		GameObject drill = Instantiate(drillObj) as GameObject;
		GameObject holder = new GameObject("Drill");
		DrillWeapon weapon = holder.AddComponent<DrillWeapon>();
		weapon.param = new DrillParams();
		weapon.param.body = holder.AddComponent<Rigidbody>();
		weapon.param.springJoint = holder.AddComponent<SpringJoint>();
		weapon.param.body.isKinematic = true;
		weapon.param.cont = holder;
		weapon.param.drill =  drill;
		weapon.param.drillNose = drill.transform.FindChild("DrillNose").transform;
		weapon.param.drillMat = drill.renderer.material;
		weapon.param.parent = parent;
		drill.transform.parent = holder.transform;
		drill.name = "DrillObject";
		// Starts fully transparent and inactive so the first drag can fade it in from clear.
		weapon.param.drillMat.color = Color.clear;
		weapon.param.drill.SetActive(false);
		return weapon;
	}

	/// <summary>
	/// Returns false on every path, so through Weapons.updateWeapons the drill never reports
	/// completion.
	/// </summary>
	public bool UpdateDrillWeapon() {
		if (Input.GetMouseButtonDown(0)) {
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100)) {
				// Hits on colliders without a rigidbody are ignored, because the joint needs a
				// body to connect to.
				if (!hit.rigidbody) {
					return false;
				}

				param.springJoint.transform.position = hit.point;
				// attachToCenterOfMass defaults to false, so normally the anchor is the joint's
				// own origin, which was just moved to the hit point.
				if (param.attachToCenterOfMass) {
					Vector3 anchor = transform.TransformDirection(hit.rigidbody.centerOfMass) +
						hit.rigidbody.transform.position;
					anchor = param.springJoint.transform.InverseTransformPoint(anchor);
					param.springJoint.anchor = anchor;

				} else {
					param.springJoint.anchor = Vector3.zero;
				}
				param.springJoint.spring = param.spring;
				param.springJoint.damper = param.damper;
				param.springJoint.maxDistance = param.distance;
				param.springJoint.connectedBody = hit.rigidbody;
				
				// Passing the hit distance keeps the grab point at the same depth along every
				// later mouse ray.
				StartCoroutine(dragObject(hit.distance));
			}
		}
		return false;
	}
	
	private IEnumerator dragObject(float distance) {
		// Saved here so the body's own drag values can be put back once the drag ends.
		float oldDrag = param.springJoint.connectedBody.drag;
		float oldAngularDrag = param.springJoint.connectedBody.angularDrag;
		param.springJoint.connectedBody.drag = param.drag;
		param.springJoint.connectedBody.angularDrag = param.angularDrag;
		while (Input.GetMouseButton(0)) {
			param.parent.GetComponent<Dummy>().makeDraggable();
			if(param.drill.activeSelf == false){
				param.drill.SetActive(true);
				param.drillMat.color = Color.clear;
			}
			// Lerp with t = deltaTime*10 closes part of the gap to grey each frame; at 60 fps t is
			// about 0.167, so roughly a sixth of the remaining gap.
			param.drillMat.color = Color.Lerp(param.drillMat.color, Color.grey, (Time.deltaTime*10));
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Vector3 drillPos = ray.GetPoint(distance);
			// Clamps the drag point to a minimum height of 0.8.
			if(drillPos.y < 0.8f){
				drillPos = new Vector3(drillPos.x, 0.8f, drillPos.z);
			}
			param.springJoint.transform.position = drillPos;
			// After placement the holder is nudged down by 30 units per second of frame time and
			// spun about its z axis at speed*300 degrees per second, which is 3000 with the
			// default speed of 10.
			param.springJoint.transform.Translate(0, -(Time.deltaTime*30f), 0);
			param.springJoint.transform.Rotate(0, 0,-(Time.deltaTime*(speed*300)));

			param.drill.transform.eulerAngles = new Vector3(-90, -90, 0);
			param.drill.transform.position = drillPos;
			// The nose spins at speed*100 degrees per second, 1000 with the default speed.
			param.drillNose.Rotate(-Time.deltaTime*(speed*100), 0, 0);
			yield return 0;
		}
		// Runs only while the button stays up; once alpha drops below 0.2 the drill is deactivated
		// and the loop ends. A new press ends it early with the drill still visible.
		while(!Input.GetMouseButton(0) && param.drill.activeSelf == true){
			param.drillMat.color = Color.Lerp(param.drillMat.color, Color.clear, (Time.deltaTime*10));
			if(param.drillMat.color.a < 0.2f){
				param.drill.SetActive(false);
			}
			yield return 0;
		}
		// The connected body may have been destroyed during the drag; in that case nothing is
		// restored.
		if (param.springJoint.connectedBody) {
			param.springJoint.connectedBody.drag = oldDrag;
			param.springJoint.connectedBody.angularDrag = oldAngularDrag;
			param.springJoint.connectedBody = null;
		}
	}

	/// <summary>
	/// One instance per weapon, filled by CreateDrillWeapon and read by the update and the
	/// coroutine.
	/// </summary>
	class DrillParams {
		public float spring = 10000;
		public float damper = 1;
		public float drag = 0;
		public float angularDrag = 0;
		public float distance = 0.01f;
		public bool attachToCenterOfMass = false;
		public SpringJoint springJoint;
		public Rigidbody body;
		public GameObject cont;
		public GameObject drill;
		public Transform drillNose;
		public Material drillMat;
		public Transform parent;
	}
}
