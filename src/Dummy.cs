/*
 * The target character: attaches a ragdoll animator to itself, keeps the skinned mesh's material
 * for retexturing, and switches between animated and physics-driven states. initDummy must run
 * before the other methods, and ragdollDragger must be set before makeDraggable.
 */
using UnityEngine;

public class Dummy : MonoBehaviour {

		private Material _mainMaterial;
		private RagdollDrag _dragger;
		private RagdollAnimator _animator;

		private SkinnedMeshRenderer _renderer;

		public RagdollAnimator.Animations animations;

		public RagdollAnimator ragdollAnimator{get{return _animator;}}

		public RagdollDrag ragdollDragger{set{_dragger = value;}}
	public void initDummy()
    {
			_animator = RagdollAnimator.InitRagdollAnimator(gameObject, animations, false);
			_renderer = transform.Find("Dummy").GetComponent<SkinnedMeshRenderer>();
			_mainMaterial = _renderer.material;
    }

		public void playAnimation(){
				_animator.playAnimation();
		}

	/// <summary>
	/// Turning kinematic off stops animation and hands the bones to physics.
	/// </summary>
	public void makeDraggable(){
			_dragger.updateTimer(true);
			_animator.isKinematic = false;
	}

	public void enableDummy(bool enabled)
	{
		_renderer.enabled = enabled;
		if(!enabled) _animator.stopAnimation();
		else _animator.playAnimation();
	}

	public void setTexture(Texture2D texture)
	{
		_mainMaterial.mainTexture = texture;
	}

}
