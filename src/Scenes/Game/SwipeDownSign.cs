/*
 * Plays a looping swipe-down hint only while enabled. Awake builds one paused sequence, OnEnable
 * rewinds and plays it, OnDisable pauses it, and OnDestroy kills it.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace Scenes.Game
{
    public class SwipeDownSign : MonoBehaviour
    {
        private Image imgHand;
        private Image imgLabel;

        private Sequence swiping;

        private void Awake()
        {
            imgHand = transform.Find("Hand").GetComponent<Image>();
            imgLabel = transform.Find("SignLabel").GetComponent<Image>();

            // Both tweens are inserted at time 0, so the hand and the label slide together to
            // anchored (0,-400) over one second, then jump back and repeat forever. Pause stops it
            // from running before OnEnable.
            swiping = DOTween.Sequence().Insert(0, imgHand.rectTransform.DOAnchorPos(new Vector2(0, -400), 1, false))
                                        .Insert(0, imgLabel.rectTransform.DOAnchorPos(new Vector2(0, -400), 1, false))
                                        .SetLoops(-1, LoopType.Restart)
                                        .Pause();
        }

        private void OnEnable()
        {
            swiping.Restart(true);
            swiping.Play();
        }

        private void OnDisable()
        {
            swiping.Pause();
        }

        private void OnDestroy()
        {
            swiping.Kill();
        }
    }
}
