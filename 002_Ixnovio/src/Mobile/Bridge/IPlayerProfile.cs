/*
 * Serves the display name, the profile picture as an int id paired with a Sprite, the theme and
 * the playable radius, with change events for the first three. Setup takes PlayerInfo or returns a
 * promise.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;
using UnityEngine;

namespace Ixnovio.Mobile.Bridge {
    public interface IPlayerProfile {
        IPromise<string> GetDisplayName();
        IPromise<KeyValuePair<int, Sprite>> GetProfilePic();
        IPromise<uint> GetTheme();
        IPromise<double> GetPlayableRadius();

        event DisplayNameEventHandler OnDisplayNameChanged;
        event ProfilePicEventHandler OnProfilePicChanged;
        event ThemeEventHandler OnThemeChanged;

        IPromise SetProfilePic(int id);
        IPromise SetNickname(string newName);
        IPromise SetTheme(uint themeKey);

        void Setup(PlayerInfo playerInfo);
        IPromise Setup();
    }
}
