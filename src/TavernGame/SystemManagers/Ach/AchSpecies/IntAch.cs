/*
 * Tracks a counter achievement that is active only while the current value is below the win value;
 * it dispatches "AchObject:showAch" when a matching ProfileManager event carries a value at or
 * above that threshold.
 */
using eSavca.Observer;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;

namespace TavernGame.SystemManagers.Ach.AchSpecies
{
  class IntAch : AbstractAch
  {
    private readonly int _winValue;

    public IntAch(int currentIntValue, int winValue, AchTypes eId, out bool active) : base(eId)
    {
      _winValue = -1;

      if (currentIntValue >= winValue)
      {
        active = false;
        return;
      }

      _winValue = winValue;
      ProfileManager.Instance.AddEventListener(OnEventHandler);
      active = true;
    }

    public override void OnEventHandler(object sender, ERespond e)
    {
      // With _winValue 100, Data 99 is ignored and Data 100 dispatches.
      if (e.Type != AchType.ToString() || (int) e.Data < _winValue)
        return;

      DispatchEvent(new ERespond("AchObject:showAch", AchType));
    }
  }
}
