/*
 * Tracks named loading screens and the progress of each. Create adds a name and ReportProgress
 * sets its value, and two events carry additions and changes as name-and-value pairs.
 * TotalProgress and LoadingScreenAmount give figures across all screens.
 */
using System.Collections.Generic;

namespace Ixnovio.Mobile.UI.LoadingScreen
{
    public interface ILoadingScreenService
    {
        float TotalProgress { get; }
        int LoadingScreenAmount { get; }
        IEnumerable<string> AllLoadingScreens { get; }

        bool IsActive { get; }
        void Create(string loadingScreenName);
        void ReportProgress(string loadingScreenName, float newProgress);

        float GetProgress(string loadingScreenName);
        bool HasLoadingScreen(string loadingScreenName);

        event System.Action OnLoadingScreenAdded;
        event System.Action<string, float> OnProgressChanged;
    }
}
