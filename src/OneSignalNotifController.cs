using UnityEngine;

/// <summary>
/// Asks the push service for the device's ids, keeps the player id as "NOTIF_ID" and goes on
/// to the login.
/// </summary>
public class OneSignalNotifController : Singleton<OneSignalNotifController>
{
    public void GetIds()
    {
        OneSignal.IdsAvailable((playerId, pushToken) =>
        {
            PlayerPrefs.SetString("NOTIF_ID", playerId);
            PreloaderController.Instance.GoToLogin();
        });
    }
}
