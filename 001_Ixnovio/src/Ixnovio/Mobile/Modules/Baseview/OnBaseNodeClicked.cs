/*
 * Zenject signal type carrying a Vector2 payload, with no members of its own.
 */
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview {
    public class OnBaseNodeClicked : Signal<Vector2, OnBaseNodeClicked> {
    }
}
