using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Tutorial.UI;
using UnityEngine;
using Zenject;

namespace Ixnovio.Tutorial
{
    /// <summary>
    /// Runs one tutorial flow a tick at a time: shows the current stage, moves on when one of its
    /// ending triggers fires, and saves each checkpoint stage it enters (and the flow's final stage
    /// at the end) through ITutorialInfoService.
    /// The story, popup, input and text stages are shown here and end their
    /// WaitForStageFinishedStageTrigger when the player is done with them (slot 0 for accept, 1 for
    /// decline). A SubStateTutorialStage asks the modules, through OnTutorialWantsSubState, for its
    /// WantedSubState, and ends when the module calls Finish on the watcher.
    /// </summary>
    public class TutorialService : ITutorialService, ITickable
    {
        private const string LogName = "TutorialService";

        private readonly ITutorialProvider _tutorialProvider;
        private readonly ITutorialInfoService _tutorialInfoService;
        private readonly IDialogService _dialogService;
        private readonly ITextProvider _textProvider;
        private readonly ISoundService _soundService;
        private readonly IPlayerProfile _playerProfile;
        private readonly GameStateSignal _gameStateSignal;
        private readonly TutorialViewModel _tutorialViewModel;
        /// <summary>
        /// Stepped by Tick, so stage delays run on the game's clock.
        /// </summary>
        private readonly PromiseTimer _promiseTimer = new PromiseTimer();

        private ITutorialFlow _flow;
        private bool _isStageShown;
        /// <summary>
        /// Counts stage showings; a dialog or asset that answers for an older one is ignored.
        /// </summary>
        private int _stageRun;
        private TutorialWantSubStateWatcher _subStateWatcher;
        private uint? _savedCheckpoint;
        private TutorialImage _shownImage;

        public event OnTutorialWantSubStateHandler OnTutorialWantsSubState;

        [Inject]
        public TutorialService(
            ITutorialProvider tutorialProvider,
            ITutorialInfoService tutorialInfoService,
            IDialogService dialogService,
            ITextProvider textProvider,
            ISoundService soundService,
            IPlayerProfile playerProfile,
            GameStateSignal gameStateSignal,
            TutorialViewModel tutorialViewModel)
        {
            _tutorialProvider = tutorialProvider;
            _tutorialInfoService = tutorialInfoService;
            _dialogService = dialogService;
            _textProvider = textProvider;
            _soundService = soundService;
            _playerProfile = playerProfile;
            _gameStateSignal = gameStateSignal;
            _tutorialViewModel = tutorialViewModel;
            _tutorialViewModel.ContinueEvent += OnContinuePressed;
        }

        public bool IsInTutorial
        {
            get { return _flow != null; }
        }

        public ITutorialStage CurrentStage
        {
            get { return _flow == null ? null : _flow.Current; }
        }

        public uint WantedSubState()
        {
            return _subStateWatcher == null ? 0 : _subStateWatcher.WantedSubState;
        }

        /// <summary>
        /// Resolves once the flow is loaded and placed at the checkpoint; a checkpoint that is no
        /// stage of the flow (0 for a new player) starts at its first stage. The stage is shown on
        /// the next tick.
        /// </summary>
        public IPromise StartTutorial(Guid tutorialflowId, uint curTutorialStage)
        {
            StopTutorial();
            return _tutorialProvider.GetTutorialFlow(tutorialflowId)
                .Then(flow =>
                {
                    flow.Reset();
                    flow.SetStage(curTutorialStage);
                    _savedCheckpoint = curTutorialStage;
                    _isStageShown = false;
                    _flow = flow;
                    Log.Trace($"Tutorial {tutorialflowId} starts at stage {CurrentStage?.TutorialStage}", LogName);
                });
        }

        public void Tick()
        {
            _promiseTimer.Update(UnityEngine.Time.deltaTime);
            if (_flow == null)
            {
                return;
            }

            try
            {
                var stage = _flow.Current;
                if (stage == null)
                {
                    FinishTutorial();
                    return;
                }

                if (!_isStageShown)
                {
                    ShowStage(stage);
                }

                if (_subStateWatcher != null && _subStateWatcher.IsDoneChangingToWantedState)
                {
                    _subStateWatcher = null;
                    FinishStage(stage, _stageRun, 0);
                }

                if (stage.EndingTriggers.Any(trigger => trigger.IsTriggered))
                {
                    NextStage(stage);
                }
            }
            catch (Exception e)
            {
                // A broken flow must not hold the player: leave it unsaved and go to the game.
                Log.Exception(e.ToString(), "TutorialService.Tick() Tutorial aborted");
                StopTutorial();
                SwitchMainGameState(GameState.MappingView);
            }
        }

        private void NextStage(ITutorialStage stage)
        {
            _stageRun++;
            _isStageShown = false;
            _subStateWatcher = null;

            var hasNextStage = _flow.MoveNext();
            // Cleared so that coming back to this stage waits for its triggers again.
            foreach (var trigger in stage.EndingTriggers)
            {
                trigger.Reset();
            }

            if (!hasNextStage)
            {
                FinishTutorial();
                return;
            }

            var nextStage = _flow.Current;
            if (nextStage.IsCheckpoint)
            {
                SaveCheckpoint(nextStage.TutorialStage);
            }
        }

        /// <summary>
        /// The flow is marked done on the server with its final stage, and the game goes on from
        /// the map.
        /// </summary>
        private void FinishTutorial()
        {
            var finalStage = _flow.FinalStage;
            StopTutorial();
            SaveCheckpoint(finalStage);
            Log.Trace("Tutorial finished", LogName);
            SwitchMainGameState(GameState.MappingView);
        }

        private void StopTutorial()
        {
            _flow = null;
            _stageRun++;
            _isStageShown = false;
            _subStateWatcher = null;
            _shownImage = null;
            _tutorialViewModel.Hide();
        }

        private void ShowStage(ITutorialStage stage)
        {
            _isStageShown = true;
            var run = ++_stageRun;
            Log.Trace($"Tutorial stage {stage.TutorialStage}: {stage.GetType().Name}", LogName);
            if (!string.IsNullOrEmpty(stage.StageEventId))
            {
                Log.Metric(stage.StageEventId, LogName);
            }

            SwitchMainGameState(stage.MainGameState);

            if (stage is StoryTutorialStage story)
            {
                ShowStory(story, run);
            }
            else if (stage is PopupDialogTutorialStage popup)
            {
                ShowPopup(popup, run);
            }
            else if (stage is InputTextDialogTutorialStage input)
            {
                ShowInput(input, run);
            }
            else if (stage is TextWithBackgroundTutorialStage textWithBackground)
            {
                ShowScreen(textWithBackground.BackgroundImage, textWithBackground.CenterText, run);
            }
            else if (stage is SubStateTutorialStage subState)
            {
                ShowScreen(null, null, run);
                RequestSubState(subState);
            }
        }

        private void ShowStory(StoryTutorialStage story, int run)
        {
            var background = story.Background;
            ShowScreen(background?.BackgroundImage, null, run);
            if (background != null)
            {
                PlaySound(background.MusicToPlay, true);
                PlaySound(background.SoundEffectToPlay, false);
            }

            var pages = story.PagesToShow ?? new List<StoryTutorialStage.StoryTextPage>();
            foreach (var page in pages)
            {
                var sound = page.SoundToPlayOnEnter;
                if (sound != null)
                {
                    page.OnDisplayAction = () => PlaySound(sound, false);
                }
            }

            _promiseTimer.WaitFor(story.DelayTextTime)
                .Then(() => run != _stageRun || pages.Count == 0
                    ? Promise.Resolved()
                    : _dialogService.ShowCharacterText(pages.ToArray<CharacterTextPage>()))
                .Done(() => FinishStage(story, run, 0), ex => FailStage(story, run, ex));
        }

        private void ShowPopup(PopupDialogTutorialStage popup, int run)
        {
            ShowScreen(popup.Background, null, run);
            var hasDecline = popup.EndingTriggers.Length > 1;
            Texts(popup.PopupDialogTitleKey, popup.PopupDialogMessageKey, popup.PopupDialogAcceptButtonKey, popup.PopupDialogDeclineButtonKey)
                .Done(texts =>
                {
                    if (hasDecline)
                    {
                        _dialogService.DisplayAlert(texts[0], texts[1], texts[2], texts[3])
                            .Done(accepted => FinishStage(popup, run, accepted ? 0 : 1), ex => FailStage(popup, run, ex));
                    }
                    else
                    {
                        _dialogService.DisplayAlert(texts[0], texts[1], texts[2])
                            .Done(() => FinishStage(popup, run, 0), ex => FailStage(popup, run, ex));
                    }
                }, ex => FailStage(popup, run, ex));
        }

        /// <summary>
        /// The text entered is the player's nickname; the dialog comes back until one is saved,
        /// unless the stage has a decline path, which cancelling takes.
        /// </summary>
        private void ShowInput(InputTextDialogTutorialStage input, int run)
        {
            ShowScreen(input.Background, null, run);
            Texts(input.InputTextDialogTitleKey, input.InputTextDialogMessageKey, input.InputTextDialogPlaceholderKey)
                .Done(texts => AskForNickname(input, run, texts), ex => FailStage(input, run, ex));
        }

        private void AskForNickname(InputTextDialogTutorialStage input, int run, string[] texts)
        {
            var canCancel = input.EndingTriggers.Length > 1;
            _dialogService.ShowInputFieldAlert(texts[0], texts[1], texts[2], canCancel)
                .Done(nickname =>
                {
                    if (run != _stageRun)
                    {
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(nickname))
                    {
                        if (canCancel)
                        {
                            FinishStage(input, run, 1);
                        }
                        else
                        {
                            AskForNickname(input, run, texts);
                        }
                        return;
                    }

                    _playerProfile.SetNickname(nickname.Trim())
                        .Done(() => FinishStage(input, run, 0), ex =>
                        {
                            Log.Exception(ex.ToString(), "TutorialService.AskForNickname() SetNickname Failed");
                            if (run == _stageRun)
                            {
                                AskForNickname(input, run, texts);
                            }
                        });
                }, ex =>
                {
                    if (canCancel)
                    {
                        FinishStage(input, run, 1);
                    }
                    else
                    {
                        FailStage(input, run, ex);
                    }
                });
        }

        private void OnContinuePressed()
        {
            var stage = CurrentStage as TextWithBackgroundTutorialStage;
            if (stage != null && _isStageShown)
            {
                FinishStage(stage, _stageRun, 0);
            }
        }

        private void RequestSubState(SubStateTutorialStage stage)
        {
            if (stage.WantedSubState == 0)
            {
                // 0 is every module's Init: nothing to ask, the stage waits for its own triggers.
                return;
            }

            _subStateWatcher = new TutorialWantSubStateWatcher { WantedSubState = stage.WantedSubState };
            OnTutorialWantsSubState?.Invoke(_subStateWatcher);
        }

        /// <summary>
        /// Fires the stage's WaitForStageFinishedStageTrigger for the outcome (0 done or accepted,
        /// 1 declined; the last one when there are fewer); the next tick moves on.
        /// </summary>
        private void FinishStage(ITutorialStage stage, int run, int outcome)
        {
            if (run != _stageRun || CurrentStage != stage)
            {
                return;
            }

            var triggers = stage.EndingTriggers.OfType<WaitForStageFinishedStageTrigger>().ToArray();
            if (triggers.Length > 0)
            {
                triggers[Math.Min(outcome, triggers.Length - 1)].StageFinished();
            }
        }

        /// <summary>
        /// A stage that cannot be shown is passed over rather than holding the player.
        /// </summary>
        private void FailStage(ITutorialStage stage, int run, Exception ex)
        {
            Log.Exception(ex.ToString(), $"TutorialService: stage {stage.TutorialStage} failed");
            FinishStage(stage, run, 0);
        }

        /// <summary>
        /// The main screen at the start is the authentication one that calls StartTutorial: the
        /// main state machine enters it without firing the signal, which then still reads Init.
        /// </summary>
        private void SwitchMainGameState(GameState mainGameState)
        {
            var currentState = _gameStateSignal.CurrentState == GameState.Init ? GameState.AuthenticationView : _gameStateSignal.CurrentState;
            if (mainGameState != GameState.Init && mainGameState != currentState)
            {
                _gameStateSignal.Fire(mainGameState);
            }
        }

        private void SaveCheckpoint(uint checkpoint)
        {
            if (_savedCheckpoint == checkpoint)
            {
                return;
            }

            _savedCheckpoint = checkpoint;
            _tutorialInfoService.UpdateCheckpoint(checkpoint)
                .Done(() => Log.Trace($"Tutorial checkpoint {checkpoint} saved", LogName),
                    ex => Log.Exception(ex.ToString(), "TutorialService.SaveCheckpoint() Failed"));
        }

        /// <summary>
        /// The image stays up when the next stage shows the same one.
        /// </summary>
        private void ShowScreen(TutorialImage image, string centerText, int run)
        {
            _tutorialViewModel.SetCenterText(centerText);
            if (image != null && _shownImage != null && image.AssetBundleToUse == _shownImage.AssetBundleToUse && image.ImageName == _shownImage.ImageName)
            {
                return;
            }

            _shownImage = null;
            _tutorialViewModel.SetBackgroundImage(null);
            if (image == null || string.IsNullOrEmpty(image.ImageName))
            {
                return;
            }

            Bundle(image.AssetBundleToUse)
                .Then(assetBundle => assetBundle.FetchAsset<Sprite>(image.ImageName))
                .Done(sprite =>
                {
                    if (run == _stageRun)
                    {
                        _shownImage = image;
                        _tutorialViewModel.SetBackgroundImage(sprite);
                    }
                }, ex => Log.Exception(ex.ToString(), $"TutorialService: image {image.ImageName} not loaded"));
        }

        private void PlaySound(TutorialSound sound, bool asMusic)
        {
            if (sound == null || string.IsNullOrEmpty(sound.SoundName))
            {
                return;
            }

            Bundle(sound.AssetBundleToUse)
                .Then(assetBundle => assetBundle.FetchAsset<AudioClip>(sound.SoundName))
                .Done(audioClip =>
                {
                    if (asMusic)
                    {
                        _soundService.SetMusic(audioClip);
                    }
                    else
                    {
                        _soundService.PlayEffect(audioClip);
                    }
                }, ex => Log.Exception(ex.ToString(), $"TutorialService: sound {sound.SoundName} not loaded"));
        }

        private static IPromise<AssetBundle> Bundle(AssetBundleType assetBundleType)
        {
            switch (assetBundleType)
            {
                case AssetBundleType.UI:
                    return AssetBundleProvider.UI();
                case AssetBundleType.Sounds:
                    return AssetBundleProvider.Sounds();
                default:
                    return AssetBundleProvider.Tutorial();
            }
        }

        /// <summary>
        /// Looks the keys up in order; a null key gives null and a missing one gives the key.
        /// </summary>
        private IPromise<string[]> Texts(params string[] keys)
        {
            var texts = keys.Select(key => key == null
                ? Promise<string>.Resolved(null)
                : _textProvider.GetText(key).Catch(ex => key));
            return Promise<string>.All(texts).Then(results => results.ToArray());
        }
    }
}
