/*
 * Gives a building candidate hit points on each side. Setup reads the building's mesh bounds to
 * get a reference point on each of four sides. It then sorts every child vertex, in this object's
 * local space, into front, back, left and right lists by comparing it with the bounds centre.
 * GetHitPoint picks the side whose reference point is nearest a world point and returns a random
 * vertex from that side together with this transform. The lists are serialized so they can be
 * baked, and Awake builds them only when the front list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview {
	public class BuildingHitPointMarker : MonoBehaviour {

		[Header("Only needed in asset bundle")]
		[SerializeField]
		private MeshFilter _meshFilterForBounds;
		[SerializeField]
		private SkinnedMeshRenderer _skinnedMeshRendererForBounds;

		/// <summary>
		/// The side points are the midpoints of the bounds faces. Centre (0,1,0) with extents
		/// (2,1,3) gives front (0,1,3), back (0,1,-3), left (-2,1,0) and right (2,1,0).
		/// </summary>
		[SerializeField]
		private Vector3 _localFrontPosition;
		[SerializeField]
		private Vector3 _localBackPosition;
		[SerializeField]
		private Vector3 _localLeftPosition;
		[SerializeField]
		private Vector3 _localRightPosition;

		[Header("Needed Baked Data")]
		[SerializeField]
		public List<Vector3> _hitPointPositionsFront = new List<Vector3>();
		[SerializeField]
		private List<Vector3> _hitPointPositionsBack = new List<Vector3>();
		[SerializeField]
		private List<Vector3> _hitPointPositionsLeft = new List<Vector3>();
		[SerializeField]
		private List<Vector3> _hitPointPositionsRight = new List<Vector3>();

		void Awake() {
			// Baked data skips Setup. Setup appends to the lists without clearing them.
			if (_hitPointPositionsFront.Count <= 0) {
				Setup();
			}
		}

		public void Setup() {

			// If neither bounds source is set, the else branch throws.
			if (_meshFilterForBounds != null || _skinnedMeshRendererForBounds != null) {
				//One of them is not null, may we setup
				Mesh mesh = _meshFilterForBounds != null ? _meshFilterForBounds.mesh : _skinnedMeshRendererForBounds.sharedMesh;
				_localFrontPosition = new Vector3(mesh.bounds.center.x, mesh.bounds.center.y, mesh.bounds.center.z + mesh.bounds.extents.z);
				_localBackPosition = new Vector3(mesh.bounds.center.x, mesh.bounds.center.y, mesh.bounds.center.z - mesh.bounds.extents.z);
				_localLeftPosition = new Vector3(mesh.bounds.center.x - mesh.bounds.extents.x, mesh.bounds.center.y, mesh.bounds.center.z);
				_localRightPosition = new Vector3(mesh.bounds.center.x + mesh.bounds.extents.x, mesh.bounds.center.y, mesh.bounds.center.z);

				// GetComponentsInChildren also returns components on this object itself.
				List<MeshFilter> meshFilters = gameObject.GetComponentsInChildren<MeshFilter>().ToList<MeshFilter>();
				List<SkinnedMeshRenderer> skinnedMeshFilters = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>().ToList<SkinnedMeshRenderer>();

				foreach (MeshFilter meshFilter in meshFilters) {
					foreach (Vector3 vector3 in meshFilter.mesh.vertices) {
						// Each vertex goes from the child's space to world space and then into
						// this object's space, so all stored points share one frame.
						Vector3 globalPos = meshFilter.transform.TransformPoint(vector3);
						Vector3 localPos = transform.InverseTransformPoint(globalPos);

						//We add our hitpoint dependding on the perspective!
						if (localPos.z >= mesh.bounds.center.z) {
							_hitPointPositionsFront.Add(localPos);
						}
						if (localPos.z <= mesh.bounds.center.z) {
							_hitPointPositionsBack.Add(localPos);
						}
						if (localPos.x >= mesh.bounds.center.x) {
							_hitPointPositionsRight.Add(localPos);
						}
						if (localPos.x <= mesh.bounds.center.x) {
							_hitPointPositionsLeft.Add(localPos);
						}

					}
				}

				foreach (SkinnedMeshRenderer skinnedMesh in skinnedMeshFilters) {
					// sharedMesh vertices are the unposed mesh, not the current animated pose.
					foreach (Vector3 vector3 in skinnedMesh.sharedMesh.vertices) {
						Vector3 globalPos = skinnedMesh.transform.TransformPoint(vector3);
						Vector3 localPos = transform.InverseTransformPoint(globalPos);

						//We add our hitpoint dependding on the perspective!
						if (localPos.z >= mesh.bounds.center.z) {
							_hitPointPositionsFront.Add(localPos);
						}
						if (localPos.z <= mesh.bounds.center.z) {
							_hitPointPositionsBack.Add(localPos);
						}
						if (localPos.x >= mesh.bounds.center.x) {
							_hitPointPositionsRight.Add(localPos);
						}
						if (localPos.x <= mesh.bounds.center.x) {
							_hitPointPositionsLeft.Add(localPos);
						}
					}
				}
			}
			else {
				throw new Exception("Cannot setup without mesh filter!");
			}

		}

		/// <summary>
		/// Sides are checked in the order front, back, left, right, so a tie goes to the earlier
		/// one; distances 5, 3, 4, 6 pick back. Random.Range excludes its upper bound, and an empty
		/// list makes index 0 out of range.
		/// </summary>
		public HitPoint GetHitPoint(Vector3 referenceWorldPoint) {
			Vector3 globalFrontPos = transform.TransformPoint(_localFrontPosition);
			Vector3 globalBackPos = transform.TransformPoint(_localBackPosition);
			Vector3 globalLeftPos = transform.TransformPoint(_localLeftPosition);
			Vector3 globalRightPos = transform.TransformPoint(_localRightPosition);

			float distanceToFront = Vector3.Distance(globalFrontPos, referenceWorldPoint);
			float distanceToBack = Vector3.Distance(globalBackPos, referenceWorldPoint);
			float distanceToLeft = Vector3.Distance(globalLeftPos, referenceWorldPoint);
			float distanceToRight = Vector3.Distance(globalRightPos, referenceWorldPoint);

			//CLOSEST DISTANCE TO FRONT
			if (Mathf.Min(distanceToFront, distanceToBack, distanceToLeft, distanceToRight) == distanceToFront) {
				int randomIndex = UnityEngine.Random.Range(0, _hitPointPositionsFront.Count);

				return new HitPoint { HitTransform = this.transform, LocalPosition = _hitPointPositionsFront[randomIndex] };
			}
			//CLOSEST DISTANCE TO BACK
			if (Mathf.Min(distanceToFront, distanceToBack, distanceToLeft, distanceToRight) == distanceToBack) {
				int randomIndex = UnityEngine.Random.Range(0, _hitPointPositionsBack.Count);

				return new HitPoint { HitTransform = this.transform, LocalPosition = _hitPointPositionsBack[randomIndex] };
			}
			//CLOSEST DISTANCE TO LEFT
			if (Mathf.Min(distanceToFront, distanceToBack, distanceToLeft, distanceToRight) == distanceToLeft) {
				int randomIndex = UnityEngine.Random.Range(0, _hitPointPositionsLeft.Count);

				return new HitPoint { HitTransform = this.transform, LocalPosition = _hitPointPositionsLeft[randomIndex] };
			}
			//CLOSEST DISTANCE TO RIGHT
			if (Mathf.Min(distanceToFront, distanceToBack, distanceToLeft, distanceToRight) == distanceToRight) {
				int randomIndex = UnityEngine.Random.Range(0, _hitPointPositionsRight.Count);

				return new HitPoint { HitTransform = this.transform, LocalPosition = _hitPointPositionsRight[randomIndex] };
			}

			//Fallback
			return new HitPoint { HitTransform = this.transform, LocalPosition = new Vector3(0, 0, 0) };

		}

	}

	/// <summary>
	/// LocalPosition is relative to HitTransform; HitTransform.TransformPoint(LocalPosition) gives
	/// the world point.
	/// </summary>
	public class HitPoint {

		public Transform HitTransform {
			get; set;
		}
        public Vector3 LocalPosition {
			get; set;
		}

	}
}
