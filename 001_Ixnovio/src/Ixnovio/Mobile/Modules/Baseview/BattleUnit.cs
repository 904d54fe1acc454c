/*
 * Base view for a single troop on the battle map: a MonoBehaviour that follows an IBattleUnit.
 * Zenject fills the unit and its services through Inject. Start then subscribes to the unit's
 * attack event and creates the destructable component. It asks the subclass for a model, and once
 * that promise resolves it parents the model, adds a health bar and picks up its Animator. Each
 * Update copies position and rotation from the battle positioner and fires animation triggers once
 * per state change. When the state turns Dead, it runs the subclass's OnDestruct and destroys the
 * IDestructable, once. Subclasses supply model, sounds, attack reaction and death effects through
 * the four abstract methods.
 */
using UnityEngine;
using Ixnovio.Battle;
using Zenject;
using Ixnovio.Communication.Protobuf;
using RSG;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Common;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.UnityWrapper;


namespace Ixnovio.Mobile.Modules.Baseview
{
    public abstract class BattleUnit : MonoBehaviour
    {
        protected IBattleHandler _battleHandler;
        protected IBattlePositioner _battlePositioner;
        protected IDestroyer _destroyer;
        protected CharacterDestructableFactory _characterDestructableFactory;
        protected HealthBarViewModel.Factory _healthBarViewModelFactory;
        protected TroopTypeEnum _troopType;
        protected IBattleUnit _battleUnit;
        protected GameObject _unitGameObject;
        protected Animator _animator;
        protected GameObject _shadow;
        protected ISoundProvider _soundProvider;
        protected ISoundService _soundService;
        /// <summary>
        /// Guards Destruct so death effects run once, although the Dead state is seen on every
        /// later frame.
        /// </summary>
        private bool _hasDestroyed;

        
        protected abstract void PlayPlacedSound();
        protected abstract IPromise<GameObject> SetupUnitGameObject();
        protected abstract void OnSuccessfulAttack();
        protected abstract void OnDestruct();

        /// <summary>
        /// Records, per state, whether that state's trigger was already sent since the last state
        /// change. Start replaces this empty instance with one that holds the four handled states,
        /// because ControlAnimation reads entries with the indexer, which throws on a missing key.
        /// </summary>
        private Dictionary<BattleUnitState, bool> _animationTriggerSets = new Dictionary<BattleUnitState, bool>();

        protected BattleUnit()
        {
        }

        /// <summary>
        /// Method injection: the factory passes the battle unit and troop type as extra arguments,
        /// and the remaining parameters are resolved from the container.
        /// </summary>
        [Inject]
        public void Inject(
            IBattleUnit battleUnit,
            TroopTypeEnum troopType,
            IBattleHandler battleHandler,
            IBattlePositioner battlePositioner,
            CharacterDestructableFactory characterDestructableFactory,
            HealthBarViewModel.Factory healthBarViewModelFactory,
            ISoundProvider soundProvider,
            ISoundService soundService,
            IDestroyer destroyer
            
        )
        {
            _battleUnit = battleUnit;
            _troopType = troopType;
            _battleHandler = battleHandler;
            _battlePositioner = battlePositioner;
            _characterDestructableFactory = characterDestructableFactory;
            _healthBarViewModelFactory = healthBarViewModelFactory;
            _soundProvider = soundProvider;
            _soundService = soundService;
            _destroyer = destroyer;
        }

        /// <summary>
        /// Setup runs before the trigger table is built. A failure in the subclass's placed sound
        /// is logged with the troop type rather than propagated out of Start.
        /// </summary>
        protected virtual void Start()
        {
            Setup();

            _animationTriggerSets = new Dictionary<BattleUnitState, bool>
            {
                {
                    BattleUnitState.Idle, false
                },
                {
                    BattleUnitState.Dead, false
                },
                {
                    BattleUnitState.Running, false
                },
                 {
                    BattleUnitState.Attacking, false
                }
            };

            try
            {
                PlayPlacedSound();
            }
            catch (Exception e)
            {
                Log.Exception(e.Message, $"BattleUnit.PlayPlacedSound() Failed: {_troopType.ToString()}");
            }
        }

        /// <summary>
        /// Subscribes the subclass's attack handler, which OnDestroy removes, gives this object its
        /// destructable component and moves it to the unit's current position. The model is
        /// requested only if a subclass has not already set one.
        /// </summary>
        private void Setup()
        {
            _battleUnit.OnSuccessfulAttack += OnSuccessfulAttack;
            _characterDestructableFactory.Create(gameObject);
            transform.localPosition = _battlePositioner.GetBattleUnitPosition(_battleUnit);

            if (_unitGameObject == null)
            {
                try
                {
                    SetupUnitGameObject()
                        .Done(newUnitGo =>
                        {
                            _unitGameObject = newUnitGo;
                            _unitGameObject.transform.SetParent(transform);

                            _unitGameObject.transform.localPosition = Vector3.zero;

                            // Sets the unit object's own position to (0, elevation, 0), replacing
                            // the position set above. The next Update restores the positioner's x
                            // and z.
                            transform.localPosition = new Vector3(0,
                                                                  GetUnitElevation(),
                                                                  0);

                            // Comes after parenting the model, because the health bar's height is
                            // read from mesh bounds found among this object's children.
                            SetupUnitHealthBar();
                            // Until this runs, _animator is null and ControlAnimation skips every
                            // state except Dead.
                            _animator = newUnitGo.GetComponentInChildren<Animator>();
                        });
                }
                catch (Exception e)
                {
                    Log.Exception(e.Message, $"BattleUnit.SetupUnitGameObject() Failed: {_troopType.ToString()}");
                }
            }
        }

        /// <summary>
        /// While alive, x and z come from the positioner each frame and height from
        /// GetUnitElevation. Rotation is applied only once the model exists. A dead unit keeps its
        /// last transform while ControlAnimation handles its death. A null battle unit makes this
        /// game object destroy itself through the destroyer.
        /// </summary>
        protected virtual void Update()
        {
            if (_battleUnit != null)
            {
                if (_battleUnit.State != BattleUnitState.Dead)
                {
                    var unitPosition = _battlePositioner.GetBattleUnitPosition(_battleUnit);
                    transform.localPosition = new Vector3(unitPosition.x,
                                                          GetUnitElevation(),
                                                          unitPosition.z);

                    if (_unitGameObject != null)
                        transform.localRotation = _battlePositioner.GetBattleUnitRotation(_battleUnit);
                }

                ControlAnimation();
            }
            else
            {
                _destroyer.Destroy(gameObject);
            } 
        }

        /// <summary>
        /// Height of the unit above the map: 0 here, and subclasses may override it.
        /// </summary>
        protected virtual float GetUnitElevation()
        {
            return 0;
        }

        /// <summary>
        /// Creates the unit's health bar, parents it to this object at half scale and lifts it
        /// above the model.
        /// </summary>
        protected virtual void SetupUnitHealthBar()
        {
            var hpBarViewModel = _healthBarViewModelFactory.Create(_battleUnit);
            hpBarViewModel.gameObject.transform.SetParent(gameObject.transform);
            hpBarViewModel.gameObject.transform.localScale = new Vector3(.5f, .5f, .5f);

            var meshFilter = gameObject.GetComponentInChildren<MeshFilter>();
            var skinnedMeshRenderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            // Takes the first MeshFilter's mesh bounds top (mesh space), else the first
            // SkinnedMeshRenderer's bounds top (world space), else 3. For example, a mesh whose
            // bounds reach y = 2.4 puts the bar at local (0, 2.4, 0).
            var height = meshFilter != null? meshFilter.mesh.bounds.max.y
                         : skinnedMeshRenderer != null? skinnedMeshRenderer.bounds.max.y
                         : 3;

            hpBarViewModel.gameObject.transform.localPosition = new Vector3(0, height, 0);
        }

        /// <summary>
        /// Reads the state from the positioner, not from the unit's own State, and sends each
        /// state's trigger once per transition. For example, Running sets StartRun and marks
        /// Running, so later Running frames do nothing. Attacking then resets StartRun and
        /// StartIdle and marks only Attacking, without setting a trigger of its own. A return to
        /// Running finds its flag cleared and sets StartRun again.
        /// </summary>
        protected virtual void ControlAnimation()
        {
            var currentBattleUnitState = _battlePositioner.GetBattleUnitState(_battleUnit);

            // Without an Animator, only Dead goes on, since Destruct never uses the animator.
            // Death is therefore handled even while the model is still loading.
            if (_animator == null && currentBattleUnitState != BattleUnitState.Dead)
            {
                return;
            }

            switch (currentBattleUnitState)
            {
                case BattleUnitState.Idle:
                    if (!_animationTriggerSets[currentBattleUnitState])
                    {
                        _animator.ResetTrigger("Attack");
                        _animator.ResetTrigger("StartRun");
                        // Clearing every flag before marking this one is what lets any other state
                        // fire its trigger on the next change.
                        ResetAllAnimationTriggerSets();
                        _animator.SetTrigger("StartIdle");
                        _animationTriggerSets[currentBattleUnitState] = true;
                    }
                    break;
                case BattleUnitState.Running:
                    if (!_animationTriggerSets[currentBattleUnitState])
                    {
                        _animator.ResetTrigger("Attack");
                        _animator.ResetTrigger("StartIdle");
                        ResetAllAnimationTriggerSets();
                        _animator.SetTrigger("StartRun");
                        _animationTriggerSets[currentBattleUnitState] = true;
                    }
                    break;
                case BattleUnitState.Attacking:
                    if (!_animationTriggerSets[currentBattleUnitState])
                    {
                        _animator.ResetTrigger("StartRun");
                        _animator.ResetTrigger("StartIdle");
                        ResetAllAnimationTriggerSets();
                        _animationTriggerSets[currentBattleUnitState] = true;
                    }
                    break;
                // Reached on every frame the unit is dead; Destruct's flag makes it act only the
                // first time.
                case BattleUnitState.Dead:
                    Destruct();
                    break;
            }
        }

        /// <summary>
        /// A throwing OnDestruct is logged and does not stop the IDestructable on this object or a
        /// child from being destroyed and the flag from being set.
        /// </summary>
        private void Destruct()
        {
            if (!_hasDestroyed) {
                try
                {
                    OnDestruct();
                }
                catch (Exception e)
                {
                    Log.Exception(e.Message, $"BattleUnit.OnDestruct() Failed: {_troopType.ToString()}");
                }
                var destructable = gameObject.GetComponentInChildren<IDestructable>();
                destructable.Destroy();
                _hasDestroyed = true;
            }
        }

        private void ResetAllAnimationTriggerSets()
        {
            // The keys are copied to a list first, because writing dictionary values while
            // enumerating its Keys collection can invalidate the enumerator.
            foreach (var key in _animationTriggerSets.Keys.ToList())
            {
                _animationTriggerSets[key] = false;
            }
        }

        private IEnumerator SetAnimatorTriggerOnce(string name)
        {
            if (_animator != null)
            {
                _animator.SetTrigger(name);
            }

            yield return null;

            if (_animator != null)
            {
                _animator.ResetTrigger(name);
            }
        }

        /// <summary>
        /// Removes the handler added in Setup, so the battle unit stops calling into this destroyed
        /// view.
        /// </summary>
        private void OnDestroy()
        {
            _battleUnit.OnSuccessfulAttack -= OnSuccessfulAttack;
        }
    }
}
