/*
 * Switches a rigged character between clip playback and physics ragdoll. InitRagdollAnimator adds
 * an Animation component holding every idle, restore and reaction clip under its own name. While
 * kinematic, mixAnimations crossfades a random clip of the requested kind, and a coroutine chains
 * the next after the clip plus a random pause: restore leads to reaction, reaction and idle lead
 * to idle. Going non-kinematic stops animation; restoreFromDrag later freezes the current pose
 * into a clip and blends back through a restore clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RagdollAnimator : MonoBehaviour {

	[System.Serializable]
	public class Animations{
		public AnimationClip[] restoreAnimations;
		public AnimationClip[] reactionAnimations;
		public AnimationClip[] idleAnimations;
	}

	public enum AnimationType{
		IDLE,
		REACTION,
		RESTORE
	}

	private Animations _animations;

	private Animation _animator;

	public bool isKinematic{
		get{
			// Reports only the first child rigidbody's flag, taking it as true for all bones; with
			// no rigidbodies it returns false.
			foreach(Rigidbody slave in transform.GetComponentsInChildren<Rigidbody>()){
				return slave.isKinematic;
			}
		
			return false;
		}
		set{
			//prevent weird animating
			if(!value){
				StopCoroutine("waitForAnimationEnd");
				_animator.Stop();
			}

			foreach(Rigidbody slave in transform.GetComponentsInChildren<Rigidbody>()){
				slave.isKinematic = value;
			}
		}
	}
	
	public static RagdollAnimator InitRagdollAnimator(GameObject obj,Animations animations,bool playOnStart = true){
		
		RagdollAnimator ragdoll = obj.AddComponent<RagdollAnimator>();
		ragdoll._animator =obj.AddComponent<Animation>();
		ragdoll._animations = animations;


		//add animations
		for(int i = 0; i < animations.idleAnimations.Length;i++){
				// Each clip is registered under its own name, which mixAnimations later passes to
				// CrossFade.
				ragdoll._animator.AddClip(animations.idleAnimations[i],animations.idleAnimations[i].name);
		}

		for(int i = 0; i < animations.restoreAnimations.Length;i++){
				ragdoll._animator.AddClip(animations.restoreAnimations[i],animations.restoreAnimations[i].name);
		}

		for(int i = 0; i < animations.reactionAnimations.Length;i++){
				ragdoll._animator.AddClip(animations.reactionAnimations[i],animations.reactionAnimations[i].name);
		}

		if(playOnStart) ragdoll.playAnimation();

		return ragdoll;
	}

		public void playAnimation(){
			// Colliders turn solid again, undoing stopAnimation's trigger mode.
			foreach(Collider collider in transform.GetComponentsInChildren<Collider>()){
					collider.isTrigger = false;
			}

			StopCoroutine("waitForAnimationEnd");
			isKinematic = true;
			
			mixAnimations(AnimationType.IDLE);
		}

		public void stopAnimation(){
			StopCoroutine("waitForAnimationEnd");
			
			isKinematic = true;
			foreach(Collider collider in transform.GetComponentsInChildren<Collider>()){
					// As triggers, the disabled dummy's colliders no longer block physical
					// contact.
					collider.isTrigger = true;
			}
		}

		public void restoreFromDrag(float time = 2,float waitTime = 2.5f){
				// Acts only once the ragdoll has been loose for waitTime: with the defaults, a
				// time of 3 restores and 2 does nothing.
				if(time >= waitTime && !isKinematic){
						isKinematic = true;
				// The baked clip holds the pose physics left, so the crossfade into the restore
				// clip starts from there.
				animation.AddClip(bakePosition(2),"pos");
				animation.Play("pos");
				mixAnimations(AnimationType.RESTORE);
				}
		}
	
		private void mixAnimations(AnimationType type){
		// Nothing plays while the bones are under physics.
		if(isKinematic){
		
			AnimationClip choosedAnim = null;
			
			if(type == AnimationType.RESTORE)
				choosedAnim = _animations.restoreAnimations[Random.Range(0,_animations.restoreAnimations.Length)];
			if(type == AnimationType.REACTION)
				choosedAnim = _animations.reactionAnimations[Random.Range(0,_animations.reactionAnimations.Length)];
			if(type == AnimationType.IDLE)
				choosedAnim = _animations.idleAnimations[Random.Range(0,_animations.idleAnimations.Length)];

			if(choosedAnim != null){
			_animator.clip = choosedAnim;
			_animator.CrossFade(choosedAnim.name);

			StopCoroutine("waitForAnimationEnd");
			if(type == AnimationType.RESTORE)
				StartCoroutine("waitForAnimationEnd",AnimationType.REACTION);
			if(type == AnimationType.REACTION || type == AnimationType.IDLE)
				StartCoroutine("waitForAnimationEnd",AnimationType.IDLE);
			}
		}
		}
		
		private IEnumerator waitForAnimationEnd(AnimationType type){
			// Waits the clip's length plus 0.2–1.5 s, so a 2 s clip waits 2.2–3.5 s before the
			// next mix.
			yield return new WaitForSeconds(_animator[_animator.clip.name].length + Random.Range(0.2f,1.5f));
			mixAnimations(type);
		}
		
		private void correctPosition(Transform target){
				foreach(Rigidbody slave in target.GetComponentsInChildren<Rigidbody>()){
						// Lifts any rigidbody below y=0.1 to exactly 0.1, keeping x and z.
						if(slave.transform.position.y < 0.1f){
								slave.transform.position = new Vector3(slave.transform.position.x,
				                                       0.1f,
				                                       slave.transform.position.z);
						}
				}
		}

		private string getPath ( Transform obj) 
		{  
				// Builds a slash-separated path from the scene root down, then drops the leading
				// slash: Head under Root/Spine gives Root/Spine/Head.
				string path = "/"+obj.name;  
				while ( obj.parent != null)  
				{   
						obj = obj.parent;   
						path = "/"+obj.name + path; 
				}  
				return path.Substring(1,path.Length-1);
		}

		private AnimationClip bakePosition(int time = 2){
				AnimationClip posClip = new AnimationClip();
				foreach(Transform bone in transform.GetComponentsInChildren<Transform>()){
						// Removing this object's name and slash turns the scene path into one
						// relative to this object, the form SetCurve takes.
						string path = getPath(bone).Replace(transform.name + "/",string.Empty);

						// Each curve is flat, with the same value at 0 and at time seconds, so the
						// clip holds the pose instead of moving it.
						posClip.SetCurve(path,typeof(Transform),"localPosition.x",AnimationCurve.Linear(0,bone.localPosition.x,time,bone.localPosition.x));
						posClip.SetCurve(path,typeof(Transform),"localPosition.y",AnimationCurve.Linear(0,bone.localPosition.y,time,bone.localPosition.y));
						posClip.SetCurve(path,typeof(Transform),"localPosition.z",AnimationCurve.Linear(0,bone.localPosition.z,time,bone.localPosition.z));

						posClip.SetCurve(path,typeof(Transform),"localRotation.x",AnimationCurve.Linear(0,bone.localRotation.x,time,bone.localRotation.x));
						posClip.SetCurve(path,typeof(Transform),"localRotation.y",AnimationCurve.Linear(0,bone.localRotation.y,time,bone.localRotation.y));
						posClip.SetCurve(path,typeof(Transform),"localRotation.z",AnimationCurve.Linear(0,bone.localRotation.z,time,bone.localRotation.z));
						posClip.SetCurve(path,typeof(Transform),"localRotation.w",AnimationCurve.Linear(0,bone.localRotation.w,time,bone.localRotation.w));
				}
				// Keeps the rotation curves on consistent quaternion signs so blending from them
				// does not take the long way round.
				posClip.EnsureQuaternionContinuity();
				return posClip;
		}


		
}
