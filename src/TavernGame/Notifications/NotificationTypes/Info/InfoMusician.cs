/*
 * Sets the info window's title to localized string 181 and its description to string 192 wrapped
 * at width 30. The texts are set before _AInfoBase.Initialize takes over.
 */
using System;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Info
{
    public class InfoMusician : _AInfoBase
    {

        public override void Initialize(eSavca.Observer.Pack dataPack, Action callOnOk)
        {
            TitleMess.text = LocalizatorManager.Instance.GetString(181);
            DescriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(192), 30);
            
            base.Initialize(dataPack, callOnOk);
        }
    }
}
