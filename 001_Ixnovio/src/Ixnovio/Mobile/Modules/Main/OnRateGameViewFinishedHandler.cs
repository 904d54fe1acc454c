/*
 * Parameterless void delegate for the rate-game view's finished notification.
 */
namespace Ixnovio.Mobile.Modules.Main
{
    using UnityEngine;
    using UnityEngine.UI;
    using RSG;
    using Ixnovio.Mobile.Modules.Baseview;

    public delegate void OnRateGameViewFinishedHandler();
}
