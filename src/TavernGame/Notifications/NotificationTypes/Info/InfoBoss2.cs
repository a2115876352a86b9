/*
 * Sets the info window's title to localized string 178 and its description to string 189 wrapped
 * at width 27. The texts are set before _AInfoBase.Initialize takes over.
 */
using System;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Info
{
    public class InfoBoss2 : _AInfoBase
    {
        public override void Initialize(eSavca.Observer.Pack dataPack, Action callOnOk)
        {
            TitleMess.text = LocalizatorManager.Instance.GetString(178);
            DescriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(189), 27);
            base.Initialize(dataPack, callOnOk);
        }
    }
}
