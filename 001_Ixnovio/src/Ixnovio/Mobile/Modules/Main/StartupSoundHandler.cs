/*
 * Fades out the AudioSource on this GameObject once FadeOutStartupMusic is called, lowering volume
 * each frame.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
{
	public class StartupSoundHandler : MonoBehaviour
	{
		private AudioSource _audio;
		private bool _fadingOut;

		private void Start()
		{
			_audio = GetComponent<AudioSource>();
		}

		private void Update()
		{
			if (_audio.volume >= 0.0f && _fadingOut)
			{
				// Volume drops by one per second of frame time, so full volume 1 fades in about a
				// second.
				_audio.volume -= UnityEngine.Time.deltaTime;
			}
		}

		public void FadeOutStartupMusic()
		{
			_fadingOut = true;
		}
	}
}
