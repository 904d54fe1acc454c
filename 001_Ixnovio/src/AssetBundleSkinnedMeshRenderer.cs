/*
 * Copies a SkinnedMeshRenderer's mesh, material, bones and bounds into serialized fields while the
 * setup flag is on. Later, when the object wakes without a renderer, it rebuilds one from those
 * fields. In setup mode Awake only reads from the existing renderer. Otherwise it adds a new
 * renderer with probes and shadows off, then rebinds the animator to it.
 */
using UnityEngine;

public class AssetBundleSkinnedMeshRenderer : MonoBehaviour {
	[Header("Make sure to uncheck unless setting up!")]
	[SerializeField] private bool _isSettingUp;
	
	[Header("Animator")]
	[SerializeField] private Animator _animator;
	
	[Header("SkinnedMeshRenderer Info")]
	[SerializeField] private Mesh _mesh;

	[SerializeField] private Material _material;
	[SerializeField] private Transform _rootBone;
	[SerializeField] private Transform[] _boneTransforms;

	[Header("Bounds")]
	[SerializeField] private Vector3 _center;
	[SerializeField] private Vector3 _extents;

	/// <summary>
	/// Setup mode expects a SkinnedMeshRenderer to already be on this object, because it reads from
	/// it.
	/// </summary>
	void Awake() {
		if (_isSettingUp) {
			SetupFromSkinnedMeshRenderer();
		} else {
			// A renderer that already exists is left alone, so rebuilding happens at most once and
			// the animator is not rebound in that case.
			if (gameObject.GetComponent<SkinnedMeshRenderer>() == null) {
				AddSkinnedMeshRenderer();
				// The Animator is rebound after the renderer is added so that it binds to the
				// newly assigned bones; _animator must be set.
				_animator.Rebind();
			}
		}
	}

	private void SetupFromSkinnedMeshRenderer() {
		var skinnedMeshRenderer = gameObject.GetComponent<SkinnedMeshRenderer>();
		_mesh = skinnedMeshRenderer.sharedMesh;
		_mesh.bindposes = skinnedMeshRenderer.sharedMesh.bindposes;
		_material = skinnedMeshRenderer.material;
		_rootBone = skinnedMeshRenderer.rootBone;
		_boneTransforms = skinnedMeshRenderer.bones;
		_center = skinnedMeshRenderer.localBounds.center;
		_extents = skinnedMeshRenderer.localBounds.extents;
	}

	public SkinnedMeshRenderer AddSkinnedMeshRenderer() {
		var skinnedMeshRenderer = gameObject.AddComponent<SkinnedMeshRenderer>();
		skinnedMeshRenderer.sharedMesh = _mesh;
		skinnedMeshRenderer.sharedMesh.bindposes = _mesh.bindposes;
		skinnedMeshRenderer.rootBone = _rootBone;
		// The Bounds starts from the renderer's current size, but its extents are then replaced,
		// so the final size is twice _extents; for example, extents (1,2,1) give a size of
		// (2,4,2).
		skinnedMeshRenderer.localBounds = new Bounds(_center, skinnedMeshRenderer.localBounds.size) {extents = _extents};
		skinnedMeshRenderer.material = _material;
		skinnedMeshRenderer.bones = _boneTransforms;
		skinnedMeshRenderer.skinnedMotionVectors = true;
		skinnedMeshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
		skinnedMeshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		skinnedMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		skinnedMeshRenderer.receiveShadows = false;
		
		return skinnedMeshRenderer;
	}
}
