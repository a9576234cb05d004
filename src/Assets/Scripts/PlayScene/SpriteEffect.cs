/*
 * Short-lived play-scene effects driven by DOTween sequences. ScoreEffect shows a number that
 * floats up with a scale pop, then destroys itself when its sequence ends. WarningFrame blinks a
 * frame plus one icon over each cell of the bottom grid row in an endless loop and plays an alert
 * sound; its tween is killed when the object is destroyed. Both are built from Resources prefabs
 * through a static Create that sets the parent and local position.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace ProjectBB
{
    public class ScoreEffect : MonoBehaviour
	{
        public TextMesh textMesh;
        private Sequence ani;

        /// <summary>
        /// <param name="parent">부모</param>
        /// </summary>
        public static ScoreEffect Create(int score, Vector3 localPos, GameObject parent = null)
        {
            GameObject prefab = Resources.Load("Prefabs/PlayScene/Effect/ScoreEffect") as GameObject;

            ScoreEffect obj = Instantiate(prefab).GetComponent<ScoreEffect>();

            obj.ShowEffect(score, localPos, parent);
            
            return obj;
        }

        public void ShowEffect(int score, Vector3 localPos, GameObject parent)
        {
            textMesh.text = score.ToString();
            
            if (parent != null)
                this.transform.SetParent(parent.transform);

            // Set after parenting, so the position is relative to the parent.
            this.transform.localPosition = localPos;

            ani = DOTween.Sequence();
            // The 0.15-unit rise over 1 s and the 0.25 s punch, inserted at time 0, run together;
            // the callback follows the end, so the effect removes itself about 1 s after creation.
            ani.Append(this.transform.DOBlendableLocalMoveBy(new Vector3(0, 0.15f, 0), 1f));
            ani.Insert(0, transform.DOPunchScale(Vector3.one * 1.05f, 0.25f, 10, 1f));
            ani.AppendCallback(delegate ()
            {
                Destroy(this.gameObject);
            });
        }
    }
        
    public class WarningFrame : MonoBehaviour
	{
        public SpriteRenderer imageRenderer;
        float frameBaseAlpha;
        float iconBaseAlpha;

        Vector3 frameBaseScale = Vector3.one;
        List<SpriteRenderer> iconList = new List<SpriteRenderer>();
        private Sequence ani;

        private WarningFrame()
        {
        }

        /// <summary>
        /// <param name="parent">부모</param>
        /// </summary>
        public static WarningFrame Create(Vector3 localPos, GameObject parent = null)
        {
            GameObject prefab = Resources.Load("Prefabs/PlayScene/Effect/WarningFrame") as GameObject;
            
            WarningFrame obj = Instantiate(prefab).GetComponent<WarningFrame>();
            obj.Init(localPos, parent);

            return obj;
        }

        /// <summary>
        /// Builds one icon per column at GetLocalPosition(x, 13), parented to this frame, and fades
        /// each to 0 after saving its alpha.
        /// </summary>
        private void Init(Vector3 localPos, GameObject parent)
        {
            // 아이콘 list초기화
            for (int posX = 0; posX < PlayField.GRID_SIZE.x; posX++)
            {
                Vector3 iconPos = PlayScene.GetInstance().playField.GetLocalPosition(posX, PlayField.GRID_SIZE.y - 1);

                GameObject iconPrefab = Resources.Load("Prefabs/PlayScene/Effect/WarningIcon") as GameObject;
                SpriteRenderer iconSpriteRenderer = Instantiate(iconPrefab).GetComponent<SpriteRenderer>();
                iconSpriteRenderer.transform.SetParent(this.transform);
                iconSpriteRenderer.transform.localPosition = iconPos;
                // Each icon overwrites this value, so the alpha kept is the last icon's.
                iconBaseAlpha = iconSpriteRenderer.color.a;
                Easy.SetAlpha(iconSpriteRenderer, 0);
                iconList.Add(iconSpriteRenderer);
            }
            // The scale is saved before SetParent, which by default keeps world scale and can
            // change localScale, and is put back afterward.
            frameBaseScale = transform.localScale;


            if (parent != null)
                this.transform.SetParent(parent.transform);

            this.transform.localPosition = localPos;
            this.transform.localScale = frameBaseScale;

            // The frame also starts invisible. Init runs inside Create right after Instantiate,
            // before Unity calls Start, so the saved alphas are ready for the fades.
            frameBaseAlpha = imageRenderer.color.a;
            Easy.SetAlpha(imageRenderer, 0);
        }

        public void Start()
        {
            float fadeTime = 0.18f;

            ani = DOTween.Sequence();

            ani.Append(imageRenderer.DOFade(frameBaseAlpha, fadeTime).SetEase(Ease.Unset));
            foreach (SpriteRenderer sprite in iconList)
            {
                ani.Join(sprite.DOFade(iconBaseAlpha, fadeTime).SetEase(Ease.Unset));
            }

            ani.Append(imageRenderer.DOFade(0, fadeTime).SetEase(Ease.Unset));
            foreach (SpriteRenderer sprite in iconList)
            {
                ani.Join(sprite.DOFade(0, fadeTime).SetEase(Ease.Unset));
            }

            ani.Append(imageRenderer.DOFade(frameBaseAlpha, fadeTime).SetEase(Ease.Unset));
            foreach (SpriteRenderer sprite in iconList)
            {
                ani.Join(sprite.DOFade(iconBaseAlpha, fadeTime).SetEase(Ease.Unset));
            }

            ani.Append(imageRenderer.DOFade(0, fadeTime).SetEase(Ease.Unset));
            foreach (SpriteRenderer sprite in iconList)
            {
                ani.Join(sprite.DOFade(0, fadeTime).SetEase(Ease.Unset));
            }

            // One cycle is two blinks of 0.18 s in and 0.18 s out, then a 0.6 s pause, for 1.32 s
            // in total, repeating forever (-1).
            ani.AppendInterval(0.6f);
            ani.SetLoops(-1);

            // Plays once, not on each loop.
            SoundManager._PlaySE(ACIndex.SE_ALERT);
        }

        /// <summary>
        /// The infinite loop never ends by itself, so it is killed along with the object.
        /// </summary>
        private void OnDestroy()
        {
            if (ani != null)
                ani.Kill();
        }
    }
}
