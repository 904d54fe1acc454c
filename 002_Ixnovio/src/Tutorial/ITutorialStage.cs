/*
 * One stage of a tutorial flow. It belongs to a tutorial id and a top-level GameState, and it
 * holds the triggers that end it, each of which names a next stage. StageEventId is the only
 * settable member.
 */
using System;
using Ixnovio.Mobile.StateMachine;

namespace Ixnovio.Tutorial
{
    public interface ITutorialStage
    {
        Guid TutorialId { get; }
        uint TutorialStage { get; }
        GameState MainGameState { get; }
        ITutorialStageTrigger[] EndingTriggers { get; }
        bool IsCheckpoint { get; }
        uint ExpectedNextLocalState { get; }
        string UserWarningDialog { get; }
        string StageEventId { get; set; }
    }
}
