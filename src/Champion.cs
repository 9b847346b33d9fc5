/*
 * Holds the two text fields of one prize row, filled by the room detail screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Champion : MonoBehaviour {

    public Text prize;

    public Text value;
    
}
