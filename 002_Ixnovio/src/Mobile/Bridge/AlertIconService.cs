using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Zenject;
using RSG;
using Ixnovio.Mobile.Time;

namespace Ixnovio.Mobile.Bridge
{
    public class AlertIconService : IAlertIconService, ITickable
    {
        private bool _isSetup;

        /// <summary>
        /// Alert icons that are pending to be made active, hold also their active date times
        /// </summary>
        private Dictionary<AlertTypeEnum, AlertIcon> _pendingAlertIcons = new Dictionary<AlertTypeEnum, AlertIcon>();

        /// <summary>
        /// Alert icons that are currently active, hold all their active date times
        /// </summary>
        private Dictionary<AlertTypeEnum, AlertIcon> _activeAlertIcons = new Dictionary<AlertTypeEnum, AlertIcon>();

        /// <summary>
        /// Alert icons that are to be dismissed as soon as they get activated,
        /// if the player is currently on a view, that sees the alert icon
        /// </summary>
        private List<AlertTypeEnum> _dismissOnActivation = new List<AlertTypeEnum>();

        private IApiClient _apiClient;


        [Inject]
        public AlertIconService(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public IPromise Setup()
        {
            var alertIconPromise = new Promise();

            // Cleared before the request so CheckActiveAlertIcons waits for fresh data rather than
            // counting old state.
            _isSetup = false;
            _apiClient.Player.Get()
                .Progress(newProgress => { alertIconPromise.ReportProgress(newProgress); })
                .Finally(() => { alertIconPromise.ReportProgress(1); })
                .Done(playerRetrieve =>
                {
                    Setup(playerRetrieve.AlertIcons);
                    alertIconPromise.Resolve();
                }, ex => { alertIconPromise.Reject(ex); });

            return alertIconPromise;
        }

        /// <summary>
        /// Seeds every enum value with an empty icon before applying the server's icons. Types the
        /// server omits are then cleared from both sets instead of keeping stale entries.
        /// </summary>
        public void Setup(IEnumerable<AlertIcon> alertIcons)
        {
            var alertIconTypes = Enum.GetValues(typeof(AlertTypeEnum)).Cast<AlertTypeEnum>();
            var allPossibleAlertIcons = new Dictionary<AlertTypeEnum, AlertIcon>();

            // first set all possible alert icons to inactive
            foreach (var alertIconType in alertIconTypes)
            {
                allPossibleAlertIcons.Add(alertIconType,
                    new AlertIcon
                    {
                        AlertType = alertIconType
                    });
            }

            // then set all active icons on top
            foreach (var alertIcon in alertIcons)
            {
                AlertIcon allPossibleAlertIcon;

                // should never happen, but just to be sure that the icon is really added to our list
                if (!allPossibleAlertIcons.TryGetValue(alertIcon.AlertType, out allPossibleAlertIcon))
                {
                    // Covers a type that is not in the enum values, so that icon is still tracked.
                    allPossibleAlertIcons.Add(alertIcon.AlertType,
                        new AlertIcon
                        {
                            AlertType = alertIcon.AlertType,
                            ActiveAt = alertIcon.ActiveAt
                        });
                }
                else
                {
                    allPossibleAlertIcon.ActiveAt = alertIcon.ActiveAt;
                }
            }

            // All types go through one UpdateAlertIcons pass, so listeners get events for every
            // change against the previous state.
            UpdateAlertIcons(allPossibleAlertIcons.Values);

            _isSetup = true;
        }

        /// <summary>
        /// Runs every frame: moves each pending alert's elapsed times into the active set and
        /// raises an event per alert type that gained any.
        /// </summary>
        public void Tick()
        {
            // check if an active date time is in the past and move this pending alert to an active alert icon
            for (int i = 0; i < _pendingAlertIcons.Count; i++)
            {
                // Indexing with ElementAt instead of foreach lets entries be removed from the
                // dictionary inside the loop.
                var pendingAlert = _pendingAlertIcons.ElementAt(i).Value;

                if (pendingAlert.IsActive)
                {
                    // The elapsed times are copied out before RemoveAll drops them from the
                    // pending list. Without the copy they would be lost rather than moved.
                    var alertActiveAtList = pendingAlert.ActiveAt
                        .Where(dt => IxnovioTime.UtcNow >= dt)
                        .ToList();
                    pendingAlert.ActiveAt.RemoveAll(dt => IxnovioTime.UtcNow >= dt);

                    AlertIcon activeAlert;
                    // move to existing alert icon
                    if (_activeAlertIcons.TryGetValue(pendingAlert.AlertType, out activeAlert))
                    {
                        activeAlert.ActiveAt.AddRange(alertActiveAtList);
                    }
                    // create new entry for alert icon
                    else
                    {
                        var alertIcon = new AlertIcon
                        {
                            AlertType = pendingAlert.AlertType,
                            ActiveAt = alertActiveAtList
                        };

                        _activeAlertIcons.Add(alertIcon.AlertType, alertIcon);
                    }

                    // dismiss alert icon right away, if it's already on the player's screen
                    if (_dismissOnActivation.Contains(pendingAlert.AlertType))
                    {
                        DismissAlertIcons(new List<AlertTypeEnum> {pendingAlert.AlertType});
                    }
                    else
                    {
                        try
                        {
                            OnAlertIconActivated?.Invoke(pendingAlert.AlertType);
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(ex.Message, "AlertIconService.Tick.IncreasingActiveIcons");
                        }
                    }


                    if (pendingAlert.ActiveAt.Count <= 0)
                    {
                        _pendingAlertIcons.Remove(pendingAlert.AlertType);
                        // Removing shifts later entries down one index, so step back to avoid
                        // skipping the next entry.
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Splits each icon's times into elapsed (active) and future (pending) and replaces the
        /// stored lists for that type. An icon with no times is removed from both sets.
        /// </summary>
        public void UpdateAlertIcons(IEnumerable<AlertIcon> alertIconsToUpdate)
        {
            foreach (var alertIcon in alertIconsToUpdate)
            {
                // These queries are deferred, so each Any, Count or ToList below reads the clock
                // again.
                var activeAlertsAt = alertIcon.ActiveAt
                    .Where(dt => IxnovioTime.UtcNow >= dt);

                var pendingAlertsAt = alertIcon.ActiveAt
                    .Where(dt => IxnovioTime.UtcNow < dt);

                var activeAlertCount = 0;
                // Despite the names, this holds the new elapsed count, and activeAlertCount holds
                // the count stored before this update.
                var previousActiveAlertCount = 0;

                if (activeAlertsAt.Any())
                {
                    // updating a currently active alert icon
                    previousActiveAlertCount = activeAlertsAt.Count();
                    AlertIcon activeAlert;
                    if (_activeAlertIcons.TryGetValue(alertIcon.AlertType, out activeAlert))
                    {
                        activeAlertCount = activeAlert.ActiveAt.Count;
                        activeAlert.ActiveAt = activeAlertsAt.ToList();
                    }
                    // create an active icon new
                    else
                    {
                        var newActiveAlert = new AlertIcon
                        {
                            AlertType = alertIcon.AlertType,
                            ActiveAt = activeAlertsAt.ToList()
                        };

                        _activeAlertIcons.Add(newActiveAlert.AlertType, newActiveAlert);
                    }
                }
                else if (_activeAlertIcons.ContainsKey(alertIcon.AlertType))
                {
                    activeAlertCount = _activeAlertIcons[alertIcon.AlertType].ActiveAt.Count;
                    _activeAlertIcons.Remove(alertIcon.AlertType);
                }

                // Raises an event only when the count changes. Example: stored 1, new 3 raises
                // activated; stored 2, new 0 raises deactivated; equal counts raise nothing.
                if (previousActiveAlertCount > activeAlertCount)
                {
                    // Listener exceptions are logged, not rethrown, so one failing listener
                    // doesn't stop the remaining icons from updating.
                    try
                    {
                        OnAlertIconActivated?.Invoke(alertIcon.AlertType);
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(ex.Message, "AlertIconService.UpdateAlertIcons.IncreasingActiveIcons");
                    }
                }
                else if (previousActiveAlertCount < activeAlertCount)
                {
                    try
                    {
                        OnAlertIconDeactivated?.Invoke(alertIcon.AlertType);
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(ex.Message, "AlertIconService.UpdateAlertIcons.ReducingActiveIcons");
                    }
                }

                if (pendingAlertsAt.Any())
                {
                    // updating a currently pending alert icon
                    AlertIcon pendingAlert;
                    if (_pendingAlertIcons.TryGetValue(alertIcon.AlertType, out pendingAlert))
                    {
                        pendingAlert.ActiveAt = pendingAlertsAt.ToList();
                    }
                    // create a pending icon new
                    else
                    {
                        var newPendingAlert = new AlertIcon
                        {
                            AlertType = alertIcon.AlertType,
                            ActiveAt = pendingAlertsAt.ToList()
                        };
                        _pendingAlertIcons.Add(newPendingAlert.AlertType, newPendingAlert);
                    }
                }
                else if (_pendingAlertIcons.ContainsKey(alertIcon.AlertType))
                {
                    _pendingAlertIcons.Remove(alertIcon.AlertType);
                }
            }
        }

        /// <summary>
        /// Dismisses given alert icon types on server and locally.
        /// Locally this means, that the dismissed alert icons are removed from the active alert icons.
        /// </summary>
        public IPromise DismissAlertIcons(IEnumerable<AlertTypeEnum> alertTypesToDismiss)
        {
            // A null or empty list rejects. A list with no currently active types resolves without
            // a server call.
            if (alertTypesToDismiss == null || !alertTypesToDismiss.Any())
            {
                return Promise.Rejected(new Exception("Given AlertTypeEnum list is null or empty!"));
            }

            // Only types that were active are sent to the server.
            var alertIconsToDeactivate = new List<AlertTypeEnum>();
            foreach (var alertType in alertTypesToDismiss)
            {
                if (_activeAlertIcons.ContainsKey(alertType))
                {
                    alertIconsToDeactivate.Add(alertType);
                    // The local removal and the deactivation event happen before the server
                    // request, whatever its outcome.
                    _activeAlertIcons.Remove(alertType);
                    try
                    {
                        OnAlertIconDeactivated?.Invoke(alertType);
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(ex.Message, "AlertIconService.UpdateAlertIcons.ReducingActiveIcons");
                    }
                }
            }

            if (alertIconsToDeactivate.Count == 0)
            {
                return Promise.Resolved();
            }

            var dismissAlertIconsPromise = new Promise();

            // The returned promise follows the server result. A failure is both rejected and
            // logged.
            _apiClient.Player.AlertIcons.Deactivate.Put(alertIconsToDeactivate)
                .Done(
                    () =>
                    {
                        dismissAlertIconsPromise.Resolve();
                    },
                    ex =>
                    {
                        dismissAlertIconsPromise.Reject(ex);
                        Log.Exception(ex.Message, "AlertIconService.DismissAlertIcons");
                    }
                );

            return dismissAlertIconsPromise;
        }

        /// <summary>
        /// Checks for a given list of alert types, if one or more of them are currently active.
        /// First checks, if the alert icon service has been setup already, otherwise waits until the setup
        /// has finished.
        /// </summary>
        /// <param name="alertTypes">List of alert types to check.</param>
        /// <returns>Number of active alert icons of the list of alert types.</returns>
        public IPromise<int> CheckActiveAlertIcons(IEnumerable<AlertTypeEnum> alertTypes)
        {
            var checkActivePromise = new Promise<int>();
            if (_isSetup)
            {
                checkActivePromise.Resolve(CountActiveAlerts(alertTypes));
            }
            else
            {
                // Polls each timer tick until setup has finished. If setup never completes, the
                // promise never resolves.
                new PromiseTimer().Run()
                    .WaitUntil(timeDate => { return _isSetup; })
                    .Done(() => { checkActivePromise.Resolve(CountActiveAlerts(alertTypes)); });
            }

            return checkActivePromise;
        }

        private int CountActiveAlerts(IEnumerable<AlertTypeEnum> alertTypes)
        {
            var activeAlerts = 0;
            foreach (var alertTypeToCheck in alertTypes)
            {
                AlertIcon activeAlertIcon;
                if (_activeAlertIcons.TryGetValue(alertTypeToCheck, out activeAlertIcon))
                {
                    activeAlerts += activeAlertIcon.ActiveAt.Count;
                }
            }

            return activeAlerts;
        }


        public event AlertIconActivationHandler OnAlertIconActivated;
        public event AlertIconDeactivationHandler OnAlertIconDeactivated;


        /// <summary>
        /// Common behaviour for alert icons is that the visibility gets set to false, when the player navigates away
        /// from the current view without interacting with the alert icon. Another common behaviour is that alert
        /// icons actually don't assemble in order to be dismissed at the same time.
        /// To achieve this common behaviour and to keep the views simple, this list has been implemented.
        ///
        /// It is used to dismiss a given alert, that is in this list, as soon as it gets activated.
        ///
        /// Important note: If dismissed by this list, the actual alert icon will still be activated and is then
        /// dismissed right away. An AlertIconActivationHandler, that is already registered, will not be called,
        /// but an AlertIconDeactivationHandler will be.
        /// </summary>
        public void AddToDismissOnActivation(IEnumerable<AlertTypeEnum> alertTypes)
        {
            // Duplicates are skipped, so each type appears at most once in the list.
            foreach (var alertType in alertTypes)
            {
                if (!_dismissOnActivation.Contains(alertType))
                {
                    _dismissOnActivation.Add(alertType);
                }
            }
        }

        public void RemoveFromDismissOnActivation(IEnumerable<AlertTypeEnum> alertTypes)
        {
            foreach (var alertType in alertTypes)
            {
                // Types not in the list are ignored.
                if (_dismissOnActivation.Contains(alertType))
                {
                    _dismissOnActivation.Remove(alertType);
                }
            }
        }
    }
}
