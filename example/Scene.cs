// The host's part: the game's one scene, built in code as Unity would load it from the scene file
// (none exists). The scene context with its installers and the main state machine, one object per
// module with its context, installer and behaviours, the overlay views, and the fields an inspector
// would set: scene objects where the code binds or uses an instance, blank prefab assets carrying
// the components the factories instantiate, ScriptableObjects made with CreateInstance. Art and
// sounds are blank.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Installer;
using Ixnovio.Mobile.Modules.Authentication;
using Ixnovio.Mobile.Modules.Baseview;
using Ixnovio.Mobile.Modules.CardDealer;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Modules.Mapping;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Mobile.UI.DialogService.ViewModels;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Example
{
    public static class Scene
    {
        public const string Name = "Main";

        /// <summary>
        /// Builds the scene with every root inactive, runs the SceneContext (so every Awake comes
        /// after injection), then activates the roots but the module objects, which the main state
        /// machine switches on. Also what EngineHost.SceneLoader does on a reload.
        /// </summary>
        public static SceneContext Build()
        {
            EngineHost.SetLayerName(8, "AboveGround");
            EngineHost.AssetProvider = Assets;
            EngineHost.SubAssetProvider = SubAssets;

            // Overlay views over every module.
            var mainUI = Root("MainUI");
            var mainUIViewModel = Add<MainUIViewModel>(mainUI);
            mainUIViewModel.TemplateTransform = Child(mainUI, "Templates").transform;
            var loadingScreen = Root("LoadingScreen");
            Add<AudioSource>(loadingScreen);
            Add<StartupSoundHandler>(loadingScreen);
            var loadingScreenViewModel = Add<LoadingScreenViewModel>(loadingScreen);
            var notificationPopup = Add<NotificationPopupMainViewModel>(Root("NotificationPopup"));
            var dialogService = Root("DialogService");
            Add<Canvas>(dialogService);
            var dialogServiceViewModel = Add<DialogServiceUIViewModel>(dialogService);
            var internetConnectivity = Add<InternetConnectivityViewModel>(Root("InternetConnectivity"));
            var raycasterHandler = Add<MainUIViewModelMenuCollectionBindingRaycasterHandler>(Root("MenuRaycaster"));
            var spriteSetup = Add<AssetBundleUISpriteSetup>(Root("AssetBundleUISpriteSetup"));
            var eventSystem = Add<EventSystem>(Root("EventSystem"));

            // One object a module, each its own context.
            var authentication = Module<AuthenticationInstaller>("Authentication", out var authenticationInstaller);
            var authenticator = Add<RealAuthenticator>(authentication);
            Add<AuthenticationStateMachine>(authentication);
            Add<AuthenticationUIViewModel>(authentication);
            Fill(authenticator);
            Set(authenticationInstaller, "_termsOfServiceUrl", "https://ixnovio.example/terms-of-service");
            Set(authenticationInstaller, "_privacyPolicyUrl", "https://ixnovio.example/privacy-policy");
            Fill(authenticationInstaller);

            var mapping = Module<MappingInstaller>("Mapping", out var mappingInstaller);
            Add<Mapper>(mapping);
            Add<MappingStateMachine>(mapping);
            var landClaimer = Add<TiledLandClaimer>(mapping);
            landClaimer.nodeSelectorPrefab = Prefab<ParcelPriceViewModel>("NodeSelector");
            // The parcel's button, with a collider for a touch to hit.
            var parcelButton = EngineHost.NewAsset("Button", landClaimer.nodeSelectorPrefab.transform);
            Add<Button>(parcelButton);
            Add<BoxCollider>(parcelButton);
            Fill(Add<MapPlayer>(Child(mapping, "MapPlayer")));
            Add<MapCamera>(Camera(Child(mapping, "MapCamera")).gameObject);
            Set(mappingInstaller, "_baseBuilding", Building<BaseBuilding>("BaseBuilding"));
            Set(mappingInstaller, "_tutorialBaseBuilding", Building<TutorialBaseBuilding>("TutorialBaseBuilding"));
            Set(mappingInstaller, "_outpost", Building<Outpost>("Outpost"));
            Set(mappingInstaller, "_lootcrate", Building<LootCrate>("LootCrate"));
            Set(mappingInstaller, "_mapCardDealer", Building<MapCardDealer>("MapCardDealer"));
            var dailyLootCrate = Building<DailyLootCrate>("DailyLootCrate");
            // On the UI layer, where the game keeps the daily crate while it is not shown.
            dailyLootCrate.layer = (int)GameLayer.UI;
            EngineHost.NewAsset("Camera", dailyLootCrate.transform).SetActive(false);
            Set(mappingInstaller, "_dailyLootCratePrefab", dailyLootCrate.GetComponent<DailyLootCrate>());
            Set(mappingInstaller, "_outpostLoadingBarPrefab", Prefab<OutpostLoadingBarViewModel>("OutpostLoadingBar"));
            Set(mappingInstaller, "_resourceCollectionBubblePrefab", Prefab<ResourceCollectionBubbleViewModel>("ResourceCollectionBubble"));
            Fill(mappingInstaller);

            var baseView = Module<BaseViewInstaller>("BaseView", out var baseViewInstaller);
            var baseViewer = Add<BaseViewer>(baseView);
            // First, so that they are injected before what builds the base editor that uses them.
            Add<EditCancelConfirmViewModel>(Child(baseView, "EditCancelConfirm"));
            Add<EditArrowsViewModel>(Child(baseView, "EditArrows"));
            Add<BaseViewStateMachine>(baseView);
            var ground = Child(baseView, "Ground");
            // The flat ground the editing ray from the screen centre hits, under the grid and around it.
            Add<BoxCollider>(ground).size = new Vector3(1000f, 0f, 1000f);
            Child(ground, "BuildingParent");
            Set(baseViewer, "_ground", ground.transform);
            baseViewer.NodeOutline = EngineHost.NewAsset("NodeOutline");
            Add<MeshRenderer>(baseViewer.NodeOutline);
            Add<BoxCollider>(baseViewer.NodeOutline);
            Add<EventTrigger>(baseViewer.NodeOutline);
            Fill(baseViewer);
            // The camera rig: turned on its own object, pitched on its child camera, looking down on the base.
            var baseViewCamera = Add<BaseViewCamera>(Child(baseView, "BaseViewCamera"));
            baseViewCamera.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
            baseViewCamera.MainCamera = Camera(Child(baseViewCamera.gameObject, "Main Camera"));
            baseViewCamera.MainCamera.transform.localPosition = new Vector3(0f, 300f, -300f);
            baseViewCamera.MainCamera.transform.localRotation = Quaternion.Euler(45f, 0f, 0f);
            baseViewCamera.MainCamera.orthographic = true;
            baseViewCamera.MainCamera.orthographicSize = 60f;
            baseViewCamera.CanMove = true;
            baseViewCamera.speed = 1f;
            baseViewCamera.minZoom = 20f;
            baseViewCamera.maxZoom = 120f;
            baseViewCamera.zoomThreshold = 5f;
            baseViewCamera.rotateThreshold = 5f;
            baseViewCamera.panningThreshold = 1f;
            baseViewCamera.background = Child(baseView, "Background").transform;
            Add<MeshRenderer>(baseViewCamera.background.gameObject);
            Fill(baseViewCamera);
            Add<BaseViewPlatform>(Child(baseView, "Platform"));
            baseViewInstaller.CitizenCollectionBubble = Child(baseView, "CitizenCollectionBubble");
            baseViewInstaller.BuildingLoadingBarViewPrefab = Prefab<BuildingLoadingBarViewModel>("BuildingLoadingBar");
            baseViewInstaller.HealthBarViewPrefab = Prefab<HealthBarViewModel>("HealthBar");
            baseViewInstaller._battleCrosshairEffectPrefab = Prefab<BattleCrosshairEffect>("BattleCrosshairEffect").GetComponent<BattleCrosshairEffect>();
            baseViewInstaller._battleOutlineEffectPrefab = Prefab<BattleOutlineEffect>("BattleOutlineEffect").GetComponent<BattleOutlineEffect>();
            // The projectiles the data file's battles fire: arrows, from turrets and archers, that
            // play their impact particles.
            var arrow = Prefab<ArrowProjectile>("ArrowProjectile");
            Add<ParticleSystem>(EngineHost.NewAsset("Impact", arrow.transform));
            baseViewInstaller._projectileOptions = ScriptableObject.CreateInstance<ProjectileOptions>();
            baseViewInstaller._projectileOptions.TurretProjectile = arrow;
            baseViewInstaller._projectileOptions.ArcherLevel1Projectile = arrow;
            Fill(baseViewInstaller._projectileOptions);
            Fill(baseViewInstaller);

            var cardDealer = Module<CardDealerInstaller>("CardDealer", out var cardDealerInstaller);
            var cardDealerModule = Add<CardDealerModule>(cardDealer);
            Add<CardDealerStateMachine>(cardDealer);
            Add<CardDealerCamera>(Camera(Child(cardDealer, "CardDealerCamera")).gameObject);
            Set(cardDealerModule, "_cardDealerGameObject", Child(cardDealer, "Dealer"));
            Fill(cardDealerModule);
            Fill(cardDealerInstaller);

            // The scene context: the app-wide installers and the main state machine.
            var root = Root("SceneContext");
            var sceneContext = Add<SceneContext>(root);
            var startupInstaller = Add<StartupInstaller>(root);
            Set(startupInstaller, "_dialogServicePrefab", dialogServiceViewModel);
            var mainModuleInstaller = Add<MainModuleInstaller>(root);
            Set(mainModuleInstaller, "_mainUIViewModel", mainUIViewModel);
            Set(mainModuleInstaller, "_mainUIViewModelMenuCollectionBindingRaycasterHandler", raycasterHandler);
            Set(mainModuleInstaller, "_notificationPopupMainViewModel", notificationPopup);
            Set(mainModuleInstaller, "_loadingScreenViewModel", loadingScreenViewModel);
            sceneContext.Installers.Add(startupInstaller);
            sceneContext.Installers.Add(mainModuleInstaller);
            sceneContext.Installers.Add(Add<MainStateMachineInstaller>(root));
            var mainStateMachine = Add<MainStateMachine>(root);
            mainStateMachine.AuthenticationGameObject = authentication;
            mainStateMachine.MapperGameObject = mapping;
            mainStateMachine.BaseViewerGameObject = baseView;
            mainStateMachine.CardDealerGameObject = cardDealer;

            sceneContext.Run();
            foreach (var go in new[] { mainUI, loadingScreen, notificationPopup.gameObject, dialogService, internetConnectivity.gameObject,
                raycasterHandler.gameObject, spriteSetup.gameObject, eventSystem.gameObject, root })
            {
                go.SetActive(true);
            }
            return sceneContext;
        }

        /// <summary>
        /// The sprites of the sheets the code reads by name: the player portraits (avatar1..6) and
        /// the story's characters (named after CharacterPortraitEnum, in lower case).
        /// </summary>
        private static UnityEngine.Object[] SubAssets(AssetBundle bundle, string name)
        {
            if (name.StartsWith("Illustrations_Portraits"))
            {
                return Enumerable.Range(1, 6).Select(id => "avatar" + id)
                    .Concat(Enum.GetNames(typeof(CharacterPortraitEnum)).Select(character => character.ToLowerInvariant()))
                    .Select(portraitName =>
                    {
                        var portrait = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
                        portrait.name = portraitName;
                        return (UnityEngine.Object)portrait;
                    }).ToArray();
            }
            return null;
        }

        /// <summary>
        /// The assets a blank one cannot stand in for: the visual effects (a particle system), the
        /// card dealer's model, the map's environment (it needs its light) and the building types,
        /// named after their type (a blank model, with its animator and a projectile marker, for
        /// every level and skin).
        /// </summary>
        private static UnityEngine.Object Assets(AssetBundle bundle, string name, Type type)
        {
            if (type == typeof(GameObject) && name.StartsWith("vfx_"))
            {
                // A visual effect: the code plays the particle system it carries.
                var effect = EngineHost.NewAsset(name);
                Add<ParticleSystem>(effect);
                return effect;
            }
            if (name == "DealerSetup")
            {
                // The card dealer's model: the dealer first (animated, framed by the camera through
                // her collider), then the card stack she flips.
                var setup = EngineHost.NewAsset(name);
                var dealer = EngineHost.NewAsset("Dealer", setup.transform);
                Add<Animator>(dealer);
                Add<BoxCollider>(dealer);
                Add<Animator>(EngineHost.NewAsset("CardStack", setup.transform));
                return setup;
            }
            if (type == typeof(MapVisualizerEnvironment))
            {
                return Fill(ScriptableObject.CreateInstance<MapVisualizerEnvironment>());
            }
            if (typeof(AbstractBuildingTypeScriptableObject).IsAssignableFrom(type))
            {
                var buildingType = ScriptableObject.CreateInstance(type);
                // Named as the bundle names models, "Type_Level_Skin" (a wall reads its subtype there).
                var model = new AbstractBuildingTypeGameObject { BuildingSkinType = BuildingSkinEnum.Default, BuildingGameObject = EngineHost.NewAsset(name + "_1_Default") };
                Add<MeshRenderer>(model.BuildingGameObject);
                Add<Animator>(model.BuildingGameObject);
                Add<ProjectileMarker>(EngineHost.NewAsset("ProjectileMarker", model.BuildingGameObject.transform));
                var level = new AbstractBuildingTypeLevelEntry { BuildingTypeGameObjects = new List<AbstractBuildingTypeGameObject> { model } };
                Set(buildingType, "_buildingTypeLevelEntries", new List<AbstractBuildingTypeLevelEntry> { level });
                if (buildingType is ParcelBuildingTypeScriptableObject parcelBuildingType && Enum.TryParse(name, out ParcelBuildingTypeEnum parcelType))
                {
                    parcelBuildingType.BuildingID = parcelType;
                }
                if (buildingType is TileBuildingTypeScriptableObject tileBuildingType && Enum.TryParse(name, out BuildingTypeEnum tileType))
                {
                    tileBuildingType.BuildingTypeId = tileType;
                }
                return buildingType;
            }
            return null;
        }

        private static GameObject Module<TInstaller>(string name, out TInstaller installer) where TInstaller : MonoInstaller
        {
            var go = Root(name);
            var context = Add<GameObjectContext>(go);
            installer = Add<TInstaller>(go);
            context.Installers.Add(installer);
            return go;
        }

        private static GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        private static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        private static Camera Camera(GameObject go)
        {
            go.tag = "MainCamera";
            return Add<Camera>(go);
        }

        /// <summary>A blank prefab carrying T.</summary>
        private static GameObject Prefab<T>(string name) where T : Component
        {
            var go = EngineHost.NewAsset(name);
            Fill(Add<T>(go), true);
            return go;
        }

        /// <summary>A map building prefab: the building, a collider to tap, a node selector with an image.</summary>
        private static GameObject Building<T>(string name) where T : MapBuilding
        {
            var go = EngineHost.NewAsset(name);
            Add<BoxCollider>(go).size = new Vector3(20f, 20f, 20f);
            var selector = EngineHost.NewAsset("NodeSelector");
            Add<Image>(EngineHost.NewAsset("Image", selector.transform));
            Set(Add<T>(go), "_nodeSelectorPrefab", selector);
            return go;
        }

        private static void Set(object target, string field, object value)
        {
            Field(target.GetType(), field).SetValue(target, value);
        }

        private static FieldInfo Field(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (; type != null; type = type.BaseType)
            {
                var field = type.GetField(name, flags);
                if (field != null)
                {
                    return field;
                }
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// Fills the serialized fields still null by their declared type, as a designer would: a
        /// ScriptableObject instance, a blank prefab for a GameObject, a blank material, texture,
        /// sprite or curve, a child object for a Transform, and for a component the one in the
        /// object's scene hierarchy (on an asset, a prefab carrying it). Cameras are placed by hand.
        /// </summary>
        private static T Fill<T>(T target, bool asset = false) where T : UnityEngine.Object
        {
            var owner = (target as Component)?.gameObject;
            asset |= owner == null;
            for (var type = target.GetType(); type.Assembly != typeof(MonoBehaviour).Assembly && type.Assembly != typeof(MonoInstaller).Assembly; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.GetValue(target) != null)
                    {
                        continue;
                    }
                    var value = Blank(field, target, asset);
                    if (value != null)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
            return target;
        }

        private static object Blank(FieldInfo field, UnityEngine.Object target, bool isAsset)
        {
            var type = field.FieldType;
            var owner = (target as Component)?.gameObject;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return Fill(ScriptableObject.CreateInstance(type));
            }
            if (type == typeof(GameObject))
            {
                return EngineHost.NewAsset(field.Name);
            }
            if (type == typeof(AnimationCurve))
            {
                return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            }
            if (type == typeof(Material) || type == typeof(Texture) || type == typeof(Sprite))
            {
                return Activator.CreateInstance(type, true);
            }
            if (type == typeof(Transform) && owner != null)
            {
                return (isAsset ? EngineHost.NewAsset(field.Name, owner.transform) : Child(owner, field.Name)).transform;
            }
            if (typeof(Component).IsAssignableFrom(type) && type != typeof(Camera))
            {
                if (isAsset)
                {
                    return EngineHost.NewAsset(field.Name).AddComponent(type);
                }
                return owner.transform.root.GetComponentsInChildren<Component>(true).FirstOrDefault(cc => cc != target && type.IsInstanceOfType(cc));
            }
            return null;
        }
    }
}
