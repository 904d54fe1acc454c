using Newtonsoft.Json;
using System;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Tutorial.Serialization;

namespace Ixnovio.Tutorial
{
    /// <summary>
    /// Hands the player to a module's tutorial step: the module of MainGameState is asked for
    /// WantedSubState and the stage ends when the module finishes it. ExpectedNextLocalState is
    /// the state a module's standby step lets the player go to, UserWarningDialog the text shown
    /// for any other. The GUID identifies this type in saved JSON and must stay unique and
    /// unchanged.
    /// </summary>
    [TutorialSerializerType("95db2310-79f8-48c5-aae1-8ac9bdd1b5fa")]
    [JsonObject(MemberSerialization.OptIn)]
    public class SubStateTutorialStage : ITutorialStage
    {
        private ITutorialStageTrigger[] _endingTriggers;
        [JsonProperty]
        private uint _defaultNextStage;

        [JsonProperty]
        public Guid TutorialId { get; private set; }

        [JsonProperty]
        public uint TutorialStage { get; private set; }

        [JsonProperty]
        public GameState MainGameState { get; private set; }

        /// <summary>
        /// The module's state, by number (its enum's value).
        /// </summary>
        [JsonProperty]
        public uint WantedSubState { get; private set; }

        [JsonProperty]
        public uint ExpectedNextLocalState { get; private set; }

        [JsonProperty]
        public string UserWarningDialog { get; private set; }

        [JsonProperty]
        public string StageEventId { get; set; }

        public ITutorialStageTrigger[] EndingTriggers
        {
            get
            {
                if (_endingTriggers == null)
                {
                    _endingTriggers = new ITutorialStageTrigger[1]
                    {
                        new WaitForStageFinishedStageTrigger(_defaultNextStage)
                    };
                }
                return _endingTriggers;
            }
        }

        [JsonProperty]
        public bool IsCheckpoint { get; private set; }

        public SubStateTutorialStage(
            uint tutorialStage,
            GameState mainGameState,
            bool isCheckpoint,
            uint wantedSubState,
            uint defaultNextStage,
            uint expectedNextLocalState = 0,
            string userWarningDialog = null)
        {
            TutorialId = Guid.NewGuid();
            TutorialStage = tutorialStage;
            MainGameState = mainGameState;
            IsCheckpoint = isCheckpoint;
            WantedSubState = wantedSubState;
            _defaultNextStage = defaultNextStage;
            ExpectedNextLocalState = expectedNextLocalState;
            UserWarningDialog = userWarningDialog;
        }
    }
}
