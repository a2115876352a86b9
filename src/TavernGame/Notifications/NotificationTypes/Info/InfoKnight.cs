/*
 * Sets the customer info window's texts from localized strings: the title from 175, the
 * description from 186 wrapped at 47, and the two lines from 199 and 200 wrapped at 23.
 * _AInfoCustomer.Initialize runs last.
 */
using System;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Info
{
    public class InfoKnight : _AInfoCustomer
    {
        public override void Initialize(eSavca.Observer.Pack dataPack, Action callOnOk)
        {
            TitleMess.text = LocalizatorManager.Instance.GetString(175);
            DescriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(186), 47);
            Line1Mess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(199), 23);
            Line2Mess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(200), 23);
            base.Initialize(dataPack, callOnOk);
        }

    }
}
