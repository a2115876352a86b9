/*
 * Base class for the boss's states; it holds the owning behaviour. Unless a state overrides them,
 * OnEnable, OnDisable and Update log an exception naming the method and the state type, so an
 * unsupported call shows up at runtime. OnDestoy is an empty hook.
 */
using System;
using System.Reflection;
using eSavca.Observer;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Debauchee.DebaucheeStates
{
  public abstract class _ADebaucheeStates : IActions, IDebaucheeActions
  {
    protected readonly DebaucheeBehaviour Boss;

    protected _ADebaucheeStates(DebaucheeBehaviour boss)
    {
      Boss = boss;
    }

    private string ProtocolCorruptedMess(string methodName)
    {
      return ">> STATES DEBAUCHEE (BOSS2) PROTOCOL: is forbiden to call " + methodName + " from " + GetType().Name + " state";
    }

    public virtual void OnEnable(bool resetLifeTime = true)
    {
      // The exception is only logged, not thrown, so the game goes on. GetCurrentMethod gives this
      // base method's name, for example "OnEnable".
      Debug.LogException(new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name)));
    }

    public virtual void OnDisable()
    {
      Debug.LogException(new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name)));
    }

    public virtual void Update()
    {
      Debug.LogException(new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name)));
    }

    public virtual void OnDestoy()
    { }

  }

}
