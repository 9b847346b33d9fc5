/*
 * A calendar button that, when clicked, hands its two date strings to the TournamentController on
 * the object named "World", which is looked up once in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using Scenes.TournamentList;

public class CalenderDate : MonoBehaviour
{
    public Button      button;
    public string      date;
    public string      date2;
    private GameObject world;
    
    void Start()
    {
        button.onClick.AddListener(KlikButton);
        world = GameObject.Find("World");
    }
    
    private void KlikButton()
    {
        world.GetComponent<TournamentController>().onClickFromCalenderDate(date, date2);
    }
}
