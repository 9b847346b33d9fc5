/*
 * Instantiates the prefab named after the requested type, parents it under the container when one
 * is found, and pushes it on a static stack that Pop unwinds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.PopUp
{
    /// <summary>
    /// Opens popups from their prefabs under the scene's PopUpContainer, on one stack.
    /// </summary>
    public class PopUpManager
    {
        private static readonly Stack<GameObject> popUps = new Stack<GameObject>();

        public static T Add<T>() where T : Component
        {
            var container = GameObject.Find("PopUp/PopUpContainer") ?? GameObject.Find("PopUpContainer");
            // The prefab must be at Resources PopUp/<type name>, e.g. Add<MessagePopUp>() loads
            // PopUp/MessagePopUp; with no container found it stays at the scene root.
            var popUp = Object.Instantiate(Resources.Load<GameObject>("PopUp/" + typeof(T).Name));
            if (container != null)
            {
                popUp.transform.SetParent(container.transform, false);
            }
            popUps.Push(popUp);
            return popUp.GetComponent<T>();
        }

        public static void Pop()
        {
            // Destroyed popups read as null under Unity's equality and are skipped, so the newest
            // live one is destroyed; an empty stack does nothing.
            while (popUps.Count > 0)
            {
                var popUp = popUps.Pop();
                if (popUp != null)
                {
                    Object.Destroy(popUp);
                    return;
                }
            }
        }
    }
}
