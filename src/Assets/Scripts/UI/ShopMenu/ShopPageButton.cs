/*
 * Covers the tab button with screenImage whenever its toggle is off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ProjectBB
{
	public class ShopPageButton : MonoBehaviour
	{
		public Image screenImage;

		public void SetToggle(bool onFlag)
		{
			screenImage.gameObject.SetActive(!onFlag);
		}
	}
}
