/*
 * A loyalty-scene component with no fields and no code of its own.
 */
using UnityEngine;

namespace Scenes.Loyalty
{
    public class LoyaltyItem : MonoBehaviour
    {
    }
}
