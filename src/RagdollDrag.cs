/*
 * Lets the player pull a rigidbody under the mouse with a spring joint attached to a kinematic
 * holder object. InitRagdoll builds the holder and its params; UpdateRagdoll, polled each frame,
 * connects the joint on a click and starts dragObject. The coroutine moves the holder along the
 * mouse ray while the button is held, then restores the body's drag values and disconnects it.
 * dragTime grows through updateTimer and is zeroed on every frame of an active drag.
 */
using UnityEngine;
using System.Collections;

public class RagdollDrag : MonoBehaviour {
	
	private RagdollParams param;
	private float _dragTime = 0f;

	public static RagdollDrag InitRagdoll() {
		GameObject holder = new GameObject("RagdollDrag");
		RagdollDrag dragger = holder.AddComponent<RagdollDrag>();
		dragger.param = new RagdollParams();
		dragger.param.body = holder.AddComponent<Rigidbody>();
		dragger.param.springJoint = holder.AddComponent<SpringJoint>();
		dragger.param.body.isKinematic = true;
		dragger.param.cont = holder;
		return dragger;
	}

	/// <summary>
	/// Seconds summed by updateTimer calls without reset since the last reset.
	/// </summary>
	public float dragTime {
		get { return _dragTime; }
	}

	public void updateTimer(bool reset = false){
		if(reset == false){
			_dragTime += Time.deltaTime;
		}else{
			_dragTime = 0f;
		}
	}

	public void UpdateRagdoll(bool overrideKinematic = false) {
		if (Input.GetMouseButtonDown(0)) {
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100)) {
				if (!hit.rigidbody) {
					return;
				}
				// Kinematic bodies are skipped unless overrideKinematic is set; then the whole
				// ragdoll is switched to physics so the joint can move it.
				if (hit.rigidbody.isKinematic) {
					if (!overrideKinematic) {
						return;
					}
					prepareForDrag(hit.rigidbody, false);
				}

				// If the holder object was destroyed, a new holder is built and its params replace
				// the old ones.
				if (!param.springJoint) {
					param = InitRagdoll().param;
				}
				param.springJoint.transform.position = hit.point;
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

				StartCoroutine(dragObject(hit.distance));
			}
		}
	}

	private void prepareForDrag(Rigidbody body, bool kinematic) {
		if (!body) {
			return;
		}
		// The root Animation is stopped first, so animation does not keep driving the bodies once
		// physics takes over.
		if (body.transform.root.GetComponent<Animation>()) {
			body.transform.root.GetComponent<Animation>().Stop();
		}
		// Searching from the root covers every body in the hierarchy, including the one that was
		// hit.
		Rigidbody[] bodies = body.transform.root.GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody b in bodies) {
			b.isKinematic = kinematic;
		}
	}
	
	private IEnumerator dragObject(float distance) {
		float oldDrag = param.springJoint.connectedBody.drag;
		float oldAngularDrag = param.springJoint.connectedBody.angularDrag;
		param.springJoint.connectedBody.drag = param.drag;
		param.springJoint.connectedBody.angularDrag = param.angularDrag;
		while (Input.GetMouseButton(0)) {
			// Resetting each held frame keeps dragTime at zero while a drag lasts.
			updateTimer(true);
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Keeps the holder at the original hit distance along the current mouse ray, so the
			// body follows the cursor at a fixed depth.
			param.springJoint.transform.position = ray.GetPoint(distance);
			yield return 0;
		}
		if (param.springJoint.connectedBody) {
			param.springJoint.connectedBody.drag = oldDrag;
			param.springJoint.connectedBody.angularDrag = oldAngularDrag;
			param.springJoint.connectedBody = null;
		}
	}
	class RagdollParams {
		/// <summary>
		/// With a spring of 100 and drag 10 applied to the held body, the pull is softer and more
		/// damped than the drill's 10000 spring and zero drag.
		/// </summary>
		public float spring = 100;
		public float damper = 5;
		public float drag = 10;
		public float angularDrag = 5;
		public float distance = 0.2f;
		public bool attachToCenterOfMass = false;
		public SpringJoint springJoint;
		public Rigidbody body;
		public GameObject cont;
	}
}
