/*
 * A defensive building that takes damage, heals up to its maximum and shoots at attacking units
 * within range of any tile it covers. The battle calls Tick on each step. Tick first advances
 * delayed attacks from the DelayedAttackUnit base. If the building is alive, it then does one of
 * three things: waits out its target-search interval, starts a background target search, or
 * attacks its current target on an attack timer. The search runs FindTarget on a thread-pool task
 * that assigns BattleTarget. _isFindingTarget and _findTargetCalculateCurTime keep Tick from
 * attacking or searching again while a search is still running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;

namespace Ixnovio.Battle
{
  public class SimpleBattleBuilding : DelayedAttackUnit, IBattleBuilding
  {
    public BattleBuildingTargetType BuildingType { get; private set; }

    /// <summary>
    /// Every instance reports Gold as its loot type.
    /// </summary>
    public ItemTypeEnum LootableType => ItemTypeEnum.Gold;

    public int BuildingSize { get; private set; }
    public string BuildingId { get; private set; }
    public BattleBuildingState State { get; private set; }
    public GridPosition GridPosition { get; private set; }
    private ReadOnlyCollection<GridPosition> _occupiedPositions;
    public IEnumerable<GridPosition> OccupiedPositions => _occupiedPositions;

    public float MaxHealth { get; private set; }
    public float CurHealth { get; private set; }

    public bool IsAlive => CurHealth > 0;

    private float _attackPoints;
    public float DamagePerAttack => _attackPoints;
    private float _attackSpeed;
    public float AttackSpeed => _attackSpeed;
    private float _attackRange;
    private float _attackTimer;
    private float _delayedDamageTime;

    public IBattleEntry BattleTarget { get; private set; }

    private bool _canAttack => IsAlive && BattleTarget != null && IsInDistanceOfTarget();

    public event OnSuccessfulAttackEventHandler OnSuccessfulAttack;
    public event OnDamageTakenEventHandler OnDamageTaken;

    private const float _findTargetCalculateMaxTime = 0.3f;
    /// <summary>
    /// Starts at the maximum, so the first Tick goes straight to a target search.
    /// </summary>
    private float _findTargetCalculateCurTime = _findTargetCalculateMaxTime;

    private List<AttackTypeEnum> _canAttackTypes = new List<AttackTypeEnum>();
    private bool _isFindingTarget;
    private IBattle _battle;

    public SimpleBattleBuilding(IBattle battle, GridPosition gridPosition, BattleBuildingTargetType buildingType, int buildingSize, float maxHealth, float attackRange, float attackSpeed, float attackPoints, float delayedDamageTime, IList<AttackTypeEnum> canAttackUnitTypes, string buildingId = "")
    {
      _battle = battle;
      GridPosition = gridPosition;
      BuildingSize = buildingSize;
      MaxHealth = maxHealth;
      CurHealth = MaxHealth;
      BuildingType = buildingType;
      BuildingId = buildingId;

      _attackRange = attackRange;
      _attackSpeed = attackSpeed;
      _attackPoints = attackPoints;
      // The timer starts full, so the first attack can happen as soon as a target is in range.
      _attackTimer = _attackSpeed;
      _delayedDamageTime = delayedDamageTime;
      _canAttackTypes = canAttackUnitTypes.ToList();

      List<GridPosition> occupiedPositions = new List<GridPosition>();
      for (int i = 0; i < BuildingSize; i++)
      {
        for (int j = 0; j < BuildingSize; j++)
        {
          occupiedPositions.Add(new GridPosition(GridPosition.X + i, GridPosition.Y + j));
        }
      }
      _occupiedPositions = new ReadOnlyCollection<GridPosition>(occupiedPositions);
    }

    public void Damage(float damageAmount)
    {
      // Health is not clamped at zero. Exceptions from handlers are swallowed before the death
      // check, and Die runs whenever health is at or below zero after a hit.
      CurHealth -= damageAmount;

      try
      {
        OnDamageTaken?.Invoke();
      }
      catch (Exception)
      {
        // ignored
      }

      if (!IsAlive)
      {
        Die();
      }
    }

    public void Heal(float healAmount)
    {
      // Healing is capped at MaxHealth.
      if (CurHealth + healAmount >= MaxHealth)
      {
        CurHealth = MaxHealth;
      }
      else
      {
        CurHealth += healAmount;
      }
    }

    public void Tick(float deltaTime)
    {
      // Once the battle has finished, nothing runs, not even pending delayed damage.
      if(_battle.BattleState == BattleState.Finished)
      {
        return;
      }

      // Delayed attacks advance before the death check, so damage already in flight still lands
      // after the building dies.
      HandleDelayedAttacks(deltaTime);

      if (State == BattleBuildingState.Dead)
      {
        return;
      }

      // Within 0.3 seconds of the last search starting, the building only waits. If a search is
      // still running when the interval is over, the simulation thread sleeps until it completes
      // and then reruns Tick with the same deltaTime.
      if (_findTargetCalculateCurTime < _findTargetCalculateMaxTime || _isFindingTarget)
      {
        _findTargetCalculateCurTime += deltaTime;

        if (_isFindingTarget && _findTargetCalculateCurTime >= _findTargetCalculateMaxTime)
        {
          while (_isFindingTarget)
          {
            Thread.Sleep(1);
          }

          Tick(deltaTime);
        }
        return;
      }

      // A step that starts a search does not attack.
      if (BattleTarget == null || !BattleTarget.IsAlive || !IsInDistanceOfTarget())
      {
        SetupNewTarget();
      }
      else
      {
        if (BattleTarget != null)
        {
          TryAttack(deltaTime);
        }
      }
    }

    /// <summary>
    /// The timer builds up every step. An attack resets it to 0. While no attack is possible, it is
    /// clamped at _attackSpeed, so the building fires at once when a target returns but cannot bank
    /// extra attacks.
    /// </summary>
    public void TryAttack(float deltaTime)
    {
      _attackTimer += deltaTime;
      if (_canAttack)
      {
        if (_attackTimer >= _attackSpeed)
        {
          Attack();
          _attackTimer = 0f;
        }
        return;
      }

      if (_attackTimer > _attackSpeed)
      {
        _attackTimer = _attackSpeed;
      }
    }

    public bool IsInDistanceOfTarget()
    {
      float temp;
      return IsInDistanceOfTarget(out temp);
    }

    /// <summary>
    /// Distance is measured from the anchor tile first. If that is out of range, the first covered
    /// tile that is in range decides, and its distance is returned.
    /// </summary>
    public bool IsInDistanceOfTarget(out float distance)
    {
      if (BattleTarget == null)
      {
        distance = 0f;
        return false;
      }

      float gridPositionDistance;
      bool closeToMainBuilding;

      gridPositionDistance = (GridPosition.Distance(BattleTarget.GridPosition));
      closeToMainBuilding = gridPositionDistance <= _attackRange;

      if (!closeToMainBuilding)
      {
        // Check if any other part of the building is in distance
        foreach (GridPosition op in _occupiedPositions)
        {
          float targetDistance = op.Distance(BattleTarget.GridPosition);
          if (targetDistance <= _attackRange)
          {
            distance = targetDistance;

            return true;
          }
        }
      }

      distance = gridPositionDistance;
      return closeToMainBuilding;
    }

    private void Attack()
    {
      try
      {
        OnSuccessfulAttack?.Invoke();
      }
      catch(Exception)
      {
      }

      if (_delayedDamageTime <= 0f)
      {
        BattleTarget.Damage(_attackPoints);
      }
      else
      {
        // The current target is captured so that later retargeting does not redirect damage that
        // is already queued.
        var curBattleTarget = BattleTarget;
        AddDelayedAttack(_delayedDamageTime, _attackPoints, () => new[] { curBattleTarget });
      }
    }

    /// <summary>
    /// Resets the search interval and sets the busy flag. FindTarget runs on the thread pool and
    /// BattleTarget is assigned from that thread. The flag is cleared only after the task has
    /// completed.
    /// </summary>
    private async void SetupNewTarget()
    {
      _findTargetCalculateCurTime = 0;
      _isFindingTarget = true;
      await Task.Run(() =>
      {
        var temp = FindTarget();
        BattleTarget = temp;
      });
      _isFindingTarget = false;
    }

    /// <summary>
    /// Candidates are alive attacking units whose ClaimLayer is allowed and that are within range
    /// of any covered tile. They are ordered by health, and the one with the smallest anchor
    /// distance wins. The strict &lt; means ties go to the lower-health unit: A (health 10,
    /// distance 3) and B (health 5, distance 3) yields B. Returns null when there are no
    /// candidates.
    /// </summary>
    private IBattleEntry FindTarget()
    {
      var orderedByDistance = _battle.AttackingUnits.Where(be => _canAttackTypes.Contains(be.ClaimLayer) && be.IsAlive && OccupiedPositions.Any(op => op.Distance(be.GridPosition) <= _attackRange)).OrderBy(be => be.CurHealth);

      IBattleEntry closestTarget = null;

      if (orderedByDistance.Any())
      {
        float shortestDistance = float.MaxValue;
        foreach (var battleUnit in orderedByDistance)
        {
          var distance = this.GridPosition.Distance(battleUnit.GridPosition);
          if (closestTarget == null || distance < shortestDistance)
          {
            closestTarget = battleUnit;
            shortestDistance = distance;
          }
        }
      }

      return closestTarget;
    }

    /// <summary>
    /// Clearing the target stops further attacks. Delayed attacks that are already queued keep
    /// being processed.
    /// </summary>
    private void Die()
    {
      State = BattleBuildingState.Dead;
      BattleTarget = null;
    }
  }
}
