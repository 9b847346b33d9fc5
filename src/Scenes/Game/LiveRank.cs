/*
 * A game-scene component that holds no fields and runs no code.
 */
using UnityEngine;

namespace Scenes.Game
{
    public class LiveRank : MonoBehaviour
    {
    }
}
