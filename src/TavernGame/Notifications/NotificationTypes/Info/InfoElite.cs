/*
 * Sets the customer info window's texts from localized strings: the title from 176, the
 * description from 187 wrapped at 47, and the two extra lines from 201 and 202 wrapped at 23.
 * _AInfoCustomer.Initialize runs last.
 */
using System;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Info
{
    public class InfoElite : _AInfoCustomer
    {
        public override void Initialize(eSavca.Observer.Pack dataPack, Action callOnOk)
        {
            TitleMess.text = LocalizatorManager.Instance.GetString(176);
            DescriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(187), 47);
            Line1Mess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(201), 23);
            Line2Mess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(202), 23);
            base.Initialize(dataPack, callOnOk);
        }
    }
}
