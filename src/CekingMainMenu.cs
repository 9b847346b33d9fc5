/*
 * Just is destroyed 15 seconds after Start. The next Update then hides the "Slider" and
 * "WarningPopUp30min" objects and destroys this object, so this runs only once.
 */
using UI.PopUp;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;

public class CekingMainMenu : MonoBehaviour
{
    public GameObject Just;
    private void Start()
    {
        Destroy(Just, 15);
    }

    private void Update()
    {
        if (Just.gameObject == null)
        {
            GameObject slider = GameObject.Find("Slider");
            slider.SetActive(false);
            try
            {
                GameObject WP = GameObject.Find("WarningPopUp30min");
                WP.SetActive(false);
            }catch(System.Exception e)
            {
                Debug.LogError(e);
            }
            Destroy(this.gameObject);
        }
        
    }
}
