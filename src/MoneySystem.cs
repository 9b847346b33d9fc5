/*
 * Keeps a static balance that Start loads from the PlayerPrefs key "money"; each AddMoney call
 * saves it back and shows it as "$ N".
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneySystem : MonoBehaviour
{
    public static int MainMoney;
    public Text MoneyText;

    private void Start()
    {
        MainMoney = PlayerPrefs.GetInt("money");
        MoneyText.text = "$ " + MainMoney.ToString();
    }

    public void AddMoney(int value)
    {
        MainMoney += value;
        PlayerPrefs.SetInt("money", MainMoney);
        MoneyText.text = "$ " + MainMoney.ToString();
    }

}
