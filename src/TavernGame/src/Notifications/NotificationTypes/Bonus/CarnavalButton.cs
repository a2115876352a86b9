/*
 * A three-state button whose BlockBtn also toggles an inactive overlay sprite, shown while the
 * button is blocked and hidden when it is released.
 */
using System;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TavernGame.src.Notifications.NotificationTypes.Bonus
{
   internal class CarnavalButton : ThreeStates_Button
   {

      [SerializeField] private SpriteRenderer _inactiveState;
      [SerializeField] private SpriteRenderer[] _hearts;

      public void BlockBtn(bool val = true)
      {
         base.BlockBtn(val);
         _inactiveState.enabled = val;
      }

   }
}
