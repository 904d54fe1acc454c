/*
 * Registers the startup scene's app-wide services in the Zenject container: providers, bridges to
 * the API, timers, sound, tutorial, notification and dialog services, the shared signals, and two
 * factories. Most services are AsSingle bindings resolved on first use; those also bound as
 * ITickable are ticked every frame by Zenject, and those bound as IInitializable get Initialize
 * once the container is built. The dialog view model comes from an inspector-assigned instance
 * when one is set, otherwise from a new game object.
 */
using RSG;
using System.Collections.Generic;
using Ixnovio.Api;
using Ixnovio.Api.BestHTTP;
using Ixnovio.Api.Poco;
using Ixnovio.Battle;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.AssetBundles;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Notifications;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.InternetConnectivity;
using Ixnovio.Mobile.UI.LoadingScreen;
using Ixnovio.Mobile.UnityWrapper;
using Ixnovio.Mobile.ZenjectExtensions;
using Ixnovio.Tutorial;
using Ixnovio.Tutorial.UI;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Installer
{
	/// <summary>
	/// Zenject calls InstallBindings when the context holding this installer installs.
	/// </summary>
	public class StartupInstaller : MonoInstaller
	{
		/// <summary>
		/// Shown under a DialogService heading in the Unity inspector; a null value selects the
		/// fallback binding below.
		/// </summary>
		[Header("DialogService")]
		[SerializeField]
		private Ixnovio.Mobile.UI.DialogService.ViewModels.DialogServiceUIViewModel _dialogServicePrefab;

		public override void InstallBindings()
		{
			// Added as a component on the installer's own game object, built at install time, with
			// its binding copied into every subcontainer so nested contexts resolve it too.
			Container.Bind<ApplicationFocusHandlerManager>().FromNewComponentOn(gameObject).AsSingle().CopyIntoAllSubContainers().NonLazy();
			Container.Bind<IProfilePicSpriteProvider>().To<ProfilePicSpriteProvider>().AsSingle();
			Container.Bind<ISoundProvider>().To<AssetBundleSoundProvider>().AsSingle();
			Container.Bind<IVfxProvider>().To<AssetBundleVFXProvider>().AsSingle();
			Container.Bind<ICultureProvider>().To<CultureProviderBridge>().AsSingle();
			Container.Bind<ITextProvider>().To<AssetBundleTextProvider>().AsSingle();
			// The app-wide signals: fired and heard by these services and by every module.
			Container.DeclareSignal<LoginSignal>();
			Container.DeclareSignal<LogoutSignal>();
			Container.DeclareSignal<BaseInfoSignal>();
			Container.DeclareSignal<NoInternetConnectionSignal>();
			Container.DeclareSignal<GoldValueSignal>();
			Container.DeclareSignal<StoneValueSignal>();
			Container.DeclareSignal<WoodValueSignal>();
			Container.DeclareSignal<RuneValueSignal>();
			Container.DeclareSignal<DisplayNextAlertSignal>();
			// The token kept in PlayerPrefs, so a signed-in player stays signed in across restarts.
			Container.Bind<IJwtProvider>().To<JwtProviderMain>().AsSingle();
			// Runs every PromiseTimer started with Run(); it injects itself, so it is bound as
			// itself and shares that instance with the ITickable binding.
			Container.Bind<PromiseTimerRunner>().AsSingle();
			Container.Bind<ITickable>().To<PromiseTimerRunner>().AsSingle();
			Container.Bind<ILoadingScreenService>().To<LoadingScreenService>().AsSingle();
			Container.Bind<IInternetConnectivityService>().To<InternetConnectivityService>().AsSingle();
			Container.Bind<ITime>().To<UnityTime>().AsSingle();
			// UnityTime serves both as the clock and as the application focus handler.
			Container.Bind<IApplicationFocusHandler>().To<UnityTime>().AsSingle();
			Container.Bind<IDestroyer>().To<UnityDestroyer>().AsSingle();
			Container.Bind<ITutorialProvider>().To<AssetBundleTutorialProvider>().AsSingle();
			Container.Bind<ITutorialService>().To<TutorialService>().AsSingle();
			// TutorialService is also bound as ITickable, so it is ticked each frame as well as
			// resolved by its interface.
			Container.Bind<ITickable>().To<TutorialService>().AsSingle();
			Container.Bind<TutorialViewModel>().AsSingle();
			Container.Bind<IRequestInfoService>().To<RequestInfoServiceBridge>().AsSingle();
			Container.Bind<INotificationService>().To<NotificationServiceBridge>().AsSingle();
			// Bound as IInitializable, so Zenject calls its Initialize once after the container is
			// built.
			Container.Bind<IInitializable>().To<NotificationServiceBridge>().AsSingle();
			Container.Bind<ILoggingSystemHandler>().To<LogHandlerBridge>().AsSingle();
			// NonLazy forces Log and IxnovioTime to be built during install, before any binding that
			// may rely on their side effects is resolved lazily.
			Container.Bind<Ixnovio.Common.Log>().AsSingle().NonLazy();
			Container.Bind<Ixnovio.Mobile.Time.IxnovioTime>().AsSingle().NonLazy();
			Container.Bind<IPlayerProfile>().To<PlayerProfileBridge>().AsSingle();
			Container.Bind<IPlayerInventory>().To<PlayerInventory>().AsSingle();
			Container.Bind<ITickable>().To<PlayerInventory>().AsSingle();
			Container.Bind<IPlayerBuildingsProvider>().To<PlayerBuildingsProviderBridge>().AsSingle();
			Container.Bind<IArmyProvider>().To<ArmyProviderBridge>().AsSingle();
			Container.Bind<IGreatHallProvider>().To<GreatHallProviderBridge>().AsSingle();
			Container.Bind<IUniversityProvider>().To<UniversityProviderBridge>().AsSingle();
			Container.Bind<IDailyLootCrateProvider>().To<DailyLootCrateProvider>().AsSingle();
			// The achievements bridge needs IApiClient and LogoutSignal, both registered in this
			// installer.
			Container.Bind<IAchievementsProvider>().To<AchievementsProviderBridge>().AsSingle();
			Container.Bind<ITutorialInfoService>().To<TutorialInfoServiceBridge>().AsSingle();
			Container.Bind<IAlertIconService>().To<AlertIconService>().AsSingle();
			Container.Bind<ICreditsProvider>().To<CreditsProvider>().AsSingle();
			Container.Bind<IAssetBundleManifestProvider>().To<AssetBundleManifestProviderBridge>().AsSingle();
			// The API client that the bridges listed here receive; the achievements bridge uses it
			// for player reads and achievement posts.
			Container.Bind<IApiClient>().To<BestHTTPApiClient>().AsSingle();
			Container.Bind<IInitializable>().To<LogoutProvider>().AsSingle();
			Container.Bind<IInitializable>().To<AssetBundleProvider>().AsSingle();
			Container.Bind<IInitializable>().To<AssetBundleSoundProvider>().AsSingle();
			// SoundService appears under IInitializable, ITickable and ISoundService, so it is
			// initialized once, ticked each frame and resolved by interface.
			Container.Bind<IInitializable>().To<SoundService>().AsSingle();
			Container.Bind<IResponseHandler>().To<ResponseHandler>().AsSingle();
			Container.Bind<IInitializable>().To<PlayerRetrieveBridge>().AsSingle();
			Container.Bind<IInitializable>().To<AssetBundleTextProvider>().AsSingle();
			Container.Bind<IInitializable>().To<AchievementUnlockedController>().AsSingle();
			Container.Bind<IInitializable>().To<ProfilePicSpriteProvider>().AsSingle();
			Container.Bind<ICountLerpController>().To<TickableCountLerpController>().AsSingle();
			Container.Bind<ITickable>().To<TickableCountLerpController>().AsSingle();
			Container.Bind<ITickable>().To<AlertIconService>().AsSingle();
			Container.Bind<ITickable>().To<SoundService>().AsSingle();
			Container.Bind<ISoundService>().To<SoundService>().AsSingle();
			Container.Bind<ITickable>().To<UniversityProviderBridge>().AsSingle();
			Container.Bind<ITickable>().To<Ixnovio.Mobile.UI.DialogService.WeldDialogService>().AsSingle();
			Container.Bind<Ixnovio.Mobile.UI.DialogService.IDialogService>().To<Ixnovio.Mobile.UI.DialogService.WeldDialogService>().AsSingle();
			// FromInstance binds the assigned object itself; without one,
			// FromNewComponentOnNewGameObject makes a single new game object carrying the
			// component, because of AsSingle.
			if (_dialogServicePrefab != null)
			{
				Container.Bind<Ixnovio.Mobile.UI.DialogService.ViewModels.DialogServiceUIViewModel>().FromInstance(_dialogServicePrefab);
			}
			else
			{
				Container.Bind<Ixnovio.Mobile.UI.DialogService.ViewModels.DialogServiceUIViewModel>().FromNewComponentOnNewGameObject().AsSingle();
			}
			// Lets code create authentication bridges on demand through the bridge's nested
			// Factory, with their dependencies injected by the container.
			Container.BindFactory<FacebookAuthenticationBridge, FacebookAuthenticationBridge.Factory>();
			// The factory's Create takes a List<AlertTypeEnum>, which is passed to each new
			// AlertIconViewModel along with its injected dependencies.
			Container.BindFactory<List<AlertTypeEnum>, AlertIconViewModel, AlertIconViewModel.Factory>();
		}
	}
}
