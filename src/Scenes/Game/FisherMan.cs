/*
 * Forwards the ThrowBobber and FinishCasting calls to UnityEvents assigned in the inspector, so
 * other objects can react to each stage of the fisherman's cast.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Scenes.Game
{
    public class FisherMan : MonoBehaviour
    {
        public UnityEvent OnThrowBobber;
        public UnityEvent OnFinishCasting;

        public void ThrowBobber()
        {
            OnThrowBobber.Invoke();
        }

        public void FinishCasting()
        {
            OnFinishCasting.Invoke();
        }
    }
}
