/*
 * A stage trigger raises OnTriggered and exposes IsTriggered, the NextStage id, and Reset.
 */
namespace Ixnovio.Tutorial
{
    public delegate void OnTriggeredEventHandler();

    public interface ITutorialStageTrigger
    {
        event OnTriggeredEventHandler OnTriggered;
        bool IsTriggered { get; }

        uint NextStage { get; }

        void Reset();
    }
}
