/*
 * Tutorial runtime contract: StartTutorial begins a flow at a given stage, IsInTutorial and
 * CurrentStage expose progress, and OnTutorialWantsSubState hands each subscriber a
 * TutorialWantSubStateWatcher.
 */
using System;

namespace Ixnovio.Tutorial
{
    public delegate void OnTutorialWantSubStateHandler(TutorialWantSubStateWatcher tutorialWantSubStateWatcher);

    public interface ITutorialService
    {
        bool IsInTutorial { get;}
        ITutorialStage CurrentStage { get; }
        RSG.IPromise StartTutorial(Guid tutorialflowId, uint curTutorialStage);
        event OnTutorialWantSubStateHandler OnTutorialWantsSubState;
        uint WantedSubState();
    }
}
