/*
 * Waits for the active alert's animation to finish, then fires the signal that shows the next
 * alert. Setting SignalBound to true starts this: the controller finds the alert view model, the
 * UnityWeld template bound to it and that template's Animator, then waits out the animation. No
 * signal fires without a matching Animator.
 */
using System.Linq;
using RSG;
using Ixnovio.Extensions;
using Ixnovio.Mobile.UI.DialogService.ViewModels;
using UnityEngine;
using Zenject;
using Signals = Ixnovio.Mobile.Signals;
using UI = Ixnovio.Mobile.UI;

public class AlertViewController : MonoBehaviour {

    private Signals.DisplayNextAlertSignal _displayNextAlertSignal;

    [Inject]
    public void Inject(Signals.DisplayNextAlertSignal displayNextAlertSignal) {
        _displayNextAlertSignal = displayNextAlertSignal;
    }

    private bool _signalBound;
    public bool SignalBound {
        get { return _signalBound; }
        // Assigning true, even when already true, starts another wait; false only clears the flag.
        set {
            _signalBound = value;
            if (value) {
                FireSignalOnAnimationEnd();
            }
        }
    }

    public void FireSignalOnAnimationEnd() {
        DialogServiceUIViewModel mainViewModel = GetComponent<DialogServiceUIViewModel>();

        // Exact type comparison skips subclasses of AlertViewModel; the first match wins.
        UI.ViewModel activeAlertViewModel = mainViewModel.ActiveViews.FirstOrDefault(viewmodel => viewmodel.GetType() == typeof(AlertViewModel));
        UnityWeld.Binding.Template template = GetComponentsInChildren<UnityWeld.Binding.Template>().FirstOrDefault(possibleTemplate => possibleTemplate.GetViewModel() == (object)activeAlertViewModel);

        Animator animator = null;

        if (template != null) {
            animator = template.GetComponent<Animator>();
        }

        if (SignalBound && animator != null) {
            var animationPromiseTimer = new RSG.PromiseTimer().Run();
            // Polls on each timer tick until layer 0 stops blending between states.
            animationPromiseTimer.WaitUntil(delegate (TimeData timeData) {
                return (!animator.IsInTransition(0));
            })
            .Then(() => {
                var clipInfo = animator.GetCurrentAnimatorStateInfo(0);

                // Waits the state's full length from now, so a 0.5-second clip delays the signal
                // 0.5 seconds.
                return animationPromiseTimer.WaitFor(clipInfo.length);
            })
            .Then(() => { animationPromiseTimer.Stop(); })
            .Done(() => _displayNextAlertSignal.Fire());
        }
    }
}
