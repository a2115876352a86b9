/*
 * Tracks an achievement made of boolean flags: it counts the flags still false, listens to
 * ProfileManager, and dispatches "AchObject:showAch" with its type once enough matching events
 * arrive.
 */
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;

namespace TavernGame.SystemManagers.Ach.AchSpecies
{
  class BoolAch : AbstractAch
  {
    private int _counter;

    public BoolAch(List<bool> _varsToListen, AchTypes eId, out bool active) : base(eId)
    {
      _counter = 0;

      // True when at least one flag is still false; an all-true or empty list returns inactive
      // without subscribing.
      bool areAllCompleted = _varsToListen.Any(item => !item);
      if (!areAllCompleted)
      {
        active = false;
        return;
      }

      // Counts the false flags; a single false flag leaves 1, so the first event fires.
      foreach (bool flag in _varsToListen.Where(item => !item))
        _counter ++;

      ProfileManager.Instance.AddEventListener(OnEventHandler);
      active = true;
    }

    /// <summary>
    /// Each event named after AchType decrements the counter, and at zero or below it dispatches on
    /// every matching event.
    /// </summary>
    public override void OnEventHandler(object sender, ERespond e)
    {
      var type = e.Type;

      if (type != AchType.ToString())
        return;

      _counter--;
      if(_counter <= 0)
        DispatchEvent(new ERespond("AchObject:showAch", AchType));
    }
  }
}
