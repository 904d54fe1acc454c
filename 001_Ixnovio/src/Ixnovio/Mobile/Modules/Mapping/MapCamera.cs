using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Time;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// The map's camera. It looks down on the player from a distance, or closer on a view target
    /// (a building the player opened) or on the land being claimed. A one-finger drag turns it
    /// around what it looks at, a pinch zooms, and a tap on a map building calls its OnClicked.
    /// </summary>
    public class MapCamera : MonoBehaviour
    {
        [SerializeField] private Camera _camera;
        [SerializeField] private float _distance = 450f;
        [SerializeField] private float _minDistance = 150f;
        [SerializeField] private float _maxDistance = 700f;
        [SerializeField] private float _pitch = 50f;
        [SerializeField] private float _followSpeed = 5f;
        [SerializeField] private float _rotateSpeed = 0.2f;
        [SerializeField] private float _tapSlop = 15f;

        /// <summary>
        /// What the camera looks at instead of the player while set.
        /// </summary>
        public Transform viewTarget;

        private MapPlayer _mapPlayer;
        private ITime _time;

        private float _yaw;
        private float _focusDistance;
        private float _focusPitch;
        private bool _faceTarget;
        private Vector3? _claimPoint;

        private Vector2 _touchStart;
        private bool _touchMoved;
        private float _lastPinchDistance;

        [Inject]
        private void Inject(MapPlayer mapPlayer, ITime time)
        {
            _mapPlayer = mapPlayer;
            _time = time;
        }

        private void Awake()
        {
            if (_camera == null)
            {
                _camera = GetComponent<Camera>();
            }
            if (_camera == null)
            {
                _camera = Camera.main;
            }
            ResetFocus();
        }

        private void Update()
        {
            HandleTouches();
        }

        private void LateUpdate()
        {
            Vector3 focus;
            float distance;
            float pitch;
            if (_claimPoint.HasValue || viewTarget != null)
            {
                focus = _claimPoint ?? viewTarget.position;
                distance = _focusDistance;
                pitch = _focusPitch;
                if (_faceTarget && viewTarget != null)
                {
                    _yaw = viewTarget.rotation.eulerAngles.y + 180f;
                }
            }
            else if (_mapPlayer != null)
            {
                focus = _mapPlayer.transform.position;
                distance = _distance;
                pitch = _pitch;
            }
            else
            {
                return;
            }

            var rotation = Quaternion.Euler(pitch, _yaw, 0f);
            var position = focus + rotation * new Vector3(0f, 0f, -distance);
            var step = _followSpeed * _time.DeltaTime;
            transform.position = Vector3.Lerp(transform.position, position, step);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, step);
        }

        /// <summary>
        /// Whether a world point is in front of the camera and inside its view.
        /// </summary>
        public bool IsOnScreen(Vector3 position)
        {
            var viewportPoint = _camera.WorldToViewportPoint(position);
            return viewportPoint.z > 0f
                   && viewportPoint.x >= 0f && viewportPoint.x <= 1f
                   && viewportPoint.y >= 0f && viewportPoint.y <= 1f;
        }

        /// <summary>
        /// How the next view target is looked at: bases from further off, a card dealer from low
        /// and close. The player's own buildings are looked at from the front, so turning one
        /// shows.
        /// </summary>
        public void SetViewTargetProperties(BuildingTypeEnum buildingType, bool isPlayers)
        {
            switch (buildingType)
            {
                case BuildingTypeEnum.Base:
                    _focusDistance = 180f;
                    _focusPitch = 40f;
                    break;
                case BuildingTypeEnum.CardDealer:
                    _focusDistance = 110f;
                    _focusPitch = 25f;
                    break;
                default:
                    _focusDistance = 140f;
                    _focusPitch = 40f;
                    break;
            }
            _faceTarget = isPlayers;
        }

        /// <summary>
        /// Back to following the player.
        /// </summary>
        public void DismissViewTarget()
        {
            viewTarget = null;
            _claimPoint = null;
            ResetFocus();
        }

        /// <summary>
        /// Looks down on the node the player stands on (its position on the ground plane), turned
        /// to the direction the parcel prices face, until DismissViewTarget.
        /// </summary>
        public void StartClaimingLand(Vector2 nodePosition, float direction)
        {
            viewTarget = null;
            _claimPoint = nodePosition.ToVector3xz();
            _yaw = direction;
            _focusDistance = 120f;
            _focusPitch = 70f;
            _faceTarget = false;
        }

        private void ResetFocus()
        {
            _focusDistance = 140f;
            _focusPitch = 40f;
            _faceTarget = false;
        }

        private void HandleTouches()
        {
            if (Input.touchCount == 1)
            {
                var touch = Input.GetTouch(0);
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        _touchStart = touch.position;
                        _touchMoved = false;
                        break;
                    case TouchPhase.Moved:
                        if (_touchMoved || Vector2.Distance(_touchStart, touch.position) > _tapSlop)
                        {
                            _touchMoved = true;
                            _yaw += touch.deltaPosition.x * _rotateSpeed;
                        }
                        break;
                    case TouchPhase.Ended:
                        if (!_touchMoved)
                        {
                            Tap(touch.position);
                        }
                        // A touch the host leaves ended for several frames is one tap.
                        _touchMoved = true;
                        break;
                }
            }
            else if (Input.touchCount == 2)
            {
                var first = Input.GetTouch(0);
                var second = Input.GetTouch(1);
                var pinchDistance = Vector2.Distance(first.position, second.position);
                if (first.phase != TouchPhase.Began && second.phase != TouchPhase.Began)
                {
                    _distance = Mathf.Clamp(_distance - (pinchDistance - _lastPinchDistance), _minDistance, _maxDistance);
                }
                _lastPinchDistance = pinchDistance;
                _touchMoved = true;
            }
        }

        private void Tap(Vector2 screenPosition)
        {
            var ray = _camera.ScreenPointToRay(screenPosition);
            // The Default layer only, as the base camera's ground rays: the daily crate, kept on the
            // UI layer, is no building on the map.
            if (Physics.Raycast(ray, out var hit, 5000f, 1))
            {
                var mapBuilding = hit.collider.GetComponentInParent<MapBuilding>();
                if (mapBuilding != null)
                {
                    mapBuilding.OnClicked();
                }
            }
        }
    }
}
