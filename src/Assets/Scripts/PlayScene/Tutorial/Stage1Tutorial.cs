/*
 * Plays a looping hint in which a hand sprite appears over one playField position, slides
 * horizontally to another and fades out, then repeats. The loop runs until DestroyTutorial fades
 * the hand and destroys the object. Create must assign playField before ShowTutorial runs, because
 * both positions are read from it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB
{
    public class Stage1Tutorial : TutorialObject
    {
        public SpriteRenderer handImage;

        PlayField playField;
        Sequence ani;

        public static Stage1Tutorial Create(PlayField playField)
        {
            Stage1Tutorial tutorialObj = (Instantiate(Resources.Load("Prefabs/PlayScene/Tutorial/Stage1Tutorial")) as GameObject).GetComponent<Stage1Tutorial>();
            tutorialObj.playField = playField;
            tutorialObj.ShowTutorial();
            return tutorialObj;
        }

        public override void ShowTutorial()
        {
            Vector3 startPos = playField.GetLocalPosition(5, 7);
            Vector3 endPos = playField.GetLocalPosition(9, 7);

            // SetParent keeps the world position, so the local scale and position are reset to put
            // the root at playField's origin with unit scale, sharing its local space.
            transform.SetParent(playField.gameObject.transform);
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;

            handImage.transform.localPosition = startPos;
            handImage.SetAlpha(0.0f);
            handImage.transform.localScale = Vector3.one * 1.5f;

            ani = DOTween.Sequence();
            // One cycle lasts 1.8 s: 0.2 s growing from 1.5 to 1 scale while fading in (inserted
            // at time 0 so both run together), 1.5 s moving along x only, and 0.1 s fading out;
            // the callback then restores the start pose and SetLoops(-1) repeats forever.
            ani.Append(handImage.transform.DOScale(1.0f, 0.2f).SetEase(Ease.OutSine));
            ani.Insert(0.0f, handImage.DOFade(1.0f, 0.2f).SetEase(Ease.OutSine));
            ani.Append(handImage.transform.DOLocalMoveX(endPos.x, 1.5f).SetEase(Ease.InOutSine));
            ani.Append(handImage.DOFade(0.0f, 0.1f).SetEase(Ease.InSine));
            ani.AppendCallback(() =>
            {
                handImage.transform.localPosition = startPos;
                handImage.SetAlpha(0.0f);
                handImage.transform.localScale = Vector3.one * 1.5f;
            });

            ani.SetLoops(-1);
        }

        public override void DestroyTutorial()
        {
            // ani is null if ShowTutorial never ran. Kill(false) stops the loop where it is, so
            // the hand fades out from its current alpha over 0.1 s before the object is destroyed.
            if (ani != null)
                ani.Kill(false);

            var ani2 = DOTween.Sequence();
            ani2.Append(handImage.DOFade(0.0f, 0.1f));
            ani2.AppendCallback(() =>
            {
                Destroy(gameObject);
            });
        }
    }
}
