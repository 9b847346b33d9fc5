using UnityEngine;
using UnityEngine.UI;
using Scenes.TournamentList;

public class CalenderDate : MonoBehaviour
{
    public Button      button;
    public string      date;
    public string      date2;
    private GameObject word;
    
    void Start()
    {
        button.onClick.AddListener(KlikButton);
        word = GameObject.Find("World");
    }
    
    private void KlikButton()
    {
        word.GetComponent<TournamentController>().onClickFromCalenderDate(date, date2);
    }
}
