/*
 * Callback that receives the new profile picture as an id and Sprite pair.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixnovio.Mobile.Bridge {

    public delegate void ProfilePicEventHandler(KeyValuePair<int, Sprite> newProfilePic);
}
