/*
 * Shows one inbox entry. SetData fills the message text and a bonus panel that shows either a gem
 * amount or a point amount. OnClick asks the inbox controller singleton to claim the entry by its
 * id.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InboxMessage : MonoBehaviour
{
	public Button Claim;
	public GameObject Gem, Poin, BonusPanel;
	public int Price;
	public string Message;
	public int id;
	public Text ListingMessage, ListingBonus;

	public void SetData(int cid, string cmessage, int cpoin, int cgem)
	{
		id = cid;
		Message = cmessage;
		ListingMessage.text = Message;

		BonusPanel.SetActive(true);
		// Gems take priority. With cgem 5 and cpoin 10, only the gem icon and "5" show. If both
		// are zero or negative, the whole bonus panel is hidden and Price keeps its earlier value.
		if (cgem > 0)
		{
			Price = cgem;
			ListingBonus.text = Price.ToString();
			Gem.SetActive(true);
			Poin.SetActive(false);
		}
		else if (cpoin > 0)
		{
			Price = cpoin;
			ListingBonus.text = Price.ToString();
			Gem.SetActive(false);
			Poin.SetActive(true);

		}
		else
		{
			BonusPanel.SetActive(false);
		}
	}

	public void OnClick()
	{
		Scenes.UserInbox.UserInboxController.Instance.DoClaimInbox(id);
	}



}
