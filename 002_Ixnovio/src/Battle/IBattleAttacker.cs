/*
 * Declares attacker behaviour: a target, damage and speed, a per-step TryAttack that raises
 * OnSuccessfulAttack, and range checks, one of which also returns the distance.
 */
namespace Ixnovio.Battle {
    public interface IBattleAttacker {
        IBattleEntry BattleTarget { get; }
        float DamagePerAttack { get; }
        float AttackSpeed { get; }

        void TryAttack(float deltaTime);
        event OnSuccessfulAttackEventHandler OnSuccessfulAttack;

        bool IsInDistanceOfTarget();
        bool IsInDistanceOfTarget(out float distance);
    }

    public delegate void OnSuccessfulAttackEventHandler();
}
