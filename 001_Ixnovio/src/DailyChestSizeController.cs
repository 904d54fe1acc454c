/*
 * Rescales this UI element every frame according to where it sits horizontally on screen. Elements
 * near the horizontal centre are drawn larger than those near the left or right edges, and
 * vertical position has no effect.
 */
using UnityEngine;
using Zenject;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.Time;
using UnityWeld.Binding;

public class DailyChestSizeController : MonoBehaviour
{
    private RectTransform _rectTransform;

    private void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        var screenSpacePosition = RectTransformUtility.WorldToScreenPoint(null, _rectTransform.position);
        var screenPositionPercentage = new Vector2(screenSpacePosition.x / UnityEngine.Screen.width, screenSpacePosition.y / UnityEngine.Screen.height);
        // The scale is a parabola in the horizontal fraction. It is 0.25 at either edge (x = 0 or
        // 1) and peaks at 1.0 in the centre (x = 0.5 gives -0.75 + 1.5 + 0.25).
        var widgetScale = (-3 * screenPositionPercentage.x * screenPositionPercentage.x) + (3 * screenPositionPercentage.x) + 0.25f;
        _rectTransform.localScale = new Vector3(widgetScale, widgetScale, 1);
    }
}
