/*
 * Scrolls the credits content upward at ScrollSpeed units per second after an initial wait of
 * WaitTime seconds. Setting ScrollLocked freezes scrolling and rearms the wait, so unlocking waits
 * again before resuming. Disabling the object clears the lock and the wait and moves the content
 * back to vertical position zero.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public class CreditsScrollingController : MonoBehaviour
    {
        [SerializeField]
        private float _scrollSpeed = 150f;

        [SerializeField]
        private float _waitTime = 2f;

        /// <summary>
        /// Captured in Awake from the serialized wait so it can be restored, because Update counts
        /// WaitTime down in place.
        /// </summary>
        private float _originalWaitTime;
        private RectTransform _transform;

        private bool _scrollLocked;
        private bool _waitingToStart = true;

        #region Public Properties

        public bool ScrollLocked
        {
            get { return _scrollLocked; }

            set
            {
                _scrollLocked = value;
                WaitTime = _originalWaitTime;
                _waitingToStart = true;
            }
        }

        public float ScrollSpeed
        {
            get { return _scrollSpeed; }

            set { _scrollSpeed = value; }
        }

        public float WaitTime
        {
            get { return _waitTime; }

            set { _waitTime = value; }
        }

        #endregion

        #region Public Methods

        public void Awake()
        {
            _transform = gameObject.GetComponent<RectTransform>();

            _originalWaitTime = WaitTime;
        }

        public void Update()
        {
            if (!ScrollLocked)
            {
                //Wait option for scrolling start.
                if (_waitingToStart)
                {
                    // Counts down until WaitTime drops below zero, so the default 2 s takes just
                    // over 2 s. A wait of 0 still delays scrolling by two frames.
                    if (WaitTime >= 0)
                    {
                        WaitTime -= UnityEngine.Time.deltaTime;
                    }
                    else
                    {
						_waitingToStart = false;
                    }
                }
                else
                {
                    transform.Translate( Vector3.up * ScrollSpeed  * UnityEngine.Time.deltaTime);
                }
            }
        }

        public void Reset()
        {
            ScrollLocked = false;
            WaitTime = _originalWaitTime;
	        _waitingToStart = true;
	        // Sets world-space y back to 0 and keeps x and z.
	        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
	    }

        private void OnDisable()
        {
            Reset();
        }

        #endregion
    
    }

}
