using System;
using Newtonsoft.Json;

namespace Ixnovio.Mobile.UI.DialogService
{
    /// <summary>
    /// One page of a character dialogue. A null field leaves what the previous page set; the JSON
    /// attributes let tutorial stages save their pages (see StoryTutorialStage.StoryTextPage).
    /// </summary>
    public class CharacterTextPage
    {
        [JsonProperty]
        public float? Position { get; set; }
        [JsonProperty]
        public bool? LeftCharacterActive { get; set; }
        [JsonProperty]
        public CharacterPortraitEnum? LeftCharacterPortrait { get; set; }
        [JsonProperty]
        public bool? RightCharacterActive { get; set; }
        [JsonProperty]
        public CharacterPortraitEnum? RightCharacterPortrait { get; set; }
        [JsonProperty]
        public bool? RightCharacterSpeaking { get; set; }
        [JsonProperty]
        public string Text { get; set; }
        [JsonProperty]
        public bool? FullScreenPress { get; set; }

        /// <summary>
        /// Runs each time the page is put on screen; never saved.
        /// </summary>
        public Action OnDisplayAction { get; set; }
    }
}
