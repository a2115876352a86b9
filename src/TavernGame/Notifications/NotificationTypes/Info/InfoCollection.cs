/*
 * Sets the info window's title to localized string 182 and its description to string 193 wrapped
 * at width 25. The texts are set before _AInfoBase.Initialize takes over.
 */
using System;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Info
{
    public class InfoCollection : _AInfoBase
    {
        public override void Initialize(eSavca.Observer.Pack dataPack, Action callOnOk)
        {
            TitleMess.text = LocalizatorManager.Instance.GetString(182);
            DescriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(193), 25);
            base.Initialize(dataPack, callOnOk);
        }
    }
}
