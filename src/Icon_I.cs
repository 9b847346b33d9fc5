/*
 * Wires two buttons to one popup: info shows PopUpIconI, and Icon_I_Button hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Icon_I : MonoBehaviour {

    public Text Icon_I_Text;
    public Button Icon_I_Button;
    public Button info;
    public GameObject PopUpIconI;

	// Use this for initialization
	void Start ()
    {
        Icon_I_Button.onClick.AddListener(delegate
        {
            PopUpIconI.SetActive(false);
        });

        info.onClick.AddListener(delegate
        {
            PopUpIconI.SetActive(true);
        });
    }
}
