/*
 * A component with no fields or behaviour, in the gacha scene namespace.
 */
using UnityEngine;

namespace Scenes.Gacha
{
    public class GachaPiece : MonoBehaviour
    {
    }
}
