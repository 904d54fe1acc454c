/*
 * Plays a portrait's enter or exit animation whenever Entering is set, and after an exit hides the
 * object once the transition and the following state's length have elapsed.
 */
using RSG;
using Ixnovio.Extensions;
using UnityEngine;

public class PortraitAnimationController : MonoBehaviour
{
    Animator _animator;

    bool _entering;

    public bool Entering
    {
        get { return _entering; }
        set
        {
            // Stored first because PlayAnimation reads Entering to choose the trigger.
            _entering = value;
            PlayAnimation();
        }
    }

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    void PlayAnimation()
    {
        if (Entering)
        {
            _animator.SetTrigger("Menu_Enter");
        }
        else
        {
            // Reactivated first so the Animator can play the exit, since the object may have been
            // hidden by an earlier exit.
            gameObject.SetActive(true);
            _animator.SetTrigger("Menu_Exit");

            var timer = new PromiseTimer().Run();
            // The state length is read only after the transition ends, so the wait uses whichever
            // state was reached.
            timer
                .WaitUntil(timeData => !_animator.IsInTransition(0))
                .Then(() => timer.WaitFor(_animator.GetCurrentAnimatorStateInfo(0).length))
                .Done(() => gameObject.SetActive(false));
        }
    }
}
