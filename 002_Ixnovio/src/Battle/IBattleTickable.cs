/*
 * Declares a single per-step update that takes the elapsed time as deltaTime.
 */
namespace Ixnovio.Battle {
    public interface IBattleTickable {
        void Tick(float deltaTime);
    }
}
