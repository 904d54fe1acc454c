/*
 * Declares health as a maximum, a current value and an alive flag, with Damage and Heal by amount
 * and an OnDamageTaken event that takes no arguments.
 */
namespace Ixnovio.Battle {
    public interface IBattleHasHealth {
        float MaxHealth { get; }
        float CurHealth { get; }
        bool IsAlive { get; }

        event OnDamageTakenEventHandler OnDamageTaken;

        void Damage(float damageAmount);
        void Heal(float healAmount);
    }

    public delegate void OnDamageTakenEventHandler();
}
