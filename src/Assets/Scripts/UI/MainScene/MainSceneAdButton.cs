/*
 * Sets the ad button's label to 10, the ruby reward OnAdButton grants.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB
{
    public class MainSceneAdButton : MonoBehaviour
    {
        public Text rubyAmount;

        public void Awake()
        {
            this.rubyAmount.text = 10.ToString();
        }

    }
}
