/*
 * Checks the FB pref before DeleteAll erases it and logs out of Facebook when it is 1, then
 * reloads the Preloader scene.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class ForceLogout : MonoBehaviour {

	public static void Go()
    {
    	if (PlayerPrefs.GetString ("FB") == "1") {
    		FB.LogOut ();
    	}
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("Preloader");
    }
}
