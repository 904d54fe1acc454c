/*
 * Finish logs a trace and marks IsDoneChangingToWantedState as true; its private setter leaves
 * changes to the class itself.
 */
using Ixnovio.Common;
namespace Ixnovio.Tutorial
{
    public partial class TutorialWantSubStateWatcher
    {
        public void Finish()
        {
            Log.Trace("TutorialWantSubStateWatched.Finished() Called", "TutorialWantSubStateWatched.Finished() Called");
            IsDoneChangingToWantedState = true;
        }

        public bool IsDoneChangingToWantedState { get; private set; }
    }
}
