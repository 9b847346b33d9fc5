/// <summary>
/// The store receipt's shapes that Purchaser reads through JsonUtility.
/// </summary>
[System.Serializable]
public class PurchaseReceiptClass
{
    public string Payload;
}

[System.Serializable]
public class AndroidPayloadJSONClass
{
    public string json;
}

[System.Serializable]
public class AndroidPurchaseReceiptClass
{
    public string purchaseToken;
}
