/*
 * Creates the controller component for a parcel building, choosing it by building type. The empty
 * Factory subclass is the Zenject factory type that callers use. The handler's Create does the
 * work: it asks the DI container to put the chosen controller on a new GameObject and passes the
 * building as an extra argument, so the controller's injected members are filled in. Building
 * types without their own case get DefaultBaseBuildingController.
 */
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
   /// <summary>
   ///    FACTORY
   /// </summary>
   public class BaseBuildingControllerFactory : Factory<ParcelBuilding, IBaseBuildingController>
   {
   }
   
   /// <summary>
   ///    FACTORY HANDLER
   /// </summary>
   public class BaseBuildingControllerFactoryHandler : IFactory<ParcelBuilding, IBaseBuildingController>
   {
      #region DI

      /// <summary>
      /// The container creates every controller, so each one gets its dependencies injected.
      /// </summary>
      private DiContainer     _container;
      
      [Inject]
      public BaseBuildingControllerFactoryHandler(DiContainer container)
      {
         _container = container;
      }
      
      #endregion
      
      #region Public Methods
      
      public IBaseBuildingController Create(ParcelBuilding parcelBuilding)
      {
         switch (parcelBuilding.ParcelBuildingType)
         {
            case ParcelBuildingTypeEnum.CenterTower:
               // The parcel building goes in the extra-arguments array, and the container supplies
               // it to the new component during injection.
               return _container.InstantiateComponentOnNewGameObject<GreatHallController>(new object[] {parcelBuilding});
            case ParcelBuildingTypeEnum.Wall:
               return _container.InstantiateComponentOnNewGameObject<WallController>(new object[] {parcelBuilding});
            case ParcelBuildingTypeEnum.Turret:
            // Turrets, mortars and barrel rockets all use the range-circle controller.
            case ParcelBuildingTypeEnum.Mortar:
            case ParcelBuildingTypeEnum.BarrelRocket:
               return _container.InstantiateComponentOnNewGameObject<BuildingWithRadiusController>(new object[] {parcelBuilding});
            // Stone storage, lumber yard and treasury share one resource controller.
            case ParcelBuildingTypeEnum.StoneStorage:
            case ParcelBuildingTypeEnum.LumberYard:
            case ParcelBuildingTypeEnum.Treasury:
               return _container.InstantiateComponentOnNewGameObject<ResourceBuildingController>(new object[] {parcelBuilding});
            case ParcelBuildingTypeEnum.SentryPost:
               return _container.InstantiateComponentOnNewGameObject<SentryPostBuildingController>(new object[] {parcelBuilding});
            case ParcelBuildingTypeEnum.University:
               return _container.InstantiateComponentOnNewGameObject<UniversityBuildingController>(new object[] {parcelBuilding});
            case ParcelBuildingTypeEnum.Barrack:
               return _container.InstantiateComponentOnNewGameObject<BarracksBuildingController>(new object[] {parcelBuilding});
            // Any enum value not listed above gets the default controller, including values added
            // later.
            default:
               return _container.InstantiateComponentOnNewGameObject<DefaultBaseBuildingController>(new object[] {parcelBuilding});
         }
      }
      
      #endregion
   }
}
