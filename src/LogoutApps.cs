/*
 * Polls the server every five seconds to ask whether this device's session is still current, and
 * calls ForceLogout.Go when the reply's status is "LOGOUT". Start launches an endless loop that
 * starts a new request coroutine each tick without waiting for it, so slow requests can overlap.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LogoutApps : MonoBehaviour {


    void Start () {
        StartCoroutine (onCoroutine ());
    }

    IEnumerator onCoroutine() {
        while (true) {
            StartCoroutine (ceking());
            yield return new WaitForSeconds (5);
        }
    }

    IEnumerator ceking() {
   
        Dictionary<string, string> postHeader = new Dictionary<string, string>();
		#region SEND_HEADER
		postHeader.Add("Accept", "application/json");
		postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);
		#endregion
		#region SERVER // FORM
		string url = LinkServer.url + "is_this_you";
		WWWForm form = new WWWForm ();
        #region FORM
        form.AddField(LinkServer.DEVICE_ID, PlayerPrefs.GetString(LinkServer.DEVICE_ID));
        #endregion
		#endregion

        WWW www = new WWW(url, form.data, postHeader);

        yield return www;

        // A failed request is skipped; the next tick sends a new one.
        if (www.error == null){
            var N =JSON.Parse(www.text);
            // The status is saved under "SIMPAN" and read back for the comparison.
            PlayerPrefs.SetString ("SIMPAN", (string)N["status"]);
             if (PlayerPrefs.GetString ("SIMPAN") == "LOGOUT") {
                ForceLogout.Go();
		}
        }
        www.Dispose();
	}
}
