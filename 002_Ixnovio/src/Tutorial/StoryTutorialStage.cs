/*
 * Describes a story stage that shows a list of text pages over a background carrying an image, a
 * sound effect and music, with an optional text delay, all serialized as opt-in JSON. The next
 * stage comes from a default stage number plus optional extra triggers, which are serialized
 * through TutorialSerializerTypeConverter. EndingTriggers merges these into one cached array with
 * the default trigger first, and TutorialFlow polls that array in order to choose where to go.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Tutorial.Serialization;

namespace Ixnovio.Tutorial
{
    [TutorialSerializerType("e59ae522-cca0-44f6-a299-914b9ebd94c2")]
    [JsonObject(MemberSerialization.OptIn)]
    public class StoryTutorialStage : ITutorialStage
    {
        /// <summary>
        /// Serialized through the custom converter because the elements are interface-typed; may be
        /// null when the stage has only its default exit.
        /// </summary>
        [JsonConverter(typeof(TutorialSerializerTypeConverter))]
        [JsonProperty]
        private ITutorialStageTrigger[] _extraEndingTriggers;
        [JsonProperty]
        private uint _defaultNextStage;

        /// <summary>
        /// Lazy cache of the merged triggers; not serialized, so it is rebuilt after
        /// deserialization.
        /// </summary>
        private ITutorialStageTrigger[] _endingTriggers;

        [JsonProperty]
        public Guid TutorialId { get; private set; }

        [JsonProperty]
        public uint TutorialStage { get; private set; }

        [JsonProperty]
        public GameState MainGameState { get; private set; }

        public ITutorialStageTrigger[] EndingTriggers
        {
            get
            {
                if (_endingTriggers == null)
                {
                    // Extras are shifted one slot to the right so index 0 stays free for the
                    // default trigger. Example: two extras give an array of length 3, with the
                    // extras at 1 and 2 and the default at 0. Because TutorialFlow.MoveNext takes
                    // the first triggered entry, the default wins over any extra that also reports
                    // triggered.
                    if (_extraEndingTriggers != null)
                    {
                        _endingTriggers = new ITutorialStageTrigger[_extraEndingTriggers.Length + 1];
                        _extraEndingTriggers.CopyTo(_endingTriggers, 1);
                    }
                    else
                    {
                        _endingTriggers = new ITutorialStageTrigger[1];
                    }

                    _endingTriggers[0] = new WaitForStageFinishedStageTrigger(_defaultNextStage);
                }
                return _endingTriggers;
            }
        }

        [JsonProperty]
        public bool IsCheckpoint { get; private set; }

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
        public StoryBackgroundPage Background { get; private set; }

        /// <summary>
        /// The initializer only holds until the constructor runs, which replaces the list with the
        /// pagesToShow argument, null included.
        /// </summary>
        [JsonProperty]
        public List<StoryTextPage> PagesToShow { get; private set; } = new List<StoryTextPage>();

        /// <summary>
        /// Defaults to 0 through the constructor parameter; it has a public setter, so it can be
        /// changed after construction.
        /// </summary>
        [JsonProperty]
        public float DelayTextTime { get; set; }

        [JsonProperty]
        public string StageEventId { get; set; }

        public StoryTutorialStage(
            uint tutorialStage,
            GameState mainGameState,
            bool isCheckpoint,
            List<StoryTextPage> pagesToShow,
            StoryBackgroundPage backGround,
            uint defaultNextStage,
            float delayTextTime = 0,
            ITutorialStageTrigger[] extraEndingTriggers = null)
        {
            TutorialId = Guid.NewGuid();
            TutorialStage = tutorialStage;
            MainGameState = mainGameState;
            IsCheckpoint = isCheckpoint;
            PagesToShow = pagesToShow;
            Background = backGround;
            _defaultNextStage = defaultNextStage;
            _extraEndingTriggers = extraEndingTriggers;
            DelayTextTime = delayTextTime;
        }

        [JsonObject(MemberSerialization.OptIn)]
        public class StoryTextPage : CharacterTextPage
        {
            [JsonProperty]
            public TutorialSound SoundToPlayOnEnter { get; set; }
        }

        [JsonObject(MemberSerialization.OptIn)]
        public class StoryBackgroundPage
        {
            [JsonProperty]
            public TutorialImage BackgroundImage { get; set; }

            [JsonProperty]
            public TutorialSound SoundEffectToPlay { get; set; }

            [JsonProperty]
            public TutorialSound MusicToPlay { get; set; }
        }
    }
}
