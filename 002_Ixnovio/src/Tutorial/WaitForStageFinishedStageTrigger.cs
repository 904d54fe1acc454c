using Newtonsoft.Json;
using Ixnovio.Tutorial.Serialization;

namespace Ixnovio.Tutorial
{
    /// <summary>
    /// Fires when the tutorial service reports that its stage has finished (pages read, dialog
    /// answered, sub-state done). The GUID identifies this type in saved JSON and must stay unique
    /// and unchanged; only NextStage is saved.
    /// </summary>
    [TutorialSerializerType("46519f90-b099-47f9-a56f-ebe3d38c998f")]
    [JsonObject(MemberSerialization.OptIn)]
    public class WaitForStageFinishedStageTrigger : ITutorialStageTrigger
    {
        public event OnTriggeredEventHandler OnTriggered;

        public bool IsTriggered { get; private set; }

        [JsonProperty]
        public uint NextStage { get; private set; }

        public WaitForStageFinishedStageTrigger(uint nextStage)
        {
            NextStage = nextStage;
        }

        /// <summary>
        /// Called by the tutorial service when the stage is over; a second call before Reset does
        /// nothing.
        /// </summary>
        public void StageFinished()
        {
            if (IsTriggered)
            {
                return;
            }
            IsTriggered = true;
            OnTriggered?.Invoke();
        }

        public void Reset()
        {
            IsTriggered = false;
        }
    }
}
