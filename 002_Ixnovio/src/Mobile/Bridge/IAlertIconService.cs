/*
 * Tracks alert icons. It sets up from a list or by promise, updates icons, and dismisses them by
 * type. It counts the active icons among given types as a promise of int, and adds or removes
 * types to dismiss on activation. Events report activation and deactivation for each alert type.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Bridge {
    public interface IAlertIconService {
        IPromise Setup();
        void Setup(IEnumerable<AlertIcon> alertIcons);
        void UpdateAlertIcons(IEnumerable<AlertIcon> alertIconsToUpdate);
        IPromise DismissAlertIcons(IEnumerable<AlertTypeEnum> alertTypesToDismiss);
        IPromise<int> CheckActiveAlertIcons(IEnumerable<AlertTypeEnum> alertTypes);
        void AddToDismissOnActivation(IEnumerable<AlertTypeEnum> alertTypes);
        void RemoveFromDismissOnActivation(IEnumerable<AlertTypeEnum> alertTypes);

        event AlertIconActivationHandler OnAlertIconActivated;
        event AlertIconDeactivationHandler OnAlertIconDeactivated;
    }
}
