/*
 * Counts a bound seconds value down once per elapsed second of game time, starting at 123, and
 * exposes whether the timer is still above zero.
 */
using UnityEngine;
using UnityWeld.Binding;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.Time;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [Binding]
    public class TimerViewModel : ViewModel, ITickable
    {
        ITime _time;

        public TimerViewModel(ITime time)
        {
            _time = time;
        }

        int _timeLeft = 123;
        [Binding]
        public int Timeleft
        {
            get { return _timeLeft; }
            set { _timeLeft = value; OnPropertyChanged("Timeleft"); OnPropertyChanged("TimerVisible"); }
        }

        [Binding]
        public bool TimerVisible
        {
            get { return Timeleft > 0; }
        }

        float elapsed = 0;

        public void Tick()
        {
            elapsed += _time.DeltaTime;
            if (elapsed >= 1f)
            {
                // The remainder is kept so fractions carry over; for example, 0.7 plus 0.5 leaves
                // 0.2. A tick that brings elapsed to 2.5 still subtracts only one second.
                elapsed = elapsed % 1f;
                Timeleft -= 1;
            }
        }
    }
}
