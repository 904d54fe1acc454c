/*
 * Keeps a queue of damage that lands after a delay, for subclasses that call AddDelayedAttack when
 * attacking and HandleDelayedAttacks each tick. Every pending attack gets the same deltaTime. Once
 * its elapsed time reaches its delay, it damages whatever entries its callback returns at that
 * moment, fires once and is then removed.
 */
namespace Ixnovio.Battle
{
    using System;
    using System.Collections.Generic;

    public abstract class DelayedAttackUnit
    {
        private List<DelayedAttack> _delayedAttacks = new List<DelayedAttack>();

        protected void AddDelayedAttack(float delay, float damage, Func<IEnumerable<IBattleEntry>> getBattleEntries)
        {
            var newDelayedAttack = new DelayedAttack(delay, damage, getBattleEntries);
            _delayedAttacks.Add(newDelayedAttack);
        }

        protected void HandleDelayedAttacks(float deltaTime)
        {
            if (_delayedAttacks == null || _delayedAttacks.Count <= 0)
                return;

            foreach (var da in _delayedAttacks)
            {
                da.TryAttack(deltaTime);
            }

            _delayedAttacks.RemoveAll(da => da.IsDone);
        }

        private class DelayedAttack
        {
            private float _curTime;
            public Func<IEnumerable<IBattleEntry>> GetBattleEntries { get; }
            public float Delay { get; }
            public float Damage { get; }
            public bool IsDone { get; private set; }

            public DelayedAttack(float delay, float damage, Func<IEnumerable<IBattleEntry>> getBattleEntries)
            {
                GetBattleEntries = getBattleEntries;
                Delay = delay;
                Damage = damage;
                IsDone = false;
                _curTime = 0f;
            }

            public void TryAttack(float deltaTime)
            {
                _curTime += deltaTime;
                // Elapsed time is not reset after firing; IsDone lets HandleDelayedAttacks remove
                // the attack. Example: a delay of 0.5 fires on the tick that takes elapsed time
                // from 0.4 to 0.6.
                if (_curTime >= Delay)
                {
                    foreach (var entry in GetBattleEntries.Invoke())
                    {
                        entry.Damage(Damage);
                    }

                    IsDone = true;
                }
            }
        }
    }
}
