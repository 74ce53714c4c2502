/*
 * Sells a pack of retries for coins. The pack size and price come from ConfigurationManager, with
 * fallbacks of 10 retries and 500 coins when a setting is -1. MainButton asks AMPWFHandler whether
 * the price can be taken, adds the retries to AMPWFStatistics.retries and then calls the success
 * or failure callback that the caller set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AMPWF
{
    public class BuyRetriesWindowControl : WindowControl
    {
        public Action OnSuccessEvent;
        public Action OnFailedEvent;
        public void Init()
        {
            if (isInitialized)
            {
                return;
            }

            base.Init();

            isInitialized = true;
        }

        public Text upgradeLabel, costLabel;

        public void Show()
        {
            Init();
            if (!base.Show())
            {
                return;
            }

            // Example: a pack amount of 5 shows "5x RETRY", while -1 shows "10x RETRY".
            upgradeLabel.text = ((ConfigurationManager.retriesPackAmount != -1) ? ConfigurationManager.retriesPackAmount.ToString() : 10.ToString()) + "x RETRY";
            costLabel.text = ((ConfigurationManager.retriesPackPrice != -1) ? ConfigurationManager.retriesPackPrice.ToString() : 500.ToString());
        }

        public void MainButton()
        {
            // The price checked here uses the same fallback as the label, so the player is charged
            // what was shown.
            if (AMPWFHandler.OnCanTakeCoins((ConfigurationManager.retriesPackPrice != -1) ? ConfigurationManager.retriesPackPrice : 500).Value)
            {
                AMPWFStatistics.retries += (ConfigurationManager.retriesPackAmount != -1) ? ConfigurationManager.retriesPackAmount : 10;
                // MainButton never hides the window; closing it after a purchase is left to the
                // callbacks.
                if (OnSuccessEvent != null)
                    OnSuccessEvent();
            }
            else
            {
                if (OnFailedEvent != null)
                    OnFailedEvent();
            }
        }

        public void CloseButton()
        {
            Hide();
        }

        public void setOnSuccessEvent(Action action)
        {
            OnSuccessEvent = action;
        }

        public void setOnFailedEvent(Action action)
        {
            OnFailedEvent = action;
        }
    }
}
