/*
 * Combines the progress of named loading tasks, each 0 to 1, into one TotalProgress that does not
 * drop when a task joins mid-load. Create adds a task and rebases the total on a snapshot of
 * current progress. ReportProgress raises one task's progress, recomputes the total and raises
 * OnProgressChanged. Once the total reaches 1, every task is removed and the total returns to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Common;
using UnityEngine;

namespace Ixnovio.Mobile.UI.LoadingScreen
{
    public class LoadingScreenService : ILoadingScreenService
    {
        public int LoadingScreenAmount
        {
            get { return _allLoadingScreens.Count; }
        }

        public IEnumerable<string> AllLoadingScreens
        {
            get { return _allLoadingScreens.Values.Select(als => als.LoadingScreenName); }
        }

        public float TotalProgress { get; private set; }

        public bool IsActive
        {
            get { return _allLoadingScreens.Count > 0; }
        }

        /// <summary>
        /// Total progress at the last rebase, the baseline that the remaining work is scaled from.
        /// </summary>
        private float _initProgress;

        private class ActiveLoadingScreen
        {
            public string LoadingScreenName { get; set; }
            public float Progress { get; set; }
            /// <summary>
            /// Progress at the last rebase, summed to measure how much work remained then.
            /// </summary>
            public float LastInitProgress { get; set; }
        }

        private Dictionary<string, ActiveLoadingScreen> _allLoadingScreens = new Dictionary<string, ActiveLoadingScreen>();

        public event Action OnLoadingScreenAdded;
        public event Action<string, float> OnProgressChanged;

        public void Create(string loadingScreenName)
        {
            // A duplicate name is ignored, and the existing task keeps its progress.
            if (!_allLoadingScreens.ContainsKey(loadingScreenName))
            {
                var als = new ActiveLoadingScreen
                {
                    LoadingScreenName = loadingScreenName,
                    LastInitProgress = 0f,
                    Progress = 0f
                };
                _allLoadingScreens.Add(loadingScreenName, als);
                // The snapshot comes before the recompute so the current and snapshot sums are
                // equal. The ratio is then 1, and the total stays put rather than dropping because
                // a task at 0 joined.
                RecalculateProgressInit();
                RecalculateProgress();
                try
                {
                    if (OnLoadingScreenAdded != null)
                        OnLoadingScreenAdded();
                }
                catch (Exception e)
                {
                    Log.Exception(e.Message, "LoadingScreenService.OnLoadingScreenAdded event Failed!");
                }
            }
        }

        public float GetProgress(string loadingScreenName)
        {
            ActiveLoadingScreen als;
            return _allLoadingScreens.TryGetValue(loadingScreenName, out als) ? als.Progress : 0f;
        }

        public bool HasLoadingScreen(string loadingScreenName)
        {
            return _allLoadingScreens.ContainsKey(loadingScreenName);
        }

        public void ReportProgress(string loadingScreenName, float newProgress)
        {
            ActiveLoadingScreen als;
            if (_allLoadingScreens.TryGetValue(loadingScreenName, out als))
            {
                // Values not above the current progress are ignored, so a task only moves forward;
                // clamping comes after, so a value above 1 is stored as 1.
                if (als.Progress >= newProgress)
                    return;
                var progres = Mathf.Clamp01(newProgress);
                als.Progress = progres;
                RecalculateProgress();
                try
                {
                    if (OnProgressChanged != null)
                        OnProgressChanged(loadingScreenName, progres);
                }
                catch (Exception e)
                {
                    Log.Exception(e.Message, "LoadingScreenService.OnProgressChanged event Failed!");
                }
                if (TotalProgress >= 1f)
                {
                    // The empty set makes the total 0. The snapshot taken first holds 1, which the
                    // next Create replaces with 0.
                    _allLoadingScreens.Clear();
                    RecalculateProgressInit();
                    RecalculateProgress();
                }
            }
        }

        private void RecalculateProgressInit()
        {
            foreach (var ls in _allLoadingScreens)
            {
                ls.Value.LastInitProgress = ls.Value.Progress;
            }
            _initProgress = TotalProgress;
        }

        private void RecalculateProgress()
        {
            if (_allLoadingScreens.Count > 0)
            {
                var curSum = _allLoadingScreens.Count > 0 ? _allLoadingScreens.Values.Sum(als => als.Progress) : 0f;
                var sumInit = _allLoadingScreens.Count > 0 ? _allLoadingScreens.Values.Sum(als => als.LastInitProgress) : 0f;

                // The remaining share (1 - init) shrinks by the fraction of the snapshot's
                // remaining work still left. Example: one task at 0.5 gives 0.5, and adding a
                // second keeps 0.5. When the second reports 1, the sums are 1.5 now and 0.5 at the
                // snapshot, so 1 - 0.5 * (0.5 / 1.5) ≈ 0.83.
                TotalProgress = 1f - (1f - _initProgress) * ((LoadingScreenAmount - curSum) / (LoadingScreenAmount - sumInit));
            }
            else
            {
                TotalProgress = 0f;
            }
        }
    }
}
