/*
 * Keeps a counter that grows by three every frame; a button click resets it to the number typed in
 * the text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewBehaviourScript : MonoBehaviour
{
    public Text userInputText;
    public Button userButton;

    private int i = 1;
    void Start()
    {
        userButton.onClick.AddListener(() => { OnButtonClick(); });

    }

    void OnButtonClick()
    {
        i = int.Parse(userInputText.text);
    }
    // Update is called once per frame
    void Update()
    {
        i = i + 3;
    }
}
