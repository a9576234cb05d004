/*
 * Shows a looping hint over a control bar. A hand image scales down and fades in, a bar handle
 * swings left and right, then both are hidden and reset before the loop repeats. Create
 * instantiates the prefab, stores the control bar and starts the loop. DestroyTutorial kills that
 * loop, fades both images out over 0.1 seconds and then destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB
{
	public class Stage2Tutorial : TutorialObject
	{
		public Image handImage;
		public Image barHandleImage;
		private GameObject controlBar;
		private Sequence ani;

		/// <summary>
		/// controlBar is assigned before ShowTutorial runs because ShowTutorial parents this object
		/// under it.
		/// </summary>
		public static Stage2Tutorial Create (GameObject controlBar)
		{
			var c = (Instantiate (Resources.Load ("Prefabs/PlayScene/Tutorial/Stage2Tutorial")) as GameObject).GetComponent<Stage2Tutorial> ();
			c.controlBar = controlBar;
			c.ShowTutorial ();
			return c;
		}

		public override void ShowTutorial ()
		{
			float width = 75;
			float leftPos = width * -1;
			float rightPos = width;

			// The base alpha and scale are read before they are overwritten below, so the looping
			// callbacks can restore them on every pass.
			var barHandleBaseAlpha = barHandleImage.color.a;
			var handImageBaseScale = handImage.transform.localScale;

			transform.SetParent (controlBar.gameObject.transform);
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;

			barHandleImage.SetAlpha (0f);
			handImage.SetAlpha (0f);
			handImage.transform.localScale = handImageBaseScale * 1.5f;

			float appearDelay = 0.2f;
			float moveDuration = 1f;
			float disappearDuration = 0.1f;

			// One pass runs as follows. From 0 to 0.2 s the hand shrinks from 1.5x to its base
			// scale while fading in, because Insert at 0 overlaps the two tweens. The handle then
			// appears and moves to x = -75 over 1 s, to +75 over 2 s and back to -75 over 2 s. It
			// is hidden, and the hand fades out over 0.1 s, for about 5.3 s in all.
			ani = DOTween.Sequence ();
			ani.Append (handImage.transform.DOScale (handImageBaseScale, appearDelay).SetEase (Ease.OutSine));
			ani.Insert (0, handImage.DOFade (1f, appearDelay).SetEase (Ease.OutSine));
			ani.AppendCallback (() => {
				barHandleImage.SetAlpha (barHandleBaseAlpha);
			});
			ani.Append (barHandleImage.transform.DOLocalMoveX (leftPos, moveDuration).SetEase (Ease.InOutSine));
			// This move spans the full 150 units (from -75 to +75), so it gets twice the duration
			// to keep the same pace as the first half-swing.
			ani.Append (barHandleImage.transform.DOLocalMoveX (rightPos, moveDuration * 2).SetEase (Ease.InOutSine));
			ani.Append (barHandleImage.transform.DOLocalMoveX (leftPos, moveDuration * 2).SetEase (Ease.InOutSine));
			ani.AppendCallback (() => {
				barHandleImage.SetAlpha (0f);
			});
			ani.Append (handImage.DOFade (0f, disappearDuration).SetEase (Ease.InSine));
			// The handle's x is not reset here, but it ends each pass at -75, so the first move of
			// the next pass covers no distance.
			ani.AppendCallback (() => {
				barHandleImage.SetAlpha (0f);
				handImage.SetAlpha (0f);
				transform.localPosition = Vector3.zero;
				handImage.transform.localScale = handImageBaseScale * 1.5f;
			});
			// A loop count of -1 repeats the sequence until DestroyTutorial kills it.
			ani.SetLoops (-1);
		}

		public override void DestroyTutorial ()
		{
			if (ani != null)
			{
				ani.Kill ();
			}

			// A separate sequence is used so the fade-out still runs after ani has been killed.
			var s = DOTween.Sequence ();
			s.Append (handImage.DOFade (0f, 0.1f));
			s.Insert (0f, barHandleImage.DOFade (0f, 0.1f));
			s.AppendCallback (() => {
				Destroy (gameObject);
			});
		}
	}
}
