/*
 * Sets the title to localized string 154 and the description to string 155, without word wrapping,
 * then hands off to _AInfoBase.Initialize.
 */
using System;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Info
{
    class InfoMess : _AInfoBase
    {
        public override void Initialize(eSavca.Observer.Pack dataPack, Action callOnOk)
        {
            TitleMess.text = LocalizatorManager.Instance.GetString(154);
            DescriptionMess.text = LocalizatorManager.Instance.GetString(155);
            base.Initialize(dataPack, callOnOk);
        }

    }
}
