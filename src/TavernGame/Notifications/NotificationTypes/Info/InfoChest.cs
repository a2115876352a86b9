/*
 * Sets the title to localized string 348 and the description to string 347 wrapped at width 25.
 * The title's TextBounds is then reset and recalculated, so the bounds match the new text before
 * _AInfoBase.Initialize runs.
 */
using System;
using Assets.Scripts.Common.Unity.Utils;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Info
{
    public class InfoChest : _AInfoBase
    {
        public override void Initialize(eSavca.Observer.Pack dataPack, Action callOnOk)
        {
            TitleMess.text = LocalizatorManager.Instance.GetString(348);
            DescriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(347), 25);
            TitleMess.GetComponent<TextBounds>().ResetAndRecalculate();
            base.Initialize(dataPack, callOnOk);
        }
    }
}
