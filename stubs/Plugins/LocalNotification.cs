// Stand-in for the Unity Android local-notifications plugin (global namespace): channels and notifications are only recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public enum Importance
    {
        Default
    }

    /// <summary>A notification sent and not cancelled (our record; not part of the plugin).</summary>
    public class Notification
    {
        public int Id;
        public DateTime Sent;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Channel;
    }

    /// <summary>Notifications sent and not cancelled, in the order sent.</summary>
    public static readonly List<Notification> Scheduled = new List<Notification>();

    /// <summary>Identifiers of the channels created.</summary>
    public static readonly List<string> Channels = new List<string>();

    public static void SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel)
    {
        CancelNotification(id);
        Scheduled.Add(new Notification { Id = id, Sent = DateTime.UtcNow, Delay = delay, Title = title, Message = message, Channel = channel });
    }

    public static void CancelNotification(int id)
    {
        Scheduled.RemoveAll(n => n.Id == id);
    }

    public static void CreateChannel(string identifier, string name, string description, Color32 lightColor,
        bool lights, string soundName, Importance importance)
    {
        if (!Channels.Contains(identifier))
        {
            Channels.Add(identifier);
        }
    }
}
