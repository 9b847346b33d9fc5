/*
 * Shows one gem-shop offer. Awake finds the Icon, Name and Price children, and Start fills them
 * from the Inspector fields. A purchase goes to the purchaser as "id_" plus this listing's id.
 */
using UnityEngine;
using UnityEngine.UI;

using Utils;


[ExecuteInEditMode]
public class GemListing : MonoBehaviour {

    public Button Buy;

    public Sprite Icon;
    public int    Amount;
    public int    Price;
    public int    id;

    private Image ListingIcon;
    private Text  ListingName;
    private Text  ListingCost;

    public Purchaser purchaser;

    void Awake()
    {
        ListingIcon = transform.Find("Icon").GetComponent<Image>();
        ListingName = transform.Find("Name").GetComponent<Text>();
        ListingCost = transform.Find("Price").GetComponent<Text>();
    }

    void Start()
    {
        Refresh();
    }

    void Refresh()
    {
        ListingIcon.sprite = Icon;
        ListingName.text = "{0} GEMS".With(Amount);

        // Splits the price into thousands and a remainder for a dotted display. For example, Price
        // 15000 gives k 15 and p 0, so "IDR 15.000". Price 2500 gives k 2 and p 500, so "IDR
        // 2.500".
        var k = Mathf.FloorToInt(Price / 1000);
        var p = Price - k * 1000;

        ListingCost.text = "IDR {0}.{1:000}".With(k, p);
    }

    public void OnClick()
    {
        Buy.onClick.AddListener(() => Clicked());
    }
    
    void Clicked()
    {
        purchaser.BuyProduct("id_" + id );
    }
}
