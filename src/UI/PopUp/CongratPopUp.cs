using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.PopUp
{
    /// <summary>
    /// Shows a gacha prize; closing it sets "DESTROY_CON", on which GachaController reloads the
    /// spins.
    /// </summary>
    public class CongratPopUp : MonoBehaviour
    {
        public Text Message;
        public Button Close;

        private void Awake()
        {
            Close.onClick.AddListener(() =>
            {
                PlayerPrefs.SetInt("DESTROY_CON", 1);
                Destroy(gameObject);
            });
        }

        public void SetTextPrize(string count, string type, bool isDaily)
        {
            Message.text = "Congratulation ! You Got {0} {1}".With(count, type);
        }
    }
}
