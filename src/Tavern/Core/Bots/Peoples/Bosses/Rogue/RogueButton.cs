/*
 * Clickable 3D target for the rogue boss. Entering or hovering sets the highlight colour from
 * whether the boss state is ready and the garcon's state fits it. Hovering also asks the current
 * state to call its secondary objects, and a click adds the boss to the garcon's targets. It
 * answers "VerifySecondaryIdentity" queries through the event's callback.
 */
using System;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Garcon.GarconStates;
using Tavern.Core.HighlightingSystem.View3D;
using eSavca.Observer;

namespace Tavern.Core.Bots.Peoples.Bosses.Rogue
{
  public class RogueButton : _AButton3DRoom
  {
    /// <summary>
    /// The mouse handlers and DecideColorHighlight use Boss and Garcon without null checks, so both
    /// must be assigned first.
    /// </summary>
    public RogueBehaviour Boss { private get; set; }
    public GarconBehaviour Garcon { private get; set; }

    protected override void OnEventHandler(object sender, ERespond e)
    {
      switch (e.Type)
      {
          // Parameters are [source type, type to check, count]. A query from the rogue iterator
          // about a dish gets true only when the count is 0. Queries from other sources get false.
          // A rogue-iterator query about another type gets no answer.
          case "VerifySecondaryIdentity":
            var messPack = (Pack)e.Data;
            var messParams = ((object[])messPack.Parameters);
            var fromObject = messParams[0];
            if (fromObject == typeof(IGRogueBossIterator))
            {
              var objTypeToCheck = messParams[1];
              if (objTypeToCheck == typeof(IGDishIterator))
              {
                ((Action<object>)e.MethOut)((int)messParams[2] == 0);
                return;
              }
            }
            else
            {
              ((Action<object>)e.MethOut)(false);
            }
            break;
      }
    }


    void DecideColorHighlight()
    {
      // Both the current and the previous boss state go to the garcon check, so it can see the
      // previous state while the boss is in anger.
      if ((Boss.CurrentState as _ARogueStates).IsReadyForIteration() && (Garcon.CurrentState as _AGarconState).FitRogueBossNeeds(Boss.CurrentState as _ARogueStates, Boss.PreviousState as _ARogueStates))
        HighlightColor = Settings.ColorReadyToIteractWithGarcon;
      else
        HighlightColor = Settings.ColorNotReadyToIteractWithGarcon;
    }

    public override void OnMouseButtonDown()
    {
    }

    public override void OnMouseButtonClick()
    {
      Garcon.AddTarget(Boss);
    }

    public override void OnMouseOverObject()
    {
      DecideColorHighlight();

      (Boss.CurrentState as _ARogueStates).CallSecondObjects(); 

    }

    public override void OnMouseEnterObject()
    {
      DecideColorHighlight();
    }

    public override void OnMouseExitObject()
    {
    }

    /// <summary>
    /// Registers the event handler and the listener for secondary highlighting; both must be in
    /// place before queries arrive.
    /// </summary>
    public override void Init_AButton3D()
    {
      AddEventListener(OnEventHandler);
      SetListenerForSecHightlightingCall();
    }
  }
}
