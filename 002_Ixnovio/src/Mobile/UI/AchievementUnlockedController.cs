using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI.DialogService;
using Zenject;

namespace Ixnovio.Mobile.UI
{
    /// <summary>
    /// Shows the achievement banner through the dialog service each time an achievement unlocks.
    /// The banner text is the achievement's name from the text provider, keyed by its type.
    /// </summary>
    public class AchievementUnlockedController : IInitializable
    {
        private const float BannerTimeOnScreen = 3f;

        private readonly IAchievementsProvider _achievementsProvider;
        private readonly IDialogService _dialogService;
        private readonly ITextProvider _textProvider;

        [Inject]
        public AchievementUnlockedController(IAchievementsProvider achievementsProvider, IDialogService dialogService, ITextProvider textProvider)
        {
            _achievementsProvider = achievementsProvider;
            _dialogService = dialogService;
            _textProvider = textProvider;
        }

        public void Initialize()
        {
            _achievementsProvider.OnAchievementUnlocked += OnAchievementUnlocked;
        }

        /// <summary>
        /// A missing text shows the type name, so the banner still appears.
        /// </summary>
        private void OnAchievementUnlocked(AchievementTypeEnum achievementType, Achievement achievement)
        {
            _textProvider.GetText(achievementType.ToString())
                .Done(achievementName => ShowBanner(achievementName, achievement.CurrentTier), ex =>
                {
                    Log.Exception(ex.Message, "AchievementUnlockedController.OnAchievementUnlocked - GetText failed");
                    ShowBanner(achievementType.ToString(), achievement.CurrentTier);
                });
        }

        private void ShowBanner(string achievementName, uint tier)
        {
            _dialogService.ShowAchievement(achievementName, tier, BannerTimeOnScreen);
        }
    }
}
