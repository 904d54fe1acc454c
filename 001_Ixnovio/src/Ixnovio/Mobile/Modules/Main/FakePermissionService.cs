/*
 * Stands in for a platform permission service by asking through an in-app alert and remembering
 * the answer in memory. Every PermissionType starts as not granted, and requests are always
 * allowed. Each answer overwrites the stored value, so HasPermission reports the latest dialog
 * choice.
 */
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Mobile.Permissions;
using Ixnovio.Mobile.UI.DialogService;

namespace Ixnovio.Mobile.Modules.Main
{
    public class FakePermissionService : IPermissionService
    {
        #region Fields

        private IDialogService _dialogService;

        /// <summary>
        /// The constructor fills one entry per enum value, so the indexer in HasPermission finds a
        /// key for any defined PermissionType.
        /// </summary>
        private Dictionary<PermissionType, bool> _permissionsValue = new Dictionary<PermissionType, bool>();

        #endregion Fields

        #region Constructor(s)

        [Zenject.Inject]
        public FakePermissionService(IDialogService dialogService)
        {
            _dialogService = dialogService;

            var permissionTypes = Enum.GetValues(typeof(PermissionType)).Cast<PermissionType>();
            foreach (var permissionType in permissionTypes)
            {
                _permissionsValue.Add(permissionType, false);
            }
        }

        #endregion Constructor(s)

        #region IPermissionService Implementation

        public bool CanRequestPermission(PermissionType permissionType)
        {
            // Always true, so every RequestPermission call shows the dialog again, even after an
            // earlier answer.
            return true;
        }

        public bool HasPermission(PermissionType permissionType)
        {
            return _permissionsValue[permissionType];
        }

        /// <summary>
        /// The promise resolves only when the dialog completes, after the answer has been stored,
        /// so a HasPermission call made from a continuation already sees the new value.
        /// </summary>
        public IPromise<bool> RequestPermission(PermissionType permissionType)
        {
            var requestPermissionPromise = new Promise<bool>();

            this._dialogService.DisplayAlert("Fake Permission Dialog", $"Would you like to give permission for {permissionType}?", true, false).
                Done(hasPermission =>
            {
                _permissionsValue[permissionType] = hasPermission;
                requestPermissionPromise.Resolve(hasPermission);
            });

            return requestPermissionPromise;
        }

        #endregion IPermissionService Implementation
    }
}
