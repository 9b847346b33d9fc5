/*
 * Represents one redeemable item in a point list. Its fields hold the item's id, title, cost and
 * required points, and the Enter button starts the redemption. ShowRoom compares the player's
 * loyalty with the required points. After confirmation, hit posts a tp_transaction request with
 * the bearer token, and on success GetLastData fetches the updated balances and replaces
 * JackpotFishing.Player. No result is shown directly: every outcome is written to PlayerPrefs
 * under LAGI_PURCHASE and LAGI_PURCHASE_TEXT.
 */
using System;
using Backend.Models;
using Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UI.PopUp;
using Core;
using Core.Models;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;

namespace Scenes.TournamentList
{
    public class PointListEntry : MonoBehaviour
    {
        #region Variables
        public string PointID;
        public Text PointTitle;
        public Text PointCoin;
        public string PointBanner;
        public string PointURL;
        public string PointCost;
        public string Poin;
        public Image Banner;

        public Button Enter;

        #endregion

        #region Behaviours
        public void OnDiKlik()
        {
            // Each call adds another listener, so calling OnDiKlik twice makes one click run
            // ShowRoom twice. Enter does nothing until this has been called.
            Enter.onClick.AddListener(() => { ShowRoom(); });
        }
        private void ShowRoom()
        {
            // Poin is parsed here, and int.Parse throws on empty or non-numeric text. An equal
            // balance is enough: Loyalty 500 with Poin "500" passes.
            if (JackpotFishing.Player.Loyalty >= int.Parse(Poin))
            {
                var popup = PopUpManager.Add<ConfirmationPopup>();
                popup.SetMessage("Yakin untuk menukar poin?");
                // The confirmation is popped before hit adds its WaitingPopUp, which the later Pop
                // calls then remove.
                popup.Ok.onClick.AddListener(() => { PopUpManager.Pop(); StartCoroutine(hit()); });
            }
            else
            {
                // Not enough points shows no popup here; only the flags are set.
                PlayerPrefs.SetInt("LAGI_PURCHASE", 1);
                PlayerPrefs.SetString("LAGI_PURCHASE_TEXT", "Poin Tidak Mencukupi");
            }
        }
        private IEnumerator hit()
        {
            PopUpManager.Add<WaitingPopUp>();

            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Accept", "application/json");
            postHeader.Add("Content-Type", "application/x-www-form-urlencoded");
            postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);
            string url = LinkServer.url + "tp_transaction";
            WWWForm form = new WWWForm();
            form.AddField("product_id", PointID);
            form.AddField("cost", PointCost);
            form.AddField("poin", Poin);
            form.AddField("product_title", PointTitle.text);
            // The body is sent as raw form bytes together with the explicit headers, so the
            // Content-Type is set by hand above to match those bytes.
            var www = new WWW(url, form.data, postHeader);
            yield return www;
            if (www.error == null)
            {
                
                Debug.Log(www.text);
                var jsonData = SimpleJSON.JSON.Parse(www.text);

                // The status is stored in PlayerPrefs and then compared as the string "1"; any
                // other value takes the failure branch.
                PlayerPrefs.SetString("SIMPAN", jsonData["status"]);
                if (PlayerPrefs.GetString("SIMPAN") == "1")
                {
                    
                    PlayerPrefs.SetString("URL_HABIS_TRANSAKSI", jsonData["data"]["url"]);
                    // The WaitingPopUp stays open on this path until GetLastData pops it when its
                    // own request finishes. An empty poin is sent.
                    StartCoroutine(GetLastData(string.Empty, jsonData["message"]));

                }
                else
                {
                    PopUpManager.Pop();
                    PlayerPrefs.SetString("URL_HABIS_TRANSAKSI", string.Empty);
                    PlayerPrefs.SetInt("LAGI_PURCHASE", 1);
                    PlayerPrefs.SetString("LAGI_PURCHASE_TEXT", "Transaksi Gagal");
                }
                
            }
            else
            {
                PopUpManager.Pop();
                PlayerPrefs.SetInt("LAGI_PURCHASE", 1);
                PlayerPrefs.SetString("LAGI_PURCHASE_TEXT", "Gagal");
            }
        }
        private IEnumerator GetLastData(string poin, string msg)
        {
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Accept", "application/json");
            postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);
            string url = LinkServer.url + "get_last_data";
            WWWForm form = new WWWForm();
            form.AddField("poin", poin);
            var www = new WWW(url, form.data, postHeader);
            yield return www;
            if (www.error == null)
            {
                PopUpManager.Pop();
                var jsonData = SimpleJSON.JSON.Parse(www.text);
                Backend.Models.User user = new Backend.Models.User();
                // Only the id, gems and loyalty come from the response. Email, name and token are
                // copied from the current player before the new User replaces it.
                user.PlayerId = int.Parse(jsonData["data"]["UserID"]);
                user.Gem = int.Parse(jsonData["data"]["GEM"]);
                user.Loyalty = int.Parse(jsonData["data"]["POIN"]);
                user.Email = JackpotFishing.Player.Email;
                user.Name = JackpotFishing.Player.Name;
                user.Token = JackpotFishing.Player.Token;
                JackpotFishing.Player = user;
                PlayerPrefs.SetInt("LAGI_PURCHASE", 1);
                // The server message and the stored transaction URL are joined with a newline; for
                // example, "OK" and "u" become "OK\nu".
                PlayerPrefs.SetString("LAGI_PURCHASE_TEXT", msg+"\n"+ PlayerPrefs.GetString("URL_HABIS_TRANSAKSI"));
            }
            else
            {
                // On error the player is left unchanged and no LAGI_PURCHASE flag is set.
                PopUpManager.Pop();
            }
        }
        #endregion
    }
}
