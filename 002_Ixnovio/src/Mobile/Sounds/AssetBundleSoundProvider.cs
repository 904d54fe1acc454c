/*
 * Loads the game's sound data (music, effects, eight unit sets and two building sets) from the
 * sounds asset bundle and hands it out through properties that return promises. Initialize starts
 * one load per asset and joins them with Promise.All. Each load writes its unwrapped result into a
 * private field, and IsDone becomes true only after all twelve loads succeed. Each property
 * resolves at once from its field when that field is loaded. Otherwise it polls with a
 * PromiseTimer until the field is set, so callers may ask before loading has finished. The private
 * fields are the only state shared between the loading side and the property side.
 */
using System;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.AssetBundles.Sounds;
using Ixnovio.Mobile.UI.DialogService;
using Zenject;

namespace Ixnovio.Mobile.Sounds
{
  public class AssetBundleSoundProvider : ISoundProvider, IInitializable
  {
    private IDialogService _dialogService;

    /// <summary>
    /// False from construction until every load joined in SetupSounds has resolved; it stays false
    /// if any load rejects.
    /// </summary>
    public bool IsDone { get; private set; }

    /// <summary>
    /// Null until SetupSoundsMusic assigns it; the SoundsMusic getter tests it to choose between
    /// immediate and deferred resolution.
    /// </summary>
    private SoundsMusic _soundsMusic;

    /// <summary>
    /// Each read returns a new promise. When the music is loaded, that promise resolves
    /// synchronously. Otherwise the timer re-checks the predicate as it runs; once the field is
    /// set, the timer is stopped and the property is read again. That second read takes the
    /// synchronous branch and passes the value, or any error, on to the returned promise. The wait
    /// ends only when the field is assigned.
    /// </summary>
    public IPromise<SoundsMusic> SoundsMusic
    {
      get
      {
        var soundsMusicPromise = new Promise<SoundsMusic>();
        if (_soundsMusic != null)
        {
          soundsMusicPromise.Resolve(_soundsMusic);
        }
        else
        {
          var promiseTimer = new PromiseTimer().Run();
          // Stopping the timer before re-reading SoundsMusic ends this poll, and the recursive
          // read cannot start another timer because the field is already non-null by then.
          promiseTimer.WaitUntil(timeData => _soundsMusic != null)
            .Then(() => promiseTimer.Stop())
            .Then(() => SoundsMusic).Done(soundsMusic => soundsMusicPromise.Resolve(soundsMusic),
            ex => soundsMusicPromise.Reject(ex));
        }
        return soundsMusicPromise;
      }
    }

    private SoundsUnit _axemanUnit;

    /// <summary>
    /// Same deferred pattern as SoundsMusic, keyed on _axemanUnit; the other unit properties below
    /// repeat it for their own fields.
    /// </summary>
    public IPromise<SoundsUnit> AxemanUnit
    {
      get
      {
        var axemanUnitPromise = new Promise<SoundsUnit>();
        if (_axemanUnit != null)
        {
          axemanUnitPromise.Resolve(_axemanUnit);
        }
        else
        {
          var promiseTimer = new PromiseTimer().Run();
          promiseTimer.WaitUntil(timeData => _axemanUnit != null)
            .Then(() => promiseTimer.Stop())
            .Then(() => AxemanUnit).Done(axemanUnit => axemanUnitPromise.Resolve(axemanUnit),
            ex => axemanUnitPromise.Reject(ex));
        }
        return axemanUnitPromise;
      }
    }

    private SoundsUnit _archerUnit;

    public IPromise<SoundsUnit> ArcherUnit
    {
      get
      {
        var archerUnitPromise = new Promise<SoundsUnit>();
        if (_archerUnit != null)
        {
          archerUnitPromise.Resolve(_archerUnit);
        }
        else
        {
          var promiseTimer = new PromiseTimer().Run();
          promiseTimer.WaitUntil(timeData => _archerUnit != null)
            .Then(() => promiseTimer.Stop())
            .Then(() => ArcherUnit).Done(soundsUnit => archerUnitPromise.Resolve(soundsUnit),
            ex => archerUnitPromise.Reject(ex));
        }
        return archerUnitPromise;
      }
    }

    private SoundsUnit _batteringRamUnit;

    public IPromise<SoundsUnit> BatteringRamUnit
    {
      get
      {
        var batteringRamUnitPromise = new Promise<SoundsUnit>();
        if (_batteringRamUnit != null)
        {
          batteringRamUnitPromise.Resolve(_batteringRamUnit);
        }
        else
        {
          var promiseTimer = new PromiseTimer().Run();
          promiseTimer.WaitUntil(timeData => _batteringRamUnit != null)
            .Then(() => promiseTimer.Stop())
            .Then(() => BatteringRamUnit).Done(soundsUnit => batteringRamUnitPromise.Resolve(soundsUnit),
            ex => batteringRamUnitPromise.Reject(ex));
        }
        return batteringRamUnitPromise;
      }
    }

    private SoundsUnit _catapultUnit;

    public IPromise<SoundsUnit> CatapultUnit
    {
      get
      {
        var catapultUnitPromise = new Promise<SoundsUnit>();
        if (_catapultUnit != null)
        {
          catapultUnitPromise.Resolve(_catapultUnit);
        }
        else
        {
          var promiseTimer = new PromiseTimer().Run();
          promiseTimer.WaitUntil(timeData => _catapultUnit != null)
            .Then(() => promiseTimer.Stop())
            .Then(() => CatapultUnit).Done(soundsUnit => catapultUnitPromise.Resolve(soundsUnit),
            ex => catapultUnitPromise.Reject(ex));
        }
        return catapultUnitPromise;
      }
    }

    private SoundsUnit _dragonUnit;

    public IPromise<SoundsUnit> DragonUnit
    {
      get
      {
        var dragonUnitPromise = new Promise<SoundsUnit>();
        if (_dragonUnit != null)
        {
          dragonUnitPromise.Resolve(_dragonUnit);
        }
        else
        {
          var promiseTimer = new PromiseTimer().Run();
          promiseTimer.WaitUntil(timeData => _dragonUnit != null)
            .Then(() => promiseTimer.Stop())
            .Then(() => DragonUnit).Done(soundsUnit => dragonUnitPromise.Resolve(soundsUnit),
            ex => dragonUnitPromise.Reject(ex));
        }
        return dragonUnitPromise;
      }
    }

    private SoundsUnit _raiderUnit;

    public IPromise<SoundsUnit> RaiderUnit
    {
      get
      {
        var raiderUnitPromise = new Promise<SoundsUnit>();
        if (_raiderUnit != null)
        {
          raiderUnitPromise.Resolve(_raiderUnit);
        }
        else
        {
          var promiseTimer = new PromiseTimer().Run();
          promiseTimer.WaitUntil(timedata => _raiderUnit != null)
            .Then(() => promiseTimer.Stop())
            .Then(() => RaiderUnit).Done(raiderUnit => raiderUnitPromise.Resolve(raiderUnit),
            ex => raiderUnitPromise.Reject(ex));
        }
        return raiderUnitPromise;
      }
    }

    private SoundsUnit _sorceressUnit;

    public IPromise<SoundsUnit> SorceressUnit
    {
      get
      {
        var sorceressUnitPromise = new Promise<SoundsUnit>();
        if (_sorceressUnit != null)
        {
          sorceressUnitPromise.Resolve(_sorceressUnit);
        }
        else
        {
          var promiseTimer = new PromiseTimer().Run();
          promiseTimer.WaitUntil(timedata => _sorceressUnit != null)
            .Then(() => promiseTimer.Stop())
            .Then(() => SorceressUnit).Done(sorceressUnit => sorceressUnitPromise.Resolve(sorceressUnit),
            ex => sorceressUnitPromise.Reject(ex));
        }
        return sorceressUnitPromise;
      }
    }

    private SoundsUnit _warElephantUnit;

    public IPromise<SoundsUnit> WarElephantUnit
    {
      get
      {
        var warElephantUnitPromise = new Promise<SoundsUnit>();
        if (_warElephantUnit != null)
        {
          warElephantUnitPromise.Resolve(_warElephantUnit);
        }
        else
        {
          var promiseTimer = new PromiseTimer().Run();
          promiseTimer.WaitUntil(timedata => _warElephantUnit != null)
            .Then(() => promiseTimer.Stop())
            .Then(() => WarElephantUnit).Done(warElephantUnit => warElephantUnitPromise.Resolve(warElephantUnit),
            ex => warElephantUnitPromise.Reject(ex));
        }
        return warElephantUnitPromise;
      }
    }

    private SoundsBuilding _barrelRocketBuilding;

    /// <summary>
    /// Building properties follow the same pattern with SoundsBuilding values, which
    /// SetupSoundBuilding fills instead of SetupSoundUnit.
    /// </summary>
    public IPromise<SoundsBuilding> BarrelRocketBuilding
    {
      get
      {
        var barrelRocketBuildingUnitPromise = new Promise<SoundsBuilding>();
        if (_barrelRocketBuilding != null)
        {
          barrelRocketBuildingUnitPromise.Resolve(_barrelRocketBuilding);
        }
        else
        {
          var promiseTimer = new PromiseTimer().Run();
          promiseTimer.WaitUntil(timedata => _barrelRocketBuilding != null)
            .Then(() => promiseTimer.Stop())
            .Then(() => BarrelRocketBuilding)
            .Done(barrelRocketBuildingUnit => barrelRocketBuildingUnitPromise.Resolve(barrelRocketBuildingUnit),
            ex => barrelRocketBuildingUnitPromise.Reject(ex));
        }
        return barrelRocketBuildingUnitPromise;
      }
    }

    private SoundsBuilding _mortarBuilding;

    public IPromise<SoundsBuilding> MortarBuilding
    {
      get
      {
        var mortarBuildingUnitPromise = new Promise<SoundsBuilding>();
        if (_mortarBuilding != null)
        {
          mortarBuildingUnitPromise.Resolve(_mortarBuilding);
        }
        else
        {
          var promiseTimer = new PromiseTimer().Run();
          promiseTimer.WaitUntil(timedata => _mortarBuilding != null)
            .Then(() => promiseTimer.Stop())
            .Then(() => MortarBuilding)
            .Done(mortarBuildingUnit => mortarBuildingUnitPromise.Resolve(mortarBuildingUnit),
            ex => mortarBuildingUnitPromise.Reject(ex));
        }
        return mortarBuildingUnitPromise;
      }
    }

    private SoundsEffects _soundsEffects;

    /// <summary>
    /// Same pattern again, filled by SetupSoundsEffects.
    /// </summary>
    public IPromise<SoundsEffects> SoundsEffects
    {
      get
      {
        var soundsEffectsPromise = new Promise<SoundsEffects>();
        if (_soundsEffects != null)
        {
          soundsEffectsPromise.Resolve(_soundsEffects);
        }
        else
        {
          var promiseTimer = new PromiseTimer().Run();

          promiseTimer.WaitUntil(timeData => _soundsEffects != null)
            .Then(() => promiseTimer.Stop())
            .Then(() => SoundsEffects).Done(soundsEffects => soundsEffectsPromise.Resolve(soundsEffects), ex => soundsEffectsPromise.Reject(ex));
        }
        return soundsEffectsPromise;
      }
    }

    /// <summary>
    /// Zenject constructor injection; no loading starts here, only in Initialize.
    /// </summary>
    [Inject]
    public AssetBundleSoundProvider(IDialogService dialogService)
    {
      _dialogService = dialogService;
      IsDone = false;
    }

    /// <summary>
    /// Zenject calls this through IInitializable after construction. IsDone is reset before the
    /// loads start, so it reads false while they run.
    /// </summary>
    public void Initialize()
    {
      IsDone = false;
      SetupSounds();
    }

    private void SetupSounds()
    {
      // All twelve loads start together. Promise.All resolves when every one has resolved and
      // rejects on the first failure, which is only logged. Loads that do succeed still store
      // their fields, so some properties can resolve even while IsDone stays false.
      Promise.All(SetupSoundsMusic(), SetupAxemanUnit(), SetupArcherUnit(), SetupBatteringRamUnit(),
          SetupCatapultUnit(), SetupDragonUnit(), SetupRaiderUnit(), SetupSorceressUnit(), SetupWarElephantUnit(),
          SetupBarrelRocketBuilding(), SetupMortarBuilding(), SetupSoundsEffects())
        .Done(() => IsDone = true, ex => Log.Exception(ex.Message));
    }

    private IPromise SetupAxemanUnit()
    {
      // Fetches the asset named "SoundsAxeman" and stores the unwrapped unit. The other unit and
      // building setup methods differ only in the name and the field they set.
      return SetupSoundUnit("Axeman").Then(soundsUnit =>
      {
        _axemanUnit = soundsUnit;
        // Returning a resolved promise turns the typed load into the untyped IPromise that
        // Promise.All takes.
        return Promise.Resolved();
      });
    }

    private IPromise SetupArcherUnit()
    {
      return SetupSoundUnit("Archer").Then(soundsUnit =>
      {
        _archerUnit = soundsUnit;
        return Promise.Resolved();
      });
    }

    private IPromise SetupBatteringRamUnit()
    {
      return SetupSoundUnit("BatteringRam").Then(soundsUnit =>
      {
        _batteringRamUnit = soundsUnit;
        return Promise.Resolved();
      });
    }

    private IPromise SetupCatapultUnit()
    {
      return SetupSoundUnit("Catapult").Then(soundsUnit =>
      {
        _catapultUnit = soundsUnit;
        return Promise.Resolved();
      });
    }

    private IPromise SetupDragonUnit()
    {
      return SetupSoundUnit("Dragon").Then(soundsUnit =>
      {
        _dragonUnit = soundsUnit;
        return Promise.Resolved();
      });
    }

    private IPromise SetupRaiderUnit()
    {
      return SetupSoundUnit("Raider").Then(soundsUnit =>
      {
        _raiderUnit = soundsUnit;
        return Promise.Resolved();
      });
    }

    private IPromise SetupSorceressUnit()
    {
      return SetupSoundUnit("Sorceress").Then(soundsUnit =>
      {
        _sorceressUnit = soundsUnit;
        return Promise.Resolved();
      });
    }

    private IPromise SetupWarElephantUnit()
    {
      return SetupSoundUnit("WarElephant").Then(soundsUnit =>
      {
        _warElephantUnit = soundsUnit;
        return Promise.Resolved();
      });
    }

    private IPromise SetupBarrelRocketBuilding()
    {
      return SetupSoundBuilding("BarrelRocket").Then(soundsBuilding =>
      {
        _barrelRocketBuilding = soundsBuilding;
        return Promise.Resolved();
      });
    }

    private IPromise SetupMortarBuilding()
    {
      return SetupSoundBuilding("Mortar").Then(soundsBuilding =>
      {
        _mortarBuilding = soundsBuilding;
        return Promise.Resolved();
      });
    }

    /// <summary>
    /// Builds the asset name by prefixing "Sounds", so "Dragon" becomes "SoundsDragon". It fetches
    /// that asset from the sounds bundle as a SoundsUnitSO and resolves with the SoundsUnit it
    /// holds. A failure in getting the bundle or fetching the asset is relayed as a rejection of
    /// the returned promise.
    /// </summary>
    private IPromise<SoundsUnit> SetupSoundUnit(string unitName)
    {
      var setupSoundUnitPromise = new Promise<SoundsUnit>();
      AssetBundleProvider.Sounds().Then(assetBundle => assetBundle.FetchAsset<SoundsUnitSO>(string.Format("Sounds{0}", unitName))).Done(
        soundsUnit => setupSoundUnitPromise.Resolve(soundsUnit.SoundsUnit), ex => setupSoundUnitPromise.Reject(ex));
      return setupSoundUnitPromise;
    }

    /// <summary>
    /// Building counterpart of SetupSoundUnit: "Mortar" becomes "SoundsMortar", which is loaded as
    /// a SoundsBuildingSO and unwrapped to its SoundsBuilding.
    /// </summary>
    private IPromise<SoundsBuilding> SetupSoundBuilding(string buildingName)
    {
      var setupSoundsBuildingPromise = new Promise<SoundsBuilding>();
      AssetBundleProvider.Sounds().Then(assetBundle => assetBundle.FetchAsset<SoundsBuildingSO>(string.Format("Sounds{0}", buildingName))).Done(
        soundsBuilding => setupSoundsBuildingPromise.Resolve(soundsBuilding.SoundsBuilding),
        ex => setupSoundsBuildingPromise.Reject(ex));
      return setupSoundsBuildingPromise;
    }

    /// <summary>
    /// Unlike the unit and building setups, this method assigns its field itself and resolves an
    /// untyped promise; the asset name is fixed as "SoundsMusic".
    /// </summary>
    private IPromise SetupSoundsMusic()
    {
      var setupSoundsMusicPromise = new Promise();
      AssetBundleProvider.Sounds().Then(assetBundle => assetBundle.FetchAsset<SoundsMusicSO>("SoundsMusic")).Done(
        soundsMusic =>
        {
          // The field is assigned before Resolve, so it is already set when Promise.All sees this
          // load finish.
          _soundsMusic = soundsMusic.SoundsMusic;
          setupSoundsMusicPromise.Resolve();
        }, ex => setupSoundsMusicPromise.Reject(ex));
      return setupSoundsMusicPromise;
    }

    /// <summary>
    /// Same shape as SetupSoundsMusic, for the fixed asset name "SoundsEffects".
    /// </summary>
    private IPromise SetupSoundsEffects()
    {
      var setupSoundsEffectsPromise = new Promise();
      AssetBundleProvider.Sounds().Then(assetBundle => assetBundle.FetchAsset<SoundsEffectsSO>("SoundsEffects")).Done(
        soundsEffects =>
        {
          _soundsEffects = soundsEffects.SoundsEffects;
          setupSoundsEffectsPromise.Resolve();
        }, ex => setupSoundsEffectsPromise.Reject(ex));
      return setupSoundsEffectsPromise;
    }
  }
}
