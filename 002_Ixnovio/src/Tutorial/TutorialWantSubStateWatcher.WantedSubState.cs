/*
 * Declares the settable WantedSubState on the watcher that OnTutorialWantsSubState passes to its
 * subscribers.
 */
namespace Ixnovio.Tutorial
{
    public partial class TutorialWantSubStateWatcher
    {
        public uint WantedSubState { get; set; }
    }
}
