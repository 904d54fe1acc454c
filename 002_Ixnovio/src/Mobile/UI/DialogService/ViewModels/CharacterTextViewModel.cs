/*
 * Drives a paged character dialogue for data binding. Pages is a queue whose head is the page on
 * screen: SetupFirstPage copies that page's non-null fields into bindable properties, each raising
 * OnPropertyChanged, and maps portrait enum values to sprites. The constructor starts loading
 * portrait sprites from the UI asset bundle in the background, and ShowFirstPage waits for that
 * load before applying a page. OnButtonPressed drops the head page and shows the next one, and
 * ResetPage clears the visual flags once the queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Ixnovio.Mobile.UI.DialogService.ViewModels
{
    [UnityWeld.Binding.Binding]
    public class CharacterTextViewModel : ViewModel
    {

        private float _position;

        [UnityWeld.Binding.Binding]
        public float Position
        {
            set
            {
                _position = value;
                OnPropertyChanged("Position");
            }
            get { return _position; }
        }


        private bool _leftCharacterActive;

        [UnityWeld.Binding.Binding]
        public bool LeftCharacterActive
        {
            set
            {
                _leftCharacterActive = value;
                OnPropertyChanged("LeftCharacterActive");
            }
            get { return _leftCharacterActive; }
        }


		private Sprite _leftCharacterSprite;

		[UnityWeld.Binding.Binding]
		public Sprite LeftCharacterSprite {
			set {
		        _leftCharacterSprite = value;
		        OnPropertyChanged ("LeftCharacterSprite");
		    }
			get {
		        return _leftCharacterSprite;
		    }
		}


        private bool _rightCharacterActive;

		[UnityWeld.Binding.Binding]
		public bool RightCharacterActive
		{
		    set
		    {
		        _rightCharacterActive = value;
		        OnPropertyChanged("RightCharacterActive");
		    }
		    get { return _rightCharacterActive; }
		}


        private Sprite _rightCharacterSprite;

		[UnityWeld.Binding.Binding]
		public Sprite RightCharacterSprite
		{
		    set
		    {
		        _rightCharacterSprite = value;
		        OnPropertyChanged("RightCharacterSprite");
		    }
		    get { return _rightCharacterSprite; }
		}


		private bool _rightCharacterSpeaking;

		[UnityWeld.Binding.Binding]
		public bool RightCharacterSpeaking {
			set {
		        _rightCharacterSpeaking = value;
		        OnPropertyChanged ("RightCharacterSpeaking");
		    }
			get {
		        return _rightCharacterSpeaking;
		    }
		}


        private bool _fullScreenPress;

		[UnityWeld.Binding.Binding]
		public bool FullScreenPress {
			set {
				_fullScreenPress = value;
				OnPropertyChanged ("FullScreenPress");
			}
			get { return _fullScreenPress; }
		}


		private string _text;

		[UnityWeld.Binding.Binding]
		public string Text {
			set {
			    _text = value;
			    OnPropertyChanged ("Text");
			}
			get { return _text; }
		}

        /// <summary>
        /// Index 0 is the page on screen; ShowNextPage removes it before showing the new head.
        /// </summary>
        public List<CharacterTextPage> Pages { get; set; } = new List<CharacterTextPage>();

        /// <summary>
        /// Filled only by SetupSpriteDictionary; a portrait found in an earlier sheet is kept,
        /// since later sheets skip keys already present.
        /// </summary>
        private Dictionary<CharacterPortraitEnum, Sprite> CharacterPortraits =
            new Dictionary<CharacterPortraitEnum, Sprite>();

        private bool _characterPortraitsSetup = false;


        public CharacterTextViewModel()
        {
            // The constructor returns at once; the flag turns true only after every sheet has been
            // scanned and missing portraits have been logged.
            SetupSpriteDictionary().Done(() => _characterPortraitsSetup = true);
        }


        // * We load in the Sprite Sheets one at a time and grab only what we need *
        // * Designers need to make sure they stay the same name as defined in enums *

        private IPromise SetupSpriteDictionary()
        {
            var setupSpriteDictionaryPromise = new Promise();

            AssetBundleProvider.UI().Done(assetBundle =>
            {
                var spriteSheetNames = assetBundle.GetAllAssetNames().Where(name => name.Contains("illustrations_portraits")).ToArray();

                // * Promise Timer that gives us can count amount of spritesheets done loading *
                var requestsCompletePromiseTimer = new PromiseTimer().Run();
                var requestsCompleted = 0;

                // Sheets are loaded by a built name, not by the names found. Three matching names
                // load Illustrations_Portraits.001 through .003, since PadLeft turns 7 into 007
                // and 12 into 012.
                for (var i = 1; i <= spriteSheetNames.Length; i++)
                {
                    // * Promise Timer that waits for the current spritesheet to load *
                    var assetCopyPromiseTimer = new PromiseTimer().Run();
                    
                    var currentSpriteSheetString = "Illustrations_Portraits." + i.ToString().PadLeft(3, '0');
                    var spriteSheetRequest = assetBundle.LoadAssetWithSubAssetsAsync(currentSpriteSheetString);

                    // Each sheet gets its own timer that polls isDone every tick, so the sheets
                    // load side by side; a finished sheet only increments the shared counter.
                    assetCopyPromiseTimer.WaitUntil(timeData => spriteSheetRequest.isDone).Then(() =>
                    {
                        var sprites = spriteSheetRequest.allAssets;
                        // Each index from 0 to n-1 is cast to the enum, so this covers all
                        // portraits only when the enum values run contiguously from 0.
                        for (var k = 0; k < Enum.GetValues(typeof(CharacterPortraitEnum)).Length; k++)
                        {
                            if (CharacterPortraits.ContainsKey((CharacterPortraitEnum) k)) continue;

                            var currentEnum = (CharacterPortraitEnum) k;

                            // A member Foo matches the first asset whose name contains foo,
                            // case-sensitively. If that first asset is not a Sprite, the cast
                            // gives null and nothing is added from this sheet.
                            var sprite = sprites.FirstOrDefault(sp => sp.name.Contains(currentEnum.ToString().ToLower()))
                                as Sprite;

                            // * Add the Sprite and the Enum of its Type *
                            if (sprite != null)
                            {
                                CharacterPortraits.Add(currentEnum, sprite);
                            }
                        }
                    }).Done(() => requestsCompleted++);
                }

                // Waits until every sheet has reported. With no matching names the count is 0 and
                // the wait passes at once, so every portrait is logged as missing.
                requestsCompletePromiseTimer.WaitUntil(timeData => requestsCompleted == spriteSheetNames.Length).Then(() =>
                {
                    requestsCompletePromiseTimer.Stop();
                    for (var t = 0; t < Enum.GetValues(typeof(CharacterPortraitEnum)).Length; t++)
                    {
                        if (CharacterPortraits.ContainsKey((CharacterPortraitEnum) t)) continue;

                        Log.Exception(
                            string.Format("Could not find Portrait sprite of type: {0}",
                                (CharacterPortraitEnum) t), "CharacterTextViewModel.SetupSpriteDictionary");
                    }
                }).Done(() => setupSpriteDictionaryPromise.Resolve());
            });

            return setupSpriteDictionaryPromise;
        }

        /// <summary>
        /// Splits at the last uppercase letter by scanning back from the end: LeftHappy stops at
        /// index 4 and gives Left and Happy. With no uppercase letter the scan stops at 0, giving
        /// an empty first part and the whole string; an empty string gives two empty strings.
        /// </summary>
        public string[] SplitEnumString(string enumString)
        {
            var character = ' ';
            var charsBackIndex = enumString.Length;

            while (!char.IsUpper(character) && charsBackIndex > 0)
            {
                charsBackIndex--;
                character = enumString[charsBackIndex];
            }

            return new[] {enumString.Substring(0, charsBackIndex), enumString.Substring(charsBackIndex)};
        }

        public void ShowFirstPage()
        {
            // * If we haven't done sprite dictionary setup then wait until its done *
            if (!_characterPortraitsSetup)
            {
                // Polls every tick until the sprite load finishes, then stops its timer before
                // applying the page.
                var showFirstPagePromiseTimer = new PromiseTimer().Run();
                showFirstPagePromiseTimer
                    .WaitUntil(timedata => _characterPortraitsSetup)
                    .Then(() => showFirstPagePromiseTimer.Stop())
                    .Done(() => SetupFirstPage());
            }
            else
            {
                SetupFirstPage();
            }
        }


        public void ShowNextPage()
        {
            // Throws ArgumentOutOfRangeException when Pages is empty.
            Pages.RemoveAt(0);
            ShowFirstPage();
        }


        [UnityWeld.Binding.Binding]
        public void OnButtonPressed()
        {
            ShowNextPage();
        }


        private void SetupFirstPage()
        {
            // With no pages nothing changes. A null field on a page leaves the previous page's
            // value in place, so a page only needs the values that change.
            if (Pages.Count > 0)
            {
                var page = Pages[0];

                // * Set position *
                if (page.Position != null) Position = (float) page.Position;

                // * Full screen press *
                if (page.FullScreenPress != null) FullScreenPress = (bool) page.FullScreenPress;

                // * Set Text *
                if (page.Text != null) Text = page.Text;

                // * Base setting *
                if (page.RightCharacterActive != null) RightCharacterActive = (bool) page.RightCharacterActive;
                if (page.RightCharacterSpeaking != null) RightCharacterSpeaking = (bool) page.RightCharacterSpeaking;

                if (page.LeftCharacterActive != null) LeftCharacterActive = (bool) page.LeftCharacterActive;
                if (page.RightCharacterSpeaking != null) RightCharacterSpeaking = (bool) page.RightCharacterSpeaking;

                // * Set Portrait sprites *
                if (LeftCharacterActive && page.LeftCharacterPortrait != null)
                    LeftCharacterSprite = CharacterPortraits[(CharacterPortraitEnum) page.LeftCharacterPortrait];
                // Like the left side above, a sprite is set only for an active side, judged by the
                // property after this page's update. The dictionary lookup throws
                // KeyNotFoundException for a portrait that failed to load.
                if (RightCharacterActive && page.RightCharacterPortrait != null)
                    RightCharacterSprite = CharacterPortraits[(CharacterPortraitEnum) page.RightCharacterPortrait];

                // * Display Event *
                page.OnDisplayAction?.Invoke();
            }
        }

        [UnityWeld.Binding.Binding]
        public void ResetPage()
        {
            // Acts only once the queue is empty, and touches only properties that differ from
            // their reset value, so no redundant change notifications fire; Text and the sprites
            // keep their values.
            if (Pages.Count > 0) return;

            if (Position != 0) Position = 0;
            if (FullScreenPress) FullScreenPress = false;

            if (LeftCharacterActive) LeftCharacterActive = false;
            if (RightCharacterActive) RightCharacterActive = false;

            if (RightCharacterSpeaking) RightCharacterSpeaking = false;
        }
    }
}
