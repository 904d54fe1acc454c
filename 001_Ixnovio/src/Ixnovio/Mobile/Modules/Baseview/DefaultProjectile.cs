/*
 * Base behaviour for a projectile that flies between two transforms along a height curve.
 * FireProjectile detaches the object, records the endpoints and starts a timer. Update then places
 * it each frame on the interpolated straight line plus the curve's height. When the timer elapses,
 * StopProjectile ends the flight and the returned promise resolves. Subclasses override
 * StopProjectile to play impact effects before calling DisposeOfProjectile, which removes the
 * object through the injected destroyer.
 */
using RSG;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UnityWrapper;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public abstract class DefaultProjectile : MonoBehaviour, IProjectile
    {
        [SerializeField]
        protected AnimationCurve TrajectoryCurve;

        protected float _curTime;
        protected bool _isTraveling;
        protected bool _shouldResetLocalPos = true;

        protected Transform _start;
        protected Transform _end;

        /// <summary>
        /// Endpoints are kept as local offsets and re-transformed every frame, so the path follows
        /// the transforms if they move.
        /// </summary>
        protected Vector3 _startLocalPos;
        protected Vector3 _endLocalPos;

        protected Vector3 _prevPos;

        protected ParticleSystem _collisionPS;

        protected IBaseViewer _baseViewer;
        protected ITime _time;
        protected IDestroyer _destroyer;

        protected DefaultProjectile() { }

        [Inject]
        private void SingleAngledRocketProjectileInject(IBaseViewer baseViewer, ITime time, IDestroyer destroyer)
        {
            _baseViewer = baseViewer;
            _time = time;
            _destroyer = destroyer;
        }

        public virtual void Awake()
        {
            _isTraveling = false;
            _curTime = 0;
        }

        public virtual void Update()
        {
            // The check on _end also stops movement once the target object has been destroyed.
            if (_isTraveling && _end)
            {
                // precise positions of start and end points in world coordinates
                Vector3 p0 = _start.TransformPoint(_startLocalPos);
                Vector3 p1 = _end.TransformPoint(_endLocalPos);

                // Fraction of the flight done, e.g. 0.5 s into a curve ending at 2 s gives t =
                // 0.25; Lerp clamps it to 0..1 if the timer runs past the curve.
                float t = _curTime / TrajectoryCurve.keys[TrajectoryCurve.length - 1].time;

                // linear movement between p0 and p1
                Vector3 progressVector = Vector3.Lerp(p0, p1, t);
                // adding up and down movement
                transform.position = new Vector3(progressVector.x, (progressVector.y + TrajectoryCurve.Evaluate(_curTime)), progressVector.z);
                // Advanced after positioning, so the first frame of flight sits at the start point
                // plus the curve's value at 0.
                _curTime += _time.DeltaTime;
            }
        }

        protected virtual void RotateTowardsMovement()
        {
            Vector3 dirVector = _prevPos - transform.localPosition;
            transform.LookAt(dirVector + _prevPos); // LookAt() world space
            _prevPos = transform.position;
        }

        public Transform AttachToProjectileMarker(Transform parent, int childToUse = 0)
        {
            var markers = parent.GetComponentsInChildren<ProjectileMarker>();

            // Falls back to the parent if there are fewer than childToUse + 1 markers.
            var marker = childToUse < markers.Length ? markers[childToUse].transform : null;
            if (marker == null)
            {
                marker = parent.transform;
            }

            // Snapped to the marker's origin; the chosen transform is returned to the caller.
            transform.SetParent(marker);
            transform.localPosition = Vector3.zero;

            return marker;
        }

        public void DisposeOfProjectile()
        {
            _destroyer.Destroy(gameObject);
        }

        public virtual IPromise FireProjectile(Transform from, Transform to, Vector3 fromLocalPos, Vector3 toLocalPos, float timeToFly)
        {
            // Only a warning: flight still ends after timeToFly. E.g. timeToFly 1.5 with a curve
            // ending at 2 stops the projectile at t = 0.75, short of the end point.
            if (Mathf.Abs(timeToFly - TrajectoryCurve.keys[TrajectoryCurve.length - 1].time) > 0.1)
            {
                Debug.LogWarning("TravelTime for Projectile is different than Trajectory Curve length!");
            }
            var FireProjectilePromise = new Promise();
            _isTraveling = true;
            _start = from;
            _end = to;
            _startLocalPos = fromLocalPos;
            _endLocalPos = toLocalPos;

            // Detached so its movement is in world space, independent of the launcher.
            gameObject.transform.SetParent(null);
            gameObject.transform.position = from.position;
            gameObject.SetActive(true);

            _prevPos = from.localPosition;
            transform.LookAt(to);

            IPromiseTimer promiseTimer = new PromiseTimer().Run();

            promiseTimer.WaitFor(timeToFly)
                .Done(() => {
                    // StopProjectile runs before the promise resolves, so callers see the impact
                    // already started.
                    StopProjectile();
                    FireProjectilePromise.Resolve();
            });

            return FireProjectilePromise;
        }

        protected virtual void SetCollisionPlane(ParticleSystem particleSystem, Transform collisionPlane)
        {
            // Collision plane 0 of the given system is set to collisionPlane, and _collisionPS is
            // switched to simulate in that plane's space.
            particleSystem.collision.SetPlane(0, collisionPlane);
            var main = _collisionPS.main;
            main.simulationSpace = ParticleSystemSimulationSpace.Custom;
            main.customSimulationSpace = collisionPlane;
        }

        protected virtual void StopProjectile()
        {
            // Default impact: no effect, and the projectile is destroyed at once.
            _isTraveling = false;
            DisposeOfProjectile();
        }

        public GameObject ProjectileGameObject()
        {
            return gameObject;
        }
    }
}
