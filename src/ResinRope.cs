/*
 * Stretches coloured ropes from a point on the dummy to a point elsewhere in the scene. The
 * instance from InitResinRope is a manager: UpdateResinRope starts a temporary rope when a click
 * lands on the dummy, drags its free end with the mouse, and on release keeps it only if the end
 * lies on a collider outside the dummy. Each rope is its own ResinRope holding two pivots, a
 * spring joint and a line renderer, and updateRopes redraws the temporary and kept ropes every
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResinRope : MonoBehaviour {

	private ResinRope tempRope;
	private Dummy dummy;
	private GameObject pivot, pivotA, pivotB;
	private List<ResinRope> ropes;
	private SpringJoint joint;
	private LineRenderer ropeRender;

	public static ResinRope InitResinRope(GameObject pivot, Dummy dummy){
		GameObject obj = new GameObject("ResinRopes");
		ResinRope resinRope = obj.AddComponent<ResinRope>();
		resinRope.ropes = new List<ResinRope>();
		resinRope.pivot = pivot;
		resinRope.dummy = dummy;
		return resinRope;
	}

	/// <summary>
	/// The pivot prefab must carry a renderer and a Rigidbody, both read below. pivotA sits on the
	/// hit part under parent; pivotB, under container, carries the component, the joint tied to
	/// parent's Rigidbody, and the line renderer.
	/// </summary>
	public static ResinRope CreateResinRope(GameObject pivot, Dummy dummy, Transform parent, Color color, Vector3 pos, Transform container){
		GameObject obj = Instantiate(pivot) as GameObject;
		ResinRope rope = obj.AddComponent<ResinRope>();

		//ropesPivot
		rope.pivotA = Instantiate(pivot) as GameObject;
		rope.pivotA.name = "Pivot-A";
		rope.pivotA.transform.position = pos;
		rope.pivotA.transform.parent = parent;
		//dragPivot
		rope.pivotB = obj;
		rope.pivotB.name = "Pivot-B";
		rope.pivotB.transform.position = pos;
		rope.pivotB.transform.parent = container;

		//joint
		rope.joint = obj.AddComponent<SpringJoint>();
		rope.joint.spring = 30;
		rope.joint.connectedBody = parent.gameObject.GetComponent<Rigidbody>();

		//rope
		rope.ropeRender = rope.pivotB.AddComponent<LineRenderer>();
		rope.ropeRender.SetWidth(0.1f, 0.1f);
		// Both pivots and the line share pivotB's material instance, so setting its colour tints
		// all three.
		Material mat = rope.pivotB.renderer.material;
		rope.pivotA.renderer.material = mat;
		rope.ropeRender.material = mat;
		rope.pivotB.renderer.material.color = color;

		// The free end is kinematic, so it stays where it is placed and the spring pulls the dummy
		// part toward it.
		rope.pivotB.GetComponent<Rigidbody>().isKinematic = true;

		return rope;
	}

	/// <summary>
	/// The rope's component lives on pivotB, so destroying the pivots removes the rope object too.
	/// </summary>
	public void destroyRope(){
		if(pivotA != null){
			Destroy(pivotA);
			Destroy(pivotB);
		}
	}

	public void destroyRopes(){
		if(ropes == null){
			return;
		}
		if(ropes.Count == 0){
			return;
		}
		// Walks backwards so removal during the loop keeps indices valid.
		for(int i = ropes.Count-1; i >= 0; i--){
			if(ropes[i] != null){
				ropes[i].destroyRope();
				ropes.Remove(ropes[i]);	
			}
		}
	}

	public void updateRopes(){
		if(tempRope){
			tempRope.updateRope();
		}
		if(ropes == null){
			return;
		}
		if(ropes.Count == 0){
			return;
		}
		// Iterates over a copy so destroyed ropes can be removed from the list mid-loop.
		foreach(ResinRope rope in ropes.ToArray()){
			if(rope != null){
				rope.updateRope();
			}else{
				ropes.Remove(rope);
			}
		}
		dummy.makeDraggable();
	}

	public void updateRope(){
		ropeRender.SetPosition(0, pivotA.transform.position);
		ropeRender.SetPosition(1, pivotB.transform.position);
	}

	public void UpdateResinRope(){
		// Once 10 ropes are kept, input is ignored.
		if(ropes.Count >= 10){
			return;
		}
		RaycastHit hit = new RaycastHit();
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
		if (Input.GetMouseButtonDown(0)) {
			Physics.Raycast(ray, out hit, 1000);
			if(hit.collider){
				if(hit.collider.transform.IsChildOf(dummy.transform)){
					// Each colour channel is random in 0..1, giving every rope its own tint.
					tempRope = CreateResinRope(pivot, dummy, hit.collider.transform, new Color(Random.Range(0f,1f), Random.Range(0f,1f), Random.Range(0f,1f)), hit.point, transform);
				}
			}
		}
		if(Input.GetMouseButton(0)){
			if(tempRope){
				if(Physics.Raycast(ray, out hit, 1000)){
					tempRope.pivotB.transform.position = hit.point;
				}
			}
		}
		if(Input.GetMouseButtonUp(0)){
			if(tempRope != null){
				Physics.Raycast(ray, out hit, 1000);
				// Kept only when released over a collider outside the dummy; otherwise both pivots
				// are destroyed.
				if(hit.collider && !hit.collider.transform.IsChildOf(dummy.transform)){
					dummy.makeDraggable();
					ropes.Add(tempRope);
					tempRope = null;
				}else{
					tempRope.destroyRope();
				}
			}
		}
	}
}
