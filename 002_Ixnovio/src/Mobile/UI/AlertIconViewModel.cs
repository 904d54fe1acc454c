/*
 * Tracks how many of a fixed set of alert types are active and exposes that count, plus two
 * derived visibility flags, for data binding. The constructor keeps the types read-only, asks the
 * service for a first count and subscribes to its activation and deactivation events. Each event
 * for a type in the set starts a recount across the whole set. The recount's promise then sets
 * ActiveAlerts, which raises notices for the properties derived from it. ParentOverride forces the
 * icon active and hides the number.
 */
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using UnityWeld.Binding;
using Zenject;
using Ixnovio.Common;

namespace Ixnovio.Mobile.UI
{
    [Binding]
    public class AlertIconViewModel : ViewModel
	{
		public class Factory : Factory<List<AlertTypeEnum>, AlertIconViewModel> { }

		#region Fields

		private int _activeAlerts;
		private bool _parentOverride = false;
		private IAlertIconService _alertIconService;

		#endregion //ends Fields

		#region Binding Properties

		[Binding]
		public int ActiveAlerts
		{
			get{return _activeAlerts;}

			private set
			{
				_activeAlerts = value;
				OnPropertyChanged("ActiveAlerts");
				// IsActive and ShowNumber are computed from this count, so bound views must be
				// told they changed too.
				OnPropertyChanged("IsActive");
				OnPropertyChanged("ShowNumber");
			}
		}

		public bool ParentOverride
		{
			get{ return _parentOverride; }

			set
			{
				_parentOverride = value;
				
				OnPropertyChanged("IsActive");
				OnPropertyChanged("ShowNumber");
			}
		}

		[Binding]
		public bool IsActive { get { return ActiveAlerts > 0 || ParentOverride; } }

		[Binding]
		public bool ShowNumber { get { return (ActiveAlerts > 1 && !ParentOverride); } }

		public IEnumerable<AlertTypeEnum> AlertTypes { get; private set; }

		#endregion //ends Binding Properties

		[Inject]
		public AlertIconViewModel(List<AlertTypeEnum> alertTypes, IAlertIconService alertIconService)
		{
            AlertTypes = alertTypes.AsReadOnly();

			_alertIconService = alertIconService;

            // The first type is passed only to get past the Contains check in SetActiveAlerts.
            if (alertTypes.Count > 0)
                SetActiveAlerts(alertTypes[0]);
            else
                Log.Trace("No alert types in AlertIconViewModel!", "AlertIconViewModel.Inject");

            _alertIconService.OnAlertIconActivated += OnAlertActivation;
			_alertIconService.OnAlertIconDeactivated += OnAlertDeactivated;
		}
		#region Bridge Event Handling

		private void OnAlertActivation(AlertTypeEnum alertType)
		{
			SetActiveAlerts(alertType);
		}

		private void OnAlertDeactivated(AlertTypeEnum alertType)
		{
			// When nothing is shown, a deactivation is ignored without a recount.
			if(!IsActive)
				return;

			SetActiveAlerts(alertType);
		}

		#endregion //ends Bridge Event Handling

		private void SetActiveAlerts(AlertTypeEnum alertType)
		{
			// Events for types outside this icon's set are ignored.
			if (!AlertTypes.Contains(alertType))
				return;

			// The count covers every type in AlertTypes, not just the one that fired, and is
			// assigned only when the promise resolves.
			_alertIconService.CheckActiveAlertIcons(AlertTypes).Done(activeAlerts =>
			{
				ActiveAlerts = activeAlerts;
			});
		}
	}
}
