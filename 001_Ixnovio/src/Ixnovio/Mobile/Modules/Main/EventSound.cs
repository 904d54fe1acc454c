/*
 * Plays a sound effect whenever a UnityEvent on a sibling component fires. On Awake it removes
 * itself if no sound name is set. Otherwise it parses ViewEventName as
 * "<type-name>.<member-name>", finds that component on the same GameObject and attaches a
 * UnityEventWatcher that calls PlaySound. It then loads the clip asynchronously through
 * EventSoundHandler. Until the clip arrives, and after a failed load, events play nothing.
 */
using Ixnovio.Common;
using Ixnovio.Extensions;
using UnityEngine;
using UnityWeld.Binding.Internal;

namespace Ixnovio.Mobile.Modules.Main
{
    public class EventSound : MonoBehaviour
    {
        /// <summary>
        /// For example "Button.onClick"; the type part is looked up on this GameObject only.
        /// </summary>
        public string ViewEventName;
        
        /// <summary>
        /// Split at its last period by EventSoundHandler into a sound provider property name and a
        /// field name.
        /// </summary>
        public string SoundProviderSoundName;
        public float RandomPitchRange;
        /// <summary>
        /// Used only when the named field is an array, and clamped to its bounds there.
        /// </summary>
        public int IndexToUse;

        private UnityEventWatcher _eventWatcher;
        private AudioClip _soundToPlay;

        private void Awake()
        {
            Connect();
        }

        private void Connect()
        {
            // Only keep this component when a sound provider sound name is set.
            if (string.IsNullOrEmpty(SoundProviderSoundName))
            {
                // Destroys only this component, not its GameObject; returning skips creating the
                // watcher and loading a clip.
                Destroy(this);
                return;
            }
            
            // Cache reference to view and member in neck object:
            string memberName;
            Component view;
            // Throws if the reference lacks a period, has an empty part, or names a component that
            // is not on this GameObject; the exception leaves Awake and nothing is wired.
            ParseViewEndPointReference(ViewEventName, out memberName, out view);
            // The parsed member name is passed as the event name.
            _eventWatcher = new UnityEventWatcher(view, memberName, PlaySound);
            
            SetupSound();
        }

        private void PlaySound()
        {
            // The event can fire before SetupSound's await completes; those firings are silently
            // skipped.
            if (_soundToPlay != null)
            {
                EventSoundHandler.PlayEffect(_soundToPlay, RandomPitchRange);
            }
        }

        /// <summary>
        /// Being async void, nothing awaits this method, so the try/catch is what turns a rejected
        /// clip lookup into a log entry instead of an unobserved failure.
        /// </summary>
        private async void SetupSound()
        {
            try
            {
                var audioClip = await EventSoundHandler.SoundProviderSoundNameToAudioClip(SoundProviderSoundName, IndexToUse).Await();
                _soundToPlay = audioClip;
            }
            catch (System.Exception e)
            {
                Log.Exception(e.Message, "EventSound.SetupSound()");
            }
        }

        #region (*)target binding stuff

        protected void ParseViewEndPointReference(string endPointReference, out string memberName, out Component view)
        {
            string typeName;
            ParseEndPointReference(endPointReference, out memberName, out typeName);

            // GetComponent(string) matches by type name on this GameObject.
            view = GetComponent(typeName);

            if (view == null)
            {
                throw new System.Exception(string.Format("Failed to find component on current game object: {0}", typeName));
            }
        }

        protected static void ParseEndPointReference(string endPointReference, out string memberName, out string typeName)
        {
            var needleIndex = endPointReference.LastIndexOf('.');
            if (needleIndex == -1)
            {
                throw new System.Exception(string.Format(
                    "No period was found, expected end-point reference in the following format: <type-name>.<member-name>. Provided end-point reference: {0}",
                    endPointReference));
            }

            typeName = endPointReference.Substring(0, needleIndex);
            memberName = endPointReference.Substring(needleIndex + 1);

            // Example: "UnityEngine.UI.Button" becomes "Button", while names outside the
            // UnityEngine prefix keep their full qualifier.
            if (typeName.StartsWith("UnityEngine."))
            {
                typeName = typeName.Substring(typeName.LastIndexOf('.') + 1);
            }

            // Catches references such as ".onClick" or "Button.", where one side of the period is
            // empty.
            if (typeName.Length == 0 || memberName.Length == 0)
            {
                throw new System.Exception(string.Format(
                    "Bad format for end-point reference, expected the following format: <type-name>.<member-name>. Provided end-point reference: {0}",
                    endPointReference));
            }
        }

        #endregion (*)
    }
}
