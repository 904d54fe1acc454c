/*
 * Registers the main module's services, view models, factories and signal in the scene's Zenject
 * container. Some concrete types are bound twice with AsSingle, once to their service interface
 * and once to IInitializable or IDisposable. Both bindings then share one instance, and the
 * container also calls Initialize or Dispose on it. View models placed in the scene are bound as
 * instances. Two of them fall back to a new component on a new GameObject when the serialized
 * field is empty. NonLazy bindings are created when the container starts, even if nothing injects
 * them.
 */
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Libraries.Advertisements;
using Ixnovio.Mobile.Signals;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    public class MainModuleInstaller : MonoInstaller
    {
        [SerializeField]
        private MainUIViewModel _mainUIViewModel;
        [SerializeField]
        private MainUIViewModelMenuCollectionBindingRaycasterHandler _mainUIViewModelMenuCollectionBindingRaycasterHandler;
        [SerializeField]
        private NotificationPopupMainViewModel _notificationPopupMainViewModel;
        [SerializeField]
        private LoadingScreenViewModel _loadingScreenViewModel;

        public override void InstallBindings()
        {
            // Bound only as IInitializable, which is enough for the container to build it and fill
            // the static instance that EventSound relies on.
            Container.Bind<IInitializable>().To<EventSoundHandler>().AsSingle();

            Container.Bind<IPushNotificationService>().To<OneSignalPushNotificationService>().AsSingle();
            // Shares the singleton from the IPushNotificationService binding above, so the same
            // object also receives Initialize.
            Container.Bind<IInitializable>().To<OneSignalPushNotificationService>().AsSingle();
            // The four push notification setups below are injected nowhere in this installer;
            // NonLazy makes the container create them at startup anyway.
            Container.Bind<DailyLootCratePushNotificationSetup>().AsSingle().NonLazy();
            Container.Bind<ResearchCompletePushNotificationSetup>().AsSingle().NonLazy();
            Container.Bind<BarracksTroopTrainingCompletePushNotificationSetup>().AsSingle().NonLazy();
            Container.Bind<OutpostUpgradeCompletePushNotificationSetup>().AsSingle().NonLazy();
            Container.Bind<IPlayerBaseAttackedPopupNotificationHandler>()
                .To<PlayerBaseAttackedPopupNotificationHandler>()
                .AsSingle().NonLazy();
            Container.Bind<IPlayerOutpostRaidedPopupNotificationHandler>()
                .To<PlayerOutpostRaidedPopupNotificationHandler>()
                .AsSingle()
                .NonLazy();

            Container.Bind<IInAppPurchaseProvider>().To<UnityInAppPurchaseProvider>().AsSingle();
            Container.Bind<IInitializable>().To<UnityInAppPurchaseProvider>().AsSingle();

            Container.Bind<MainUIViewModel>().FromInstance(_mainUIViewModel);
            
            // Either branch leaves exactly one NotificationPopupMainViewModel binding.
            if (_notificationPopupMainViewModel != null)
            {
                Container.Bind<NotificationPopupMainViewModel>().FromInstance(_notificationPopupMainViewModel);
            }
            else
            {
                // The fallback creates a fresh GameObject carrying the component, shared as a
                // singleton.
                Container.Bind<NotificationPopupMainViewModel>().FromNewComponentOnNewGameObject().AsSingle();
            }
        
            if (_loadingScreenViewModel != null)
            {
                Container.Bind<LoadingScreenViewModel>().FromInstance(_loadingScreenViewModel);
            }
            else
            {
                Container.Bind<LoadingScreenViewModel>().FromNewComponentOnNewGameObject().AsSingle();
            }
            Container.Bind<InAppPurchaseShopViewModel>().AsSingle();
            Container.Bind<IInitializable>().To<InAppPurchaseShopViewModel>().AsSingle();
            Container.Bind<ResourceBarsViewModel>().AsSingle();
            Container.Bind<OutpostUpgradeViewModel>().AsSingle();
            Container.Bind<OutpostBuildMenuViewModel>().AsSingle();
            // Lets the container call Dispose on the same OutpostBuildMenuViewModel singleton when
            // it is torn down.
            Container.Bind<System.IDisposable>().To<OutpostBuildMenuViewModel>().AsSingle();
            Container.Bind<AvatarSelectionViewModel>().AsSingle();
            Container.Bind<IOutpostUpgradeProvider>().To<OutpostUpgradeProviderBridge>().AsSingle();

            Container.Bind<MainUIViewModelMenuCollectionBindingRaycasterHandler>().FromInstance(_mainUIViewModelMenuCollectionBindingRaycasterHandler);

            Container.Bind<BattleResultViewModel>().AsSingle();
            Container.Bind<OutpostLootedViewModel>().AsSingle();
            Container.Bind<RateGameViewModel>().AsSingle();

            // Leading type arguments are the factory's Create parameters: here Create takes an
            // InAppPurchaseTypeEnum, and the last argument names the factory class.
            Container.BindFactory<InAppPurchaseTypeEnum, InAppPurchaseEntryViewModel,
                InAppPurchaseEntryViewModel.Factory>();
            Container.BindFactory<OutpostUpgradeIconViewModel, OutpostUpgradeIconViewModel.Factory>();
            Container.BindFactory<OutpostUpgradeRequirementViewModel, OutpostUpgradeRequirementViewModel.Factory>();
            Container.BindFactory<OutpostUpgradeStarViewModel, OutpostUpgradeStarViewModel.Factory>();
            Container.BindFactory<OutpostUpgradeStatsViewModel, OutpostUpgradeStatsViewModel.Factory>();
            Container.BindFactory<BuildingTypeEntry, OutpostBuildListEntryViewModel, OutpostBuildListEntryViewModel.Factory>();
            // PortraitEntryViewModel.Factory.Create takes an int.
            Container.BindFactory<int, PortraitEntryViewModel, PortraitEntryViewModel.Factory>();

            Container.Bind<LoadingScreenArtEnumToBackgroundImage>().AsSingle();
            Container.Bind<Permissions.IPermissionService>().To<AndroidPermissionService>().AsSingle();
            // Declares ResetSignal on this container so it can be fired and subscribed through the
            // signal bus, which the eagerly created ResetManager can then use.
            Container.DeclareSignal<ResetSignal>();
            Container.Bind<ResetManager>().AsSingle().NonLazy();
            // Bound here in the scene container, where the module view models that show ads find it.
            Container.Bind<IAdProvider>().To<AdProvider>().AsSingle();
            Container.Bind<IRateService>().To<AndroidRateService>().AsSingle();
        }
    }
}
