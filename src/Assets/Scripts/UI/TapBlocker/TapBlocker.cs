/*
 * Popup with a screen image and a loading icon that spins until StopLoadingAni kills the tween and
 * hides the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB
{
	public class TapBlocker : BasePopup
	{
		public Image screenImage;
		public Image loadingIcon;

		private Sequence iconAni;

		private TapBlocker() { }

		public static TapBlocker Create()
		{
			GameObject viewObject = Instantiate(Resources.Load("Prefabs/Common/TapBlocker")) as GameObject;
			TapBlocker newPopup = viewObject.GetComponent<TapBlocker>();
			newPopup.Init();
			newPopup.ShowPopup();
			return newPopup;
		}

		public void Init()
		{
			// Kills any earlier sequence, so a repeated Init does not stack rotations.
			if (iconAni != null)
				iconAni.Kill();

			iconAni = DOTween.Sequence();
			// Adds 360 degrees of local Z rotation over one second, and SetLoops(-1) repeats it
			// without end.
			iconAni.Append(loadingIcon.transform.DOBlendableLocalRotateBy(new Vector3(0.0f, 0.0f, 360.0f), 1.0f, RotateMode.LocalAxisAdd));
			iconAni.SetLoops(-1);
		}

		public void StopLoadingAni()
		{
			if (iconAni != null)
				iconAni.Kill();

			iconAni = null;
			loadingIcon.gameObject.SetActive(false);
		}
	} // class TapBlocker
}
