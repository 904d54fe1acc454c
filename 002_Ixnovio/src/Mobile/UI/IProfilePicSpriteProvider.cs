/*
 * Lists the available profile picture ids and loads the Sprite for one id, both through promises.
 */
using System.Collections.Generic;
using RSG;
using UnityEngine;

namespace Ixnovio.Mobile.UI
{
    public interface IProfilePicSpriteProvider
    {
        IPromise<IEnumerable<int>> GetProfilePicIds();
        IPromise<Sprite> GetProfilePicSprite(int profilePicId);
    }
}
