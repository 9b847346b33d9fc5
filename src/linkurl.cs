/*
 * tpUrl opens a fixed web page in the platform's browser through Application.OpenURL.
 */
using UnityEngine;

public class linkurl : MonoBehaviour
{
    public void tpUrl()
    {
        Application.OpenURL("http://www.pointspartner.example");
    }
}
