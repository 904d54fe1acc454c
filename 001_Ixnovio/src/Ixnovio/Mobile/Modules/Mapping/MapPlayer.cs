/*
 * Keeps the player's avatar on the map in step with location updates. Origin events snap the
 * object to the player's world position. Location changes, unless slow-down is active, start a
 * walk that Update advances along _walkingCurve, turning toward the heading and driving the
 * animator's Blend value. Jumps of 400 units or more also raise a loading screen. The avatar model
 * is swapped whenever the profile picture changes.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI.LoadingScreen;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public class MapPlayer : MonoBehaviour
    {
        private ILocationService _locationManager;
        private IPlayerProfile _playerProfile;
        private ILoadingScreenService _loadingScreenService;
        private ITime _time;
        private ISlowDownService _slowDownService;

        private GameObject _avatarGameObject;
        private Animator _avatarAnimator;
        /// <summary>
        /// Endpoints of the current walk, both set by MoveAvatar.
        /// </summary>
        private Vector3 _destination;
        private Vector3 _startingPos;
        private bool _isTraveling;
        /// <summary>
        /// Set while an avatar model is loading, so overlapping loads are refused.
        /// </summary>
        private bool _isReplacingAvatar;

        [Inject]
        private void Inject(ILocationService locationManager, IPlayerProfile playerProfile,
                            ILoadingScreenService loadingScreenService, ITime time, ISlowDownService slowDownService)
        {
            _locationManager = locationManager;
            _playerProfile = playerProfile;
            _time = time;
            _loadingScreenService = loadingScreenService;
            _slowDownService = slowDownService;
        }

        /// <summary>
        /// Reads activeInHierarchy, so it is false while a parent is inactive even if this object
        /// is active. Setting it only toggles this object.
        /// </summary>
        public bool IsShown
        {
            get { return gameObject.activeInHierarchy; }
            set { gameObject.SetActive(value); }
        }

        private void Awake()
        {
            _locationManager.onOriginSet += OnOriginSet;
            _locationManager.onLocationChanged += OnLocationChanged;
        }

        private void Start()
        {
            // The handler is subscribed before the initial fetch, so a change during startup also
            // triggers a swap.
            _playerProfile.OnProfilePicChanged += ReplaceAvatarModel;
            _playerProfile.GetProfilePic().Done(avatarKV =>
            {
                ReplaceAvatarModel(avatarKV);
            },
            ex =>
            {
                Debug.Log(ex);
            });
        }

        void ReplaceAvatarModel(KeyValuePair<int, Sprite> newProfilePic)
        {
            // Requests that arrive while a load is pending are dropped, not queued.
            if (_isReplacingAvatar == true)
            {
                return;
            }

            _isReplacingAvatar = true;

            if (_avatarGameObject != null)
            {
                // The old model goes at once, so no avatar shows until the new one loads; the
                // Animator check in Update treats the destroyed animator as absent.
                Destroy(_avatarGameObject);
            }

            AssetBundleProvider.Models().Then(assetBundle =>
            {
                // The pair's key selects the prefab; key 3 loads "Avatar3".
                return assetBundle.FetchAsset<GameObject>("Avatar" + newProfilePic.Key);
            })
            .Done(avatarGO =>
            {
                _avatarGameObject = Instantiate(avatarGO, this.transform);
                // The whole avatar hierarchy takes this object's layer.
                MoveToLayer(_avatarGameObject.transform, gameObject.layer);

                _avatarGameObject.transform.localPosition = new Vector3(0, 0, 0);
                _avatarGameObject.transform.localScale = new Vector3(35f, 35f, 35f);
                _avatarAnimator = _avatarGameObject.GetComponent<Animator>();

                _isReplacingAvatar = false;
            },
            ex =>
            {
                // The flag is cleared on failure too, so a later picture change can retry.
                Log.Exception(ex.Message, "MapPlayer.ReplaceAvatarModel");
                _isReplacingAvatar = false;
            });
        }

        private bool _firstEnable = true;

        private void OnEnable()
        {
            // The first enable is skipped. Later re-enables replay the current coordinates, so the
            // avatar walks to where the player is now.
            if (_firstEnable == true)
            {
                _firstEnable = false;
            }
            else
            {
                OnLocationChanged(_locationManager.PlayerCoordinates);
            }
        }

        /// <summary>
        /// Recurses depth-first through every descendant.
        /// </summary>
        private void MoveToLayer(Transform root, int layer)
        {
            root.gameObject.layer = layer;
            foreach (Transform child in root)
            {
                MoveToLayer(child, layer);
            }
        }

        [SerializeField]
        private AnimationCurve _walkingCurve;

        [SerializeField]
        private AnimationCurve _blendingCurve;

        private void OnOriginSet(Vector2 originCoords)
        {
            // The argument is ignored; the player's current coordinates are used and the existing
            // height is kept.
            Vector3 worldCoords = _locationManager.ConvertCoordinateToVector(_locationManager.PlayerCoordinates);
            worldCoords.y = transform.position.y;
            transform.position = worldCoords;
        }

        private void OnLocationChanged(Vector2 currentCoords)
        {
            // While slow-down is active the update is dropped and the avatar stays put.
            if (_slowDownService.ShouldSlowDown == true)
            {
                return;
            }

            Vector3 lastCoord = transform.position;
            Vector3 currentCoord = _locationManager.ConvertCoordinateToVector(currentCoords);
            currentCoord.y = transform.position.y;

            if(Vector3.Distance(lastCoord, currentCoord) >= 400f)
            {
                _loadingScreenService.Create("FarLocationChange");

                // The wait is the curve's last key time plus 0.75 s, so a curve ending at 2 gives
                // 2.75 s; an empty curve gives 2.5 s.
                float timeToWait = _walkingCurve.length > 0 ? _walkingCurve.keys[_walkingCurve.length - 1].time + 0.75f : 2.5f;

                IPromiseTimer farLocationChangePromiseTimer = new RSG.PromiseTimer().Run();

                farLocationChangePromiseTimer.WaitUntil(timeData =>
                {
                    // Progress is elapsed over wait, so 1.1 s of 2.75 s reports 0.4.
                    _loadingScreenService.ReportProgress("FarLocationChange", timeData.elapsedTime / timeToWait);
                    return timeData.elapsedTime >= timeToWait;
                })
                .Then(() => farLocationChangePromiseTimer.Stop())
                .Done(() =>
                {
                    _loadingScreenService.ReportProgress("FarLocationChange", 1);
                });
            }

            // The walk still starts for far jumps and runs behind the loading screen.
            MoveAvatar(lastCoord, currentCoord);
        }

        private float elapsedTime = 0;
        /// <summary>
        /// The walk starts from the object's actual position, and elapsedTime is reset, so a new
        /// update mid-walk restarts the curve from wherever the avatar is.
        /// </summary>
        private void MoveAvatar(Vector3 lastPos, Vector3 currentPos)
        {
            _destination = currentPos;
            _isTraveling = true;
            elapsedTime = 0;
            _startingPos = transform.position;
        }

        void Update()
        {
            if (_isTraveling)
            {
                // This is the remaining distance before this frame's move; Blend gets it times 8,
                // so 0.5 units left gives 4.
                float walkSpeed = Vector3.Distance(transform.position, _destination);

                // The curve value at the elapsed seconds is the lerp factor; Vector3.Lerp clamps
                // it to 0..1, so values beyond 1 hold the avatar at the destination.
                transform.position = Vector3.Lerp(_startingPos, _destination, _walkingCurve.Evaluate(elapsedTime));

                if (_avatarAnimator)
                {
                    _avatarAnimator.SetFloat("Blend", walkSpeed * 8.0f);
                }

                // Rotation is skipped when there is no horizontal offset, since LookRotation needs
                // a non-zero direction. Each frame turns 30% of the remaining angle.
                if(_destination.z - _startingPos.z != 0 || _destination.x - _startingPos.x != 0)
                {
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(_destination - _startingPos), 0.3f);
                }

                // Time is added after evaluating, so the first frame samples the curve at 0.
                elapsedTime += _time.DeltaTime;
            }
        }
    }
}
