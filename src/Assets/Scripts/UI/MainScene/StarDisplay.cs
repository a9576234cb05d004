/*
 * Shows the total star count from DataManager; the cached amount starts at −1 so the first call
 * always writes the text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB
{
    public class StarDisplay : MonoBehaviour
    {
		public Text amountText;

		private int amount = -1;

        public void SetAmount()
        {
            int starAmount = DataManager.GetInstance().GetTotalStageStar();
			if (amount == starAmount) return;

            this.amount = starAmount;
            this.amountText.text = this.amount.ToString();
        }
    }
}
