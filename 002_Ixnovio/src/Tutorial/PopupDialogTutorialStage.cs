/*
 * Describes a tutorial stage that shows a popup dialog whose title, message, accept button and
 * decline button text are given as localization keys over a background image, serialized through
 * opt-in JSON members. The accept stage and the optional decline stage are the serialized routing
 * data. EndingTriggers derives the stage's trigger array from them lazily and keeps it, so
 * TutorialFlow can reset the triggers and later poll the same objects when it advances.
 */
using Ixnovio.Mobile.StateMachine;
using Newtonsoft.Json;
using System;
using Ixnovio.Tutorial;
using Ixnovio.Tutorial.Serialization;

namespace Ixnovio.Tutorial
{
    [TutorialSerializerType("7e90299d-c2f7-4328-9f94-73b23746bbd2")]
    [JsonObject(MemberSerialization.OptIn)]
    public class PopupDialogTutorialStage : ITutorialStage
    {
        /// <summary>
        /// Not serialized; filled on first EndingTriggers read from the two routing fields below.
        /// </summary>
        private ITutorialStageTrigger[] _endingTriggers;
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

        [JsonProperty]
        private uint _stageOnAccept;
        /// <summary>
        /// When null, no decline trigger is created, even if PopupDialogDeclineButtonKey is set.
        /// </summary>
        [JsonProperty]
        private uint? _stageOnDecline;
        public ITutorialStageTrigger[] EndingTriggers
        {
            get
            {
                // Caching matters because a new array on each read would give Reset and MoveNext
                // different trigger objects. With decline present the order is accept then
                // decline, e.g. accept 2 and decline 9 give [trigger(2), trigger(9)], and
                // TutorialFlow.MoveNext's first-match scan favours accept.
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
        public string PopupDialogTitleKey { get; private set; }
        [JsonProperty]
        public string PopupDialogMessageKey { get; private set; }
        [JsonProperty]
        public string PopupDialogAcceptButtonKey { get; private set; }
        [JsonProperty]
        public string PopupDialogDeclineButtonKey { get; private set; }

        public PopupDialogTutorialStage(
            uint tutorialStage,
            GameState mainGameState,
            bool isCheckpoint,
            TutorialImage backGround,
            string popupDialogMessageKey,
            uint stageOnAccept,
            string popupDialogTitleKey = null,
            string popupDialogAcceptButtonKey = null,
            uint? stageOnDecline = null,
            string popupDialogDeclineButtonKey = null)
        {
            TutorialId = Guid.NewGuid();
            TutorialStage = tutorialStage;
            MainGameState = mainGameState;
            IsCheckpoint = isCheckpoint;
            Background = backGround;
            PopupDialogMessageKey = popupDialogMessageKey;
            // The title, accept and decline keys may be null because their parameters default to
            // null; only the message key and accept stage are always supplied.
            PopupDialogAcceptButtonKey = popupDialogAcceptButtonKey;
            PopupDialogTitleKey = popupDialogTitleKey;
            _stageOnAccept = stageOnAccept;
            _stageOnDecline = stageOnDecline;
            PopupDialogDeclineButtonKey = popupDialogDeclineButtonKey;
        }
    }
}
