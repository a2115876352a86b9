/*
 * Sets the customer info window's texts from localized strings: the title from 174, the
 * description from 185 wrapped at 49, and the two lines from 197 and 198 wrapped at 23. The
 * description's TextBounds is then recalculated for the new text before _AInfoCustomer.Initialize
 * runs.
 */
using System;
using Assets.Scripts.Common.Unity.Utils;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Info
{
    public class InfoKid : _AInfoCustomer
    {
        public override void Initialize(eSavca.Observer.Pack dataPack, Action callOnOk)
        {
            TitleMess.text = LocalizatorManager.Instance.GetString(174);
            DescriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(185), 49);
            Line1Mess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(197), 23);
            Line2Mess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(198), 23);
            DescriptionMess.GetComponent<TextBounds>().Recalculate();
            base.Initialize(dataPack, callOnOk);
        }
    }
}
