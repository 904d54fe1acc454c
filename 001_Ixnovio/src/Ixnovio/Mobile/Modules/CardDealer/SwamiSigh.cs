/*
 * Plays the Animator's StartSigh trigger at random intervals: after each trigger, a new wait
 * between 1.5 and 10 seconds is drawn and the elapsed time is reset.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.CardDealer
{
	[RequireComponent(typeof(Animator))]
	public class SwamiSigh : MonoBehaviour
	{
		private Animator _anim;
		private float _sighTimer;
		private float _sighTime;

		void Awake()
		{
			_anim = GetComponent<Animator>();
			_sighTime = GenerateSighTime();
		}

		private void Update()
		{
			_sighTimer += UnityEngine.Time.deltaTime;
			if (_sighTimer >= _sighTime)
			{
				_anim.SetTrigger("StartSigh");
				_sighTime = GenerateSighTime();
				_sighTimer = 0;
			}
		}

		private float GenerateSighTime()
		{
			return Random.Range(1.5f, 10f);
		}
	}
}
