using Ixnovio.Battle;

namespace Ixnovio.Extensions
{
    public static class BattleHasHealthExtensions
    {
        /// <summary>
        /// Only raises health: at 80% of max, asking for 50% heals 0, and asking for 100% heals 20%
        /// of max.
        /// </summary>
        public static void HealthToPercentage(this IBattleHasHealth battleHasHealth, float percentage)
        {
            // MaxHealth of zero gives a non-finite ratio.
            var currentPercentage = battleHasHealth.CurHealth / battleHasHealth.MaxHealth;
            var healingPercentage = percentage - currentPercentage > 0f ? percentage - currentPercentage : 0f;

            var healthToHeal = battleHasHealth.MaxHealth * healingPercentage;

            battleHasHealth.Heal(healthToHeal);
        }

        public static void FullHeal(this IBattleHasHealth battleHasHealth)
        {
            // Already full gives 0; health over max gives a negative amount.
            var healthToHeal = battleHasHealth.MaxHealth - battleHasHealth.CurHealth;
            battleHasHealth.Heal(healthToHeal);
        }
    }
}
