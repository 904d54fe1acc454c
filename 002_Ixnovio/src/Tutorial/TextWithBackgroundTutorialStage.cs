/*
 * Describes a tutorial stage that shows one line of centred text over a background image,
 * serialized as opt-in JSON. Unlike the dialog and story stages, it takes its ending triggers
 * ready-made from the caller and serializes them directly through TutorialSerializerTypeConverter,
 * instead of deriving them from stage numbers.
 */
using Newtonsoft.Json;
using System;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Tutorial.Serialization;

namespace Ixnovio.Tutorial
{
    [TutorialSerializerType("1601bd8e-ec2c-49a7-a346-898214203098")]
    [JsonObject(MemberSerialization.OptIn)]
    public class TextWithBackgroundTutorialStage : ITutorialStage
    {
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

        /// <summary>
        /// The array is stored as given and read by TutorialFlow.MoveNext and Reset, which
        /// enumerate it, so it must be non-null there; its order sets which trigger MoveNext picks
        /// first.
        /// </summary>
        [JsonConverter(typeof(TutorialSerializerTypeConverter))]
        [JsonProperty]
        public ITutorialStageTrigger[] EndingTriggers { get; private set; }

        [JsonProperty]
        public bool IsCheckpoint { get; private set; }
        [JsonProperty]
        public string StageEventId { get; set; }

        [JsonProperty]
        public TutorialImage BackgroundImage { get; private set; }

        [JsonProperty]
        public string CenterText { get; private set; }

        public TextWithBackgroundTutorialStage(
            uint tutorialStage,
            GameState mainGameState,
            bool isCheckpoint,
            TutorialImage backgroundImage,
            string centerText,
            ITutorialStageTrigger[] endingTriggers)
        {
            // A new Guid per construction; a deserialized stage takes its stored TutorialId
            // through the JsonProperty private setter.
            TutorialId = Guid.NewGuid();
            TutorialStage = tutorialStage;
            MainGameState = mainGameState;
            IsCheckpoint = isCheckpoint;
            BackgroundImage = backgroundImage;
            CenterText = centerText;
            EndingTriggers = endingTriggers;
        }
    }
}
