/*
 * Sets the info window's title to localized string 180 and its description to string 191 wrapped
 * at width 30. The texts are set before _AInfoBase.Initialize takes over.
 */
using System;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Info
{
    public class InfoBench : _AInfoBase
    {
        public override void Initialize(eSavca.Observer.Pack dataPack, Action callOnOk)
        {
            TitleMess.text = LocalizatorManager.Instance.GetString(180);
            DescriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(191), 30);
            base.Initialize(dataPack, callOnOk);
        }

    }
}
