/*
 * Only exposes an OK button; nothing here wires it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class Dialog : MonoBehaviour
    {
        public Button Ok;
    }
}
