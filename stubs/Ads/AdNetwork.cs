// Stand-in for a rewarded-video ad network SDK (our own small API, namespace Advertisements). It
// shows nothing: whether an ad is ready and how a showing ends are host settings that the start or
// a test decides. The result is handed back at once.
using System;
using System.Collections.Generic;

namespace Advertisements
{
    public enum ShowResult
    {
        Finished,
        Skipped,
        Failed
    }

    public static class AdNetwork
    {
        // Host settings (ours).
        public static bool Ready = true;

        public static ShowResult NextResult = ShowResult.Finished;

        // The custom data of every ad shown, in order (the game passes its ad instance id).
        public static readonly List<string> Shown = new List<string>();

        public static bool IsReady(string placement)
        {
            return Ready;
        }

        public static void Show(string placement, string customData, Action<ShowResult> onResult)
        {
            if (!Ready)
            {
                onResult?.Invoke(ShowResult.Failed);
                return;
            }

            Shown.Add(customData);
            onResult?.Invoke(NextResult);
        }
    }
}
