/*
 * Drives an orthographic camera over a base view. Each LateUpdate it reads touches, or the
 * Horizontal axis, and then zooms, rotates the ground, or pans the camera, before pushing the view
 * back inside bound colliders. The IsZooming, IsRotating and IsPanning flags gate each other, so a
 * zoom cannot start during a rotation, a rotation cannot start during a zoom, and panning needs
 * exactly one touch; all three flags clear when no touches remain. Zoom changes up to three
 * cameras together and rescales the background plane and the pan threshold. When the base loads, a
 * background material is fetched from an asset bundle, chosen by the center tower's skin. A
 * Perlin-noise shake and a follow mode that lerps toward a target run alongside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview {

	public class BaseViewCamera : MonoBehaviour {

		[Header("Options")]
		public bool CanMove;
		public float speed;
		public float maxZoom;
		public float minZoom;
		public float zoomThreshold;
		public float rotateThreshold;
		public float panningThreshold;

		/// <summary>
		/// Set by ShakeCamera and cleared by its timer after 0.5 s; while it is true, Update
		/// offsets the camera every frame.
		/// </summary>
		public bool _isShaking;
		/// <summary>
		/// While true, CameraControl only calls FollowTarget and ignores gestures.
		/// </summary>
		public bool _isInFollowMode;

		private Vector2 mouseDelta = Vector2.zero;
		private Vector3 touchDeltaPosition = Vector3.zero;

		[Header("Bounds")]

		[SerializeField]
		private Transform boundsParent;

		[SerializeField]
		public Transform background;

		public bool IsZooming {
			get; private set;
		}
		public bool IsRotating {
			get; private set;
		}
		public bool IsPanning {
			get; private set;
		}

		/// <summary>
		/// Ground point that was under the finger; the value (888,888,888) means no previous touch
		/// and is restored whenever all touches end.
		/// </summary>
		private Vector3 _lastTouchPos;
		/// <summary>
		/// Rest position that each shake frame offsets from and that is restored when the shake
		/// ends.
		/// </summary>
		private Vector3 _preShakePos;
		private RaycastHit _mapHit;
		public Camera MainCamera;
		public Camera UICamera;
		public Camera WorldSpaceUICamera;
		private Vector3 startPos;
		private Vector2 lastMousePos;
		private IBaseViewer baseView;
		private ITime _time;
		private ICountLerpController _countLerpController;
		private IBaseProvider _baseProvider;
		private GameObject _targetToFollow;
		private bool _isMovingToTarget;

		/// <summary>
		/// Called by Zenject; subscribing here lets the background be set up once the base data is
		/// available.
		/// </summary>
		[Inject]
		public void Inject(IBaseViewer baseView, ITime time, ICountLerpController countLerpController, IBaseProvider baseProvider) {
			this.baseView = baseView;
			_time = time;
			_countLerpController = countLerpController;
			_baseProvider = baseProvider;

			_baseProvider.OnBaseLoaded += OnBaseLoaded;
		}

		/// <summary>
		/// Starts the background material load without waiting on its promise, then scales the
		/// plane to orthographicSize/5, the same ratio SetZoom uses: a size of 65 gives a scale of
		/// 13.
		/// </summary>
		private void OnBaseLoaded() {
			SetupBackgroundImage();
			//Resize plane

			background.localScale = new Vector3(MainCamera.orthographicSize / 5, 1, MainCamera.orthographicSize / 5);
		}

		private void Awake() {
			startPos = transform.position;
		}

		private void Update() {
			// Moves the bound colliders with the ground every frame so the KeepInBounds raycasts
			// find them where the ground is.
			boundsParent.position = baseView.Ground.position;
			if (_isShaking) {
				ApplyShake(PerlinShake());
			}
		}

		private void LateUpdate() {
			CameraControl();
		}

		/// <summary>
		/// Resolves after the material is assigned; rejects if fetching the bundle or the asset
		/// fails. The asset name is "Background_" plus the skin enum's name.
		/// </summary>
		private IPromise SetupBackgroundImage() {
			Promise promise = new Promise();

			// The Great Hall (center tower) decides the skin; with none, the default material is used.
			Ixnovio.Api.Poco.ParcelBuilding parcelBuilding = _baseProvider.LoadedBase.ParcelBuildings.Values.FirstOrDefault(b => b.ParcelBuildingType == Communication.Protobuf.ParcelBuildingTypeEnum.CenterTower);

			if (parcelBuilding != null) {
				Communication.Protobuf.BuildingSkinEnum parcelSkin = parcelBuilding.ParcelBuildingSkin;
				//Fetch material from assetbundle
				string backgroundName = string.Format("Background_{0}", parcelSkin.ToString());

				AssetBundleProvider.Models().Then(assetBundle => {
					return assetBundle.FetchAsset<Material>(backgroundName);
				}).Done(backgroundMaterial => {

					background.gameObject.GetComponent<Renderer>().material = backgroundMaterial;

					promise.Resolve();

				}, ex => {
					promise.Reject(ex);
				});
			}
			else {
				//Fallback, just take default material
				AssetBundleProvider.Models().Then(assetBundle => {
					return assetBundle.FetchAsset<Material>("Background_Default");
				}).Done(backgroundMaterial => {

					background.gameObject.GetComponent<Renderer>().material = backgroundMaterial;

					promise.Resolve();

				}, ex => {
					promise.Reject(ex);
				});
			}

			return promise;
		}

		/// <summary>
		/// The UI check blocks only the gestures; the no-touch reset and KeepInBounds still run
		/// when the pointer is over UI.
		/// </summary>
		private void CameraControl() {

			if (!IsPointerOverUIObject()) {

				//Do not allow movement when in follow mode
				if (_isInFollowMode) {
					FollowTarget();
					return;
				}

				// Two or more touches, or keyboard input, take the zoom and rotate path, and any
				// pan in progress is stopped.
				if (Input.touchCount >= 2 || Input.GetAxis("Horizontal") != 0) {

					// This must run before HandleZoom and HandleRotation because both read the
					// pinch and turn deltas it computes.
					DetectTouchMovement.Calculate();

					StopMovement();
					HandleZoom();

					HandleRotation();

					IsPanning = false;
				}
				else if (CanMove && Input.touchCount == 1) {
					IsZooming = false;
					IsRotating = false;
					HandleMovement();
				}

			}

			// With no fingers down, the flags and the anchor are reset so the next touch starts
			// fresh instead of jumping from an old point.
			if (Input.touchCount == 0 && !_isMovingToTarget) {
				IsZooming = false;
				IsRotating = false;
				IsPanning = false;
				_lastTouchPos = new Vector3(888, 888, 888);
				StopMovement();
			}

			// Runs every frame, whatever input path was taken.
			KeepInBounds();
		}

		/// <summary>
		/// A zoom starts once the pinch delta exceeds zoomThreshold and then continues while
		/// IsZooming is set, even for small deltas. Example: delta +10, speed 2 gives zoomSpeed
		/// 0.3, so size 65 becomes 65 - 3 = 62, clamped to [minZoom, maxZoom].
		/// </summary>
		private void HandleZoom() {
			if (Mathf.Abs(DetectTouchMovement.pinchDistanceDelta) > zoomThreshold || IsZooming) {
				if (!IsRotating) {
					IsZooming = true;
					float increment = -DetectTouchMovement.pinchDistanceDelta;
					float zoomSpeed = (0.15f) * speed;
					float orthographicSize = MainCamera.orthographicSize;

					float newZoom = Mathf.Clamp(orthographicSize + increment * zoomSpeed, minZoom, maxZoom);

					SetZoom(newZoom);
				}
			}
		}

		/// <summary>
		/// Each camera is null-checked, so a missing one is skipped.
		/// </summary>
		public void SetZoom(float newZoom) {
			if (MainCamera != null) {
				MainCamera.orthographicSize = newZoom;
			}
			if (UICamera != null) {
				UICamera.orthographicSize = newZoom;
			}
			if (WorldSpaceUICamera != null) {
				WorldSpaceUICamera.orthographicSize = newZoom;
			}
			// The drag distance needed to start a pan scales with zoom: a size of 65 needs 0.65
			// world units.
			panningThreshold = newZoom / 100;

			if(background != null) {
				background.localScale = new Vector3(newZoom / 5, 1, newZoom / 5);
			}
		}

		/// <summary>
		/// Snaps to size 150, then animates down to 65 over 1.5 s.
		/// </summary>
		public void EntryZoom() {
			SetZoom(150);
			ZoomTo(150, 65, 1.5f);
		}
		
        /// <summary>
        /// Clearing _isMovingToTarget keeps the no-touch reset in CameraControl active.
        /// </summary>
        public void SetCameraFollow(GameObject targetToFollow) {
			_targetToFollow = targetToFollow;
			_isInFollowMode = true;
			_isMovingToTarget = false;
		}

		/// <summary>
		/// Runs each LateUpdate in follow mode, and each call starts another MoveTo coroutine. A
		/// destroyed or null target ends follow mode.
		/// </summary>
		private void FollowTarget() {
			if(_targetToFollow == null) {
				_isInFollowMode = false;
				return;
			}
			StartCoroutine(MoveTo(_targetToFollow.transform.position, 1f));
		}

		private GameObject pinkCubeGameObject;
		private GameObject otherpinkGameObject;
		private Ray camRay;
		/// <summary>
		/// Ground point under the screen centre, found when a rotation starts and kept while it
		/// lasts.
		/// </summary>
		private Vector3 _rotateAroundPoint;

		/// <summary>
		/// Starts on a turn delta above rotateThreshold or on horizontal input, and continues while
		/// IsRotating is set; it is blocked while zooming.
		/// </summary>
		private void HandleRotation() {
			if (Mathf.Abs(DetectTouchMovement.turnAngleDelta) > rotateThreshold || Input.GetAxis("Horizontal") != 0 || IsRotating) {
				if (!IsZooming) {
					if (!IsRotating) {
						// Casts from the screen centre, up to 1000 units, to find the pivot; a
						// miss means no rotation this frame.
						Ray camRay = UnityEngine.Camera.main.ScreenPointToRay(new Vector3(MainCamera.pixelWidth / 2, MainCamera.pixelHeight / 2));
						if (Physics.Raycast(camRay, out RaycastHit hit, 1000f)) {
							_rotateAroundPoint = hit.point;
							IsRotating = true;
						}
						else {
							IsRotating = false;
						}
					}

					if (IsRotating) {
						float turn = 1.0f;
						// The ground turns around the vertical axis by the negated turn delta in
						// degrees; the camera itself does not move.
						baseView.Ground.RotateAround(_rotateAroundPoint, Vector3.up, -DetectTouchMovement.turnAngleDelta * turn);
					}
				}
			}
		}

		/// <summary>
		/// Works in two phases. First it tracks the ground point under the finger until the finger
		/// has moved panningThreshold away from it; after that it pans.
		/// </summary>
		private void HandleMovement() {
			if (IsPanning) {
				camRay = MainCamera.ScreenPointToRay(Input.GetTouch(0).position);
				// A layer mask of 1 limits the hit to the Default layer.
				if (Physics.Raycast(camRay, out _mapHit, Mathf.Infinity, 1)) {
					touchDeltaPosition = _mapHit.point - _lastTouchPos;
					// Moving the camera by minus the finger's ground displacement brings the
					// grabbed point back under the finger, so _lastTouchPos stays the anchor while
					// panning.
					transform.Translate(-touchDeltaPosition.x, 0, -touchDeltaPosition.z, Space.World);
					EventSystem.current.SetSelectedGameObject(null);
				}
			}
			else {
				camRay = MainCamera.ScreenPointToRay(Input.GetTouch(0).position);
				Physics.Raycast(camRay, out _mapHit, Mathf.Infinity, 1);
				// On the first frame of a touch the anchor is only stored, not compared.
				if (!_lastTouchPos.Equals(new Vector3(888, 888, 888))) {
					if ((_lastTouchPos - _mapHit.point).magnitude >= panningThreshold) {
						IsPanning = true;
					}
				}
				// touchDeltaPosition is zero here, because every path that clears IsPanning goes
				// through StopMovement.
				_lastTouchPos = _mapHit.point + touchDeltaPosition;
			}
		}

		/// <summary>
		/// Also called by KeepInBounds whenever a bound is visible, which cancels any pan.
		/// </summary>
		private void StopMovement() {
			mouseDelta = Vector2.zero;
			touchDeltaPosition = Vector3.zero;
			IsPanning = false;
		}

		/// <summary>
		/// The rest position is saved only if no shake is running, so overlapping calls keep the
		/// original position. Each call starts its own 0.5 s timer, and the first timer to finish
		/// ends the shake.
		/// </summary>
		public void ShakeCamera() {
			if (!_isShaking) {
				_preShakePos = transform.localPosition;
			}
			_isShaking = true;

			PromiseTimer promiseTimer = new PromiseTimer();
			promiseTimer.Run();

			promiseTimer.WaitFor(.5f).Done(() => {
				_isShaking = false;
				transform.localPosition = _preShakePos;
				promiseTimer.Stop();
			});
		}

		private void ApplyShake(Vector2 noise) {
			// Offsets are applied to the pre-shake position each frame, so they do not accumulate.
			Vector3 newPosition = _preShakePos;
			newPosition.x += noise.x;
			newPosition.y += noise.y;
			transform.localPosition = newPosition;
		}

		/// <summary>
		/// Time is scaled by 10 for fast jitter. Each Perlin sample in [0,1] is shifted to
		/// [-0.5,0.5] and then scaled to [-0.75,0.75]; for example, 0.8 gives 0.3 and then 0.45.
		/// </summary>
		private Vector2 PerlinShake() {
			Vector2 noise;

			float time = _time.Time * 10f;

			noise.x = Mathf.Clamp01(Mathf.PerlinNoise(time, 0.0f)) - 0.5f;
			noise.y = Mathf.Clamp01(Mathf.PerlinNoise(0.0f, time)) - 0.5f;

			noise *= 1.5f;

			return noise;
		}

		/// <summary>
		/// Casts four rays through the midpoints of the screen edges. A hit on a collider tagged
		/// "Respawn" stops movement and flags a side by the collider's name. Each flagged side is
		/// then corrected in 0.1-unit steps.
		/// </summary>
		private void KeepInBounds() {
			bool topbounded = false;
			bool botombounded = false;
			bool leftbounded = false;
			bool rightbounded = false;

			Ray toptRay = MainCamera.ScreenPointToRay(new Vector3(MainCamera.pixelWidth / 2, MainCamera.pixelHeight));
			Ray bottomRay = MainCamera.ScreenPointToRay(new Vector3(MainCamera.pixelWidth / 2, 0));
			// leftRay goes through the right edge midpoint (pixelWidth) and rightRay through the
			// left edge (x = 0).
			Ray leftRay = MainCamera.ScreenPointToRay(new Vector3(MainCamera.pixelWidth, MainCamera.pixelHeight / 2));
			Ray rightRay = MainCamera.ScreenPointToRay(new Vector3(0, MainCamera.pixelHeight / 2));

			if (Physics.Raycast(toptRay, out RaycastHit topHit, 1000f)) {
				if (topHit.collider.tag.Equals("Respawn")) {
					StopMovement();
					if (topHit.collider.name.Equals("TopBound")) {
						topbounded = true;
					}
					if (topHit.collider.name.Equals("BottomBound")) {
						botombounded = true;
					}
					if (topHit.collider.name.Equals("LeftBound")) {
						leftbounded = true;
					}
					if (topHit.collider.name.Equals("RightBound")) {
						rightbounded = true;
					}
				}
			}

			if (Physics.Raycast(bottomRay, out RaycastHit bottomHit, 1000f)) {
				if (bottomHit.collider.tag.Equals("Respawn")) {
					StopMovement();
					if (bottomHit.collider.name.Equals("TopBound")) {
						topbounded = true;
					}
					if (bottomHit.collider.name.Equals("BottomBound")) {
						botombounded = true;
					}
					if (bottomHit.collider.name.Equals("LeftBound")) {
						leftbounded = true;
					}
					if (bottomHit.collider.name.Equals("RightBound")) {
						rightbounded = true;
					}
				}
			}

			if (Physics.Raycast(leftRay, out RaycastHit leftHit, 1000f)) {
				if (leftHit.collider.tag.Equals("Respawn")) {
					StopMovement();
					if (leftHit.collider.name.Equals("TopBound")) {
						topbounded = true;
					}
					if (leftHit.collider.name.Equals("BottomBound")) {
						botombounded = true;
					}
					if (leftHit.collider.name.Equals("LeftBound")) {
						leftbounded = true;
					}
					if (leftHit.collider.name.Equals("RightBound")) {
						rightbounded = true;
					}
				}
			}

			if (Physics.Raycast(rightRay, out RaycastHit rightHit, 1000f)) {
				if (rightHit.collider.tag.Equals("Respawn")) {
					StopMovement();
					if (rightHit.collider.name.Equals("TopBound")) {
						topbounded = true;
					}
					if (rightHit.collider.name.Equals("BottomBound")) {
						botombounded = true;
					}
					if (rightHit.collider.name.Equals("LeftBound")) {
						leftbounded = true;
					}
					if (rightHit.collider.name.Equals("RightBound")) {
						rightbounded = true;
					}
				}
			}

			if (topbounded) {
				Physics.Raycast(toptRay, out RaycastHit topStillhit, 1000f);
				// This loop runs within a single frame, re-casting after every step until the ray
				// no longer hits that bound; a bound 0.35 beyond the edge takes 4 steps (0.4
				// units).
				while (topStillhit.collider != null && topStillhit.collider.tag.Equals("Respawn") && topStillhit.collider.name.Equals("TopBound")) {
					transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - .1f);
					toptRay = MainCamera.ScreenPointToRay(new Vector3(MainCamera.pixelWidth / 2, MainCamera.pixelHeight));
					Physics.Raycast(toptRay, out topStillhit, 1000f);
					StopMovement();
				}
			}

			if (botombounded) {
				Physics.Raycast(bottomRay, out RaycastHit bottomStillhit, 1000f);
				while (bottomStillhit.collider != null && bottomStillhit.collider.tag.Equals("Respawn") && bottomStillhit.collider.name.Equals("BottomBound")) {
					transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + .1f);
					bottomRay = MainCamera.ScreenPointToRay(new Vector3(MainCamera.pixelWidth / 2, 0));
					Physics.Raycast(bottomRay, out bottomStillhit, 1000f);
					StopMovement();
				}
			}

			if (rightbounded) {
				Physics.Raycast(leftRay, out RaycastHit rightStillhit, 1000f);
				while (rightStillhit.collider != null && rightStillhit.collider.tag.Equals("Respawn") && rightStillhit.collider.name.Equals("RightBound")) {
					transform.position = new Vector3(transform.position.x - .1f, transform.position.y, transform.position.z);
					leftRay = MainCamera.ScreenPointToRay(new Vector3(MainCamera.pixelWidth, MainCamera.pixelHeight / 2));
					Physics.Raycast(leftRay, out rightStillhit, 1000f);
					StopMovement();
				}
			}

			if (leftbounded) {
				Physics.Raycast(rightRay, out RaycastHit leftStillHit, 1000f);
				while (leftStillHit.collider != null && leftStillHit.collider.tag.Equals("Respawn") && leftStillHit.collider.name.Equals("LeftBound")) {
					transform.position = new Vector3(transform.position.x + .1f, transform.position.y, transform.position.z);
					rightRay = MainCamera.ScreenPointToRay(new Vector3(0, MainCamera.pixelHeight / 2));
					Physics.Raycast(rightRay, out leftStillHit, 1000f);
					StopMovement();
				}
			}
		}

		/// <summary>
		/// Only x and z are lerped; y is kept. The factor elapsed/time rises toward 1 but is
		/// applied to the current position, so movement is front-loaded. It stops after the given
		/// time even if the target has not been reached exactly.
		/// </summary>
		public IEnumerator MoveTo(Vector3 pos, float time = 1.5f) {
			float elapsedTime = 0;
			while (elapsedTime < time) {
				transform.position = Vector3.Lerp(transform.position, new Vector3(pos.x, transform.position.y, pos.z), (elapsedTime / time));
				elapsedTime += _time.DeltaTime;
				yield return null;
			}
		}

		/// <summary>
		/// Each intermediate value from the lerp controller is cast from decimal and passed to
		/// SetZoom. The promise resolves when counting is done and has no rejection path.
		/// </summary>
		public IPromise ZoomTo(float from, float to, float time = 1.5f) {
			Promise zoomPromise = new Promise();
			_countLerpController.CountTo((val) => {
				SetZoom((float)val);
			}, (decimal)from, (decimal)to, time)
				.Done(() => {
					zoomPromise.Resolve();
				});
			return zoomPromise;
		}

		/// <summary>
		/// Rescales a touch's movement to the current frame's duration: a 0.016 s frame with a
		/// 0.032 s touch delta gives a factor of 0.5. A zero touch deltaTime yields infinity or
		/// NaN, so the factor falls back to 1.
		/// </summary>
		public static Vector2 FixTouchDelta(Touch aT) {
			var factor = UnityEngine.Time.deltaTime / aT.deltaTime;
			if (float.IsNaN(factor) || float.IsInfinity(factor))
				factor = 1.0f;
			return aT.deltaPosition * factor;
		}

		/// <summary>
		/// Raycasts the UI at the pointer position and counts only hits that are not on layer 0.
		/// </summary>
		public bool IsPointerOverUIObject() {
			try {
				PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
				eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				List<RaycastResult> results = new List<RaycastResult>();
				EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
				results = results.Where(rr => rr.gameObject.layer != 0).ToList();
				return results.Count > 0;
			}
			catch {
				// Any exception, such as a null EventSystem.current, counts as not over UI, so
				// gestures go ahead.
				return false;
			}
		}
	}
}
