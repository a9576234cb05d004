/*
 * Shows a popup instantiated from a Resources prefab, registers the caller's close callback before
 * showing it, and closes it through ClosePopup once SHOW_DURATION seconds have passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace ProjectBB
{
    public class StartPopup : BasePopup
    {
        public const float SHOW_DURATION = 2f;
        
        private StartPopup() { }

        public static StartPopup Create(Action closeCallback = null)
        {
            StartPopup popup = (Instantiate(Resources.Load("Prefabs/PlayScene/StartPopup")) as GameObject).GetComponent<StartPopup>();
            popup.SetCloseCallback(closeCallback);
            popup.ShowPopup();
            return popup;
        }

        public override void ShowPopup()
        {
            base.ShowPopup();


            StartCoroutine(WaitAndClose());
        }

        IEnumerator WaitAndClose()
        {
            // WaitForSeconds runs on scaled time, so the popup stays open while Time.timeScale is
            // 0.
            yield return new WaitForSeconds(SHOW_DURATION);

            ClosePopup();
        }
    }
}
