/*
 * Exposes the room list scene's header panel and content container to the inspector.
 */
using UI;
using UnityEngine;

namespace Scenes.TournamentRoomList
{
    public class GUI : MonoBehaviour
    {
        public HeaderPanel HeaderPanel;

        public RectTransform Content;
    }
}
