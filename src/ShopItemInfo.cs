/*
 * Defines a MonoBehaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopItemInfo : MonoBehaviour
{
	void Start()
    {
        
    }

    void Update()
    {
        
    }
}
