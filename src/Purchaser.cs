/*
 * Runs in-app purchases of five consumable products through Unity IAP and credits gems through the
 * game server. Start registers the products and starts initialization, showing a waiting popup
 * that OnInitialized or OnInitializeFailed then removes. BuyProduct starts a store purchase.
 * ProcessPurchase pulls the purchase token out of the receipt and runs updateGemUser, which posts
 * it with the shop id and replaces JackpotFishing.Player with the server's gem and loyalty counts.
 * Init and server failures show an error popup whose OK reloads MainMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UI.PopUp;
using Backend.Models;
using Core;
using Utils;
using SimpleJSON;
using System;
using UnityEngine.Purchasing.Security;
using UnityEngine.SceneManagement;

public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Stays null until OnInitialized assigns it, and buy dereferences it, so purchases depend on
    /// initialization having succeeded.
    /// </summary>
    IStoreController controller;
    private CrossPlatformValidator validator;
    public GameObject loading;
    
    private void Start()
    {
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        builder.AddProduct("id_1", ProductType.Consumable);
        builder.AddProduct("id_2", ProductType.Consumable);
        builder.AddProduct("id_3", ProductType.Consumable);
        builder.AddProduct("id_4", ProductType.Consumable);
        builder.AddProduct("id_5", ProductType.Consumable);
        
        UnityPurchasing.Initialize(this, builder);
        
        // Pop then Add swaps the top popup for a waiting indicator; the initialization callbacks
        // pop it again.
        PopUpManager.Pop();
        PopUpManager.Add<WaitingPopUp>();
        // Create a CrossPlatformValidator using the embedded secret data
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), "com.fenmenia.jackpotfishing");
        
    }
    public void OnInitialized(IStoreController controller, IExtensionProvider provider)
    {
        this.controller = controller;
        PopUpManager.Pop();
    }
    
    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        Debug.LogError("Reason "+reason);
        PopUpManager.Pop();
        Error();
    }
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        var receipt = string.Empty;
         
        // The token sits three JSON levels deep: the receipt's Payload, its json field, then
        // purchaseToken.
        var purchaseReceipt = JsonUtility.FromJson<PurchaseReceiptClass>(args.purchasedProduct.receipt);
        var payload = JsonUtility.FromJson<AndroidPayloadJSONClass>(purchaseReceipt.Payload).json;
        receipt = JsonUtility.FromJson<AndroidPurchaseReceiptClass>(payload).purchaseToken;
        
        // Maps the store product id to the shop id the server expects, so id_3 sends "3"; any id
        // other than id_1 to id_4 falls through to "5".
        if (String.Equals(args.purchasedProduct.definition.id, "id_1", StringComparison.Ordinal))
        {
            StartCoroutine(updateGemUser("1",receipt));
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "id_2", StringComparison.Ordinal))
        {
            StartCoroutine(updateGemUser("2",receipt));
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "id_3", StringComparison.Ordinal))
        {
           StartCoroutine(updateGemUser("3",receipt));
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "id_4", StringComparison.Ordinal))
        {
            StartCoroutine(updateGemUser("4",receipt));
        }
        else 
        {
            StartCoroutine(updateGemUser("5",receipt));
        }
        
        
        // Complete is returned as soon as the coroutine starts, before the server replies, so the
        // store finishes the consumable whatever the server answers.
        return PurchaseProcessingResult.Complete;
    }


    IEnumerator updateGemUser(string id_shop, string receipt)
    {
        var postHeader = new Dictionary<string, string>();
        postHeader.Add("Accept","application/json");
        postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);
        PopUpManager.Pop();
        PopUpManager.Add<WaitingPopUp>();
        string url = LinkServer.url+"purchase_gem_verification";
        WWWForm form = new WWWForm();
        form.AddField("shopID", id_shop);
        form.AddField("from","Google");
        form.AddField("token", receipt);
        
        // The yield below suspends the coroutine until the request ends with a response or an
        // error.
        WWW www = new WWW(url, form.data, postHeader);
        
        yield return www;
        if(www.error==null)
        {
            Debug.Log(www.text);
            PopUpManager.Pop();
            var node = JSON.Parse(www.text);
            // The whole Player is replaced: id, gem and loyalty come from the response's data
            // node, and int.Parse throws if any is missing or not numeric, while email, name and
            // token carry over from the previous object.
            JackpotFishing.Player = new User
            {
                PlayerId = int.Parse(node["data"]["UserID"]),
                Gem = int.Parse(node["data"]["GEM"]),
                Loyalty = int.Parse(node["data"]["POIN"]),
                Email = JackpotFishing.Player.Email,
                Name = JackpotFishing.Player.Name,
                Token = JackpotFishing.Player.Token
            };

        }
        else
        {
            Error();
        }
    }


    private void Success()
    {
        PopUpManager.Pop();
        var error = PopUpManager.Add<MessagePopUp>();
        error.Message.text = "Pembelian Gem Sukses";
        error.Ok.onClick.AddListener(() =>
        {
            return;
        });
    }
    MessagePopUp ShowErrorMessage(string error)
    {
        MessagePopUp popUp = PopUpManager.Add<MessagePopUp>();
        popUp.Message.text = "<color=#ff0000>{0}</color> - {1}".With("Error", error);
        return popUp;
    }
    
    private void Error()
    {
        PopUpManager.Pop();
        var error = ShowErrorMessage("Can't Connect To Server");
        // Pressing OK shows the loading object and reloads MainMenu asynchronously.
        error.Ok.onClick.AddListener(() =>
        {
            loading.SetActive(true);
            SceneManager.LoadSceneAsync("MainMenu");
        });
    }
    
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.LogError("Reason "+reason);
        // Only the waiting popup is removed here; the player sees no message.
        PopUpManager.Pop();
    }
    
    public void BuyProduct(string productID)
    {
        buy(productID);
    }

    private void buy(string productID)
    {
        PopUpManager.Pop();
        PopUpManager.Add<WaitingPopUp>();
        Product product = controller.products.WithID(productID);
        
        // If the id is unknown or unavailable, no purchase starts, and the waiting popup added
        // above stays up.
        if (product != null && product.availableToPurchase)
        {
           controller.InitiatePurchase(product); 
        }
    }
    
}
