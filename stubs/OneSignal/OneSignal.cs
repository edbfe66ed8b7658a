// Stand-in for the OneSignal push SDK: no push arrives here; it gives the game this device's push
// player id and token, made from the device's unique identifier.
using System.Collections.Generic;
using UnityEngine;

public class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
    public delegate void IdsAvailable(string playerID, string pushToken);

    public static void Init(string appId, string googleProjectNumber, NotificationReceived received) { }
    public static void EnableInAppAlertNotification(bool enable) { }

    public static void GetIdsAvailable(IdsAvailable callback)
    {
        string id = SystemInfo.deviceUniqueIdentifier;
        callback("player-" + id, "push-" + id);
    }
}
