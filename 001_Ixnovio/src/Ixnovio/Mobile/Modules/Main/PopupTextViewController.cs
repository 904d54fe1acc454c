/*
 * On Start, moves this object last among siblings so Unity UI draws it on top.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
{
    public class PopupTextViewController : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            transform.SetAsLastSibling();
        }
    }
}
