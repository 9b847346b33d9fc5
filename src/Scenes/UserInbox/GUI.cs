/*
 * Holds the inbox screen's header panel, which UserInboxController wires.
 */
using UI;

namespace Scenes.UserInbox
{
    public class GUI : UnityEngine.MonoBehaviour
    {
	    public HeaderPanel HeaderPanel;
    }
}
