/*
 * Fetches the gem price list from the server's gem_shop endpoint and fills the five shop listings.
 * Start hides all listings, then showGemShopPrice posts THE_KEY and the stored device id with the
 * player's bearer token. A "LOGOUT" status forces a logout. Otherwise each returned entry is
 * copied into the matching listing's GemListing component and into its name, price and Buy button.
 * A network error shows a message popup instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Audio;
using System;
using SimpleJSON;
using System.Globalization;
using System.Collections.Generic;
using Utils;

public class GemShop : MonoBehaviour 
{
	private string[] GemCount;
	private string[] GemPrice;

	public GameObject[] Listing;

	// Use this for initialization
	void Start ()
	{

        // Sized to match the five listings; entry i of the reply fills slot i.
        GemCount = new string[5];
        GemPrice = new string[5];

        Listing[0].SetActive(false);
        Listing[1].SetActive(false);
        Listing[2].SetActive(false);
        Listing[3].SetActive(false);
        Listing[4].SetActive(false);
            
        StartCoroutine(showGemShopPrice());

	}

    IEnumerator showGemShopPrice()
    {

        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Accept", "application/json");
        postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);

        UI.PopUp.PopUpManager.Add<UI.PopUp.WaitingPopUp>();
        string url = LinkServer.url + "gem_shop";

        WWWForm form = new WWWForm();

        form.AddField("THE_KEY", LinkServer.THE_KEY);
        // The device id constant is both the form field name and the PlayerPrefs key the value is
        // read from.
        form.AddField(LinkServer.DEVICE_ID, PlayerPrefs.GetString(LinkServer.DEVICE_ID));

        WWW www = new WWW(url, form.data, postHeader);

        yield return www;

        if (www.error == null)
        {
            Debug.Log("Show gem list " + www.text);
            var dataPar = JSON.Parse(www.text);
            
            PlayerPrefs.SetString("SIMPAN", dataPar["status"]);

            if (PlayerPrefs.GetString("SIMPAN") == "LOGOUT")
            {
                ForceLogout.Go();
            }
            else
            {
                UI.PopUp.PopUpManager.Pop();
                
                // All five are shown before filling, so listings past count stay visible with
                // their prefab content.
                Listing[0].SetActive(true);
                Listing[1].SetActive(true);
                Listing[2].SetActive(true);
                Listing[3].SetActive(true);
                Listing[4].SetActive(true);
                
                // Assumes count is at most five, the size of Listing, GemCount and GemPrice.
                for (var i = 0; i < int.Parse(dataPar["count"]); i++)
                {
                    GemCount[i] = dataPar["data"][i]["count"];
                    GemPrice[i] = dataPar["data"][i]["price"];
                    
                    Listing[i].transform.GetComponent<GemListing>().Amount = int.Parse(dataPar["data"][i]["count"]);
                    Listing[i].transform.GetComponent<GemListing>().Price = int.Parse(dataPar["data"][i]["price"]);
                    Listing[i].transform.GetComponent<GemListing>().id = int.Parse(dataPar["data"][i]["id"]);

                    // Called after Amount, Price and id are set, so it works on the new values.
                    Listing[i].transform.GetComponent<GemListing>().OnClick();
                    
                    Listing[i].transform.Find("Name").GetComponent<Text>().text = dataPar["data"][i]["count"] + " GEMS";
                    // For example, price "15000" becomes "15,000" and then "15.000", shown as "IDR
                    // 15.000".
                    var finalPrice = string.Format(CultureInfo.InvariantCulture, "{0:0,0}", double.Parse(dataPar["data"][i]["price"]));
                    finalPrice = finalPrice.Replace(",", ".");
                    Listing[i].transform.Find("Price").GetComponent<Text>().text = "IDR " + finalPrice;
                    
                    Listing[i].transform.Find("Buy").GetComponent<Button>().interactable = true;

                }
            }
        }
        else
        {
            UI.PopUp.PopUpManager.Pop();
            var popUp = UI.PopUp.PopUpManager.Add<UI.PopUp.MessagePopUp>();
            popUp.Message.text = "<color=#ff0000>{0}</color> - {1}".With("Error", "Can't Connect To Server");
        }
    }
}
