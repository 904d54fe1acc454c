/*
 * Camera component that steps itself forward along its own axis until a given world point leaves
 * the viewport.
 */
using UnityEngine; 
 
namespace Ixnovio.Mobile.Modules.CardDealer 
{ 
    [RequireComponent(typeof(Camera))]
    public class CardDealerCamera : MonoBehaviour 
    {
        private Camera _camera;

        private void Awake()
        {
            _camera = GetComponent<Camera>();
        }

        public void MoveFowardUntilOutOfView(Vector3 targetPosition)
        {
            Vector3 newPositionOnScreen = _camera.WorldToViewportPoint(targetPosition);
            // A point is on screen while its viewport x and y both lie in 0 to 1; each pass moves
            // 0.0001 units and reprojects, exiting only once the point falls outside that square.
            while (newPositionOnScreen.x >= 0f && newPositionOnScreen.x <= 1f && newPositionOnScreen.y >= 0f && newPositionOnScreen.y <= 1f)
            {
                transform.Translate(Vector3.forward * 0.0001f, Space.Self);
                newPositionOnScreen = _camera.WorldToViewportPoint(targetPosition);
            }
        }
    } 
}
