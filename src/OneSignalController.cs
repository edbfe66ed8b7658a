/*
 * Starts the push-notification SDK at scene start, registers HandleNotification, enables in-app
 * alerts and requests device ids. IdsAvailable logs the player id and push token and saves both to
 * PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

public class OneSignalController : MonoBehaviour
{
    void Start()
    {
        Initialize_OneSignal();
    }

    void Initialize_OneSignal()
    {
        OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", HandleNotification);
        OneSignal.EnableInAppAlertNotification(true);
        OneSignal.GetIdsAvailable(IdsAvailable);
    }
    public void IdsAvailable(string playerID, string pushToken)
    {
        Debug.Log("playerID = " + playerID);
        Debug.Log("pushToken = " + pushToken);

        // PlayerPrefs keeps these values across sessions under the keys "TOKEN" and "ONESIGNAL".
        PlayerPrefs.SetString("TOKEN", pushToken);
        PlayerPrefs.SetString("ONESIGNAL", playerID);
    }



    static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
        MonoBehaviour.print("GameControllerExample:HandleNotification:message" + message);
        string log = "Notification opened with text: " + message;


        // A "discount" entry replaces the log text with its value and takes priority over
        // "actionSelected". Without either key, the default text is logged.
        if (additionalData != null)
        {
            if (additionalData.ContainsKey("discount"))
                log = (string)additionalData["discount"];
            else if (additionalData.ContainsKey("actionSelected"))
                log = "Pressed ButtonId: " + additionalData["actionSelected"];
        }

        Debug.Log(log);
    }
}
