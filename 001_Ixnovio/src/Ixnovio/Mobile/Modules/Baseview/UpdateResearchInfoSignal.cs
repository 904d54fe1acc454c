namespace Ixnovio.Mobile.Modules.Baseview
{
    using Zenject;

    /// <summary>
    /// Used to update infor about research node.
    /// </summary>
    public class UpdateResearchInfoSignal : Signal<ResearchNodeViewModel, UpdateResearchInfoSignal>
    {

    }
}
