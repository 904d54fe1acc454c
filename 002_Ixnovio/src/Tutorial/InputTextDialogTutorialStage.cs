/*
 * Describes a tutorial stage that shows a text-input dialog, built from localization keys for its
 * title, message and placeholder plus a background image, and serialized to JSON through only the
 * members marked JsonProperty. Where the flow goes next is stored as an accept stage and an
 * optional decline stage. EndingTriggers turns these into trigger objects on first read and caches
 * them, and TutorialFlow.MoveNext takes the first of those triggers that reports IsTriggered.
 */
using Newtonsoft.Json;
using System;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Tutorial.Serialization;

namespace Ixnovio.Tutorial
{
    [TutorialSerializerType("2fc15e3b-7b80-43d1-9402-939651403e30")]
    [JsonObject(MemberSerialization.OptIn)]
    public class InputTextDialogTutorialStage : ITutorialStage
    {
        /// <summary>
        /// Lazy cache behind EndingTriggers; it is not serialized, so a deserialized stage rebuilds
        /// it from _stageOnAccept and _stageOnDecline on first read.
        /// </summary>
        private ITutorialStageTrigger[] _endingTriggers;
        [JsonProperty]
        private uint _stageOnAccept;
        [JsonProperty]
        private uint? _stageOnDecline;

        [JsonProperty]
        public Guid TutorialId { get; private set; }

        [JsonProperty]
        public uint TutorialStage { get; private set; }

        [JsonProperty]
        public GameState MainGameState { get; private set; }
        [JsonProperty]
        public uint ExpectedNextLocalState
        {
            get
            {
                return 0;
            }
        }

        [JsonProperty]
        public string UserWarningDialog
        {
            get;
        }

        [JsonProperty]
        public string StageEventId { get; set; }

        public ITutorialStageTrigger[] EndingTriggers
        {
            get
            {
                // Built once so every caller, including TutorialFlow.Reset and MoveNext, works on
                // the same trigger instances and their state. Example: accept 4 and decline 6 give
                // [trigger(4), trigger(6)]; accept sits first, so MoveNext picks it when both
                // report triggered.
                if (_endingTriggers == null)
                {
                    if (_stageOnDecline != null)
                    {
                        _endingTriggers = new ITutorialStageTrigger[2]
                        {
                            new WaitForStageFinishedStageTrigger(_stageOnAccept),
                            new WaitForStageFinishedStageTrigger((uint)_stageOnDecline)
                        };
                    }
                    else
                    {
                        _endingTriggers = new ITutorialStageTrigger[1]
                        {
                           new WaitForStageFinishedStageTrigger(_stageOnAccept)
                        };
                    }
                }
                return _endingTriggers;
            }
        }

        [JsonProperty]
        public bool IsCheckpoint { get; private set; }

        [JsonProperty]
        public TutorialImage Background { get; private set; }

        [JsonProperty]
        public string InputTextDialogTitleKey { get; private set; }
        [JsonProperty]
        public string InputTextDialogMessageKey { get; private set; }
        [JsonProperty]
        public string InputTextDialogPlaceholderKey { get; private set; }

        public InputTextDialogTutorialStage(
            uint tutorialStage,
            GameState mainGameState,
            bool isCheckpoint,
            TutorialImage backGround,
            string inputTextDialogMessageKey,
            uint stageOnAccept,
            string inputTextDialogTitleKey = null,
            string inputTextDialogPlaceholderKey = null,
            uint? stageOnDecline = null)
        {
            // A fresh Guid for each constructed stage; on deserialization the private setter
            // marked JsonProperty lets the stored value replace it.
            TutorialId = Guid.NewGuid();
            TutorialStage = tutorialStage;
            MainGameState = mainGameState;
            IsCheckpoint = isCheckpoint;
            Background = backGround;
            InputTextDialogMessageKey = inputTextDialogMessageKey;
            InputTextDialogTitleKey = inputTextDialogTitleKey;
            _stageOnAccept = stageOnAccept;
            _stageOnDecline = stageOnDecline;
            InputTextDialogPlaceholderKey = inputTextDialogPlaceholderKey;
        }
    }
}
