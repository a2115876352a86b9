/*
 * Idle state: while the poison-food delay runs, it turns the boss toward the garcon and switches
 * between walk and idle animations as it turns. When the delay is up, it dispatches
 * "DishForDebauchee" with the poison effect. If a dish comes back, it hands the dish to the action
 * state; otherwise it restarts the wait.
 */
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Core.Bots.Peoples.Bosses.Debauchee.DebaucheeStates;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Debauchee.DebaucheeStates
{
  public class DebaucheeIdle : _ADebaucheeStates
  {
    float _count = 0;
    float _timeDelayAction = 5f;
    GameObject _teleportFx;
    GameObject _poisonFx;
    bool _flag_isRotating = false;

    public DebaucheeIdle(DebaucheeBehaviour boss, GameObject teleportFX, GameObject poisonFx, float timeDelay)
      : base(boss)
    {
      _timeDelayAction = timeDelay;
      _teleportFx = teleportFX;
      _poisonFx = poisonFx;
    }

    public override void OnDisable()
    {
    }

    public override void OnEnable(bool resetLifeTime)
    {
      // Each return from the action state restarts the full delay and puts the boss back at its
      // parent's origin.
      _count = 0;
      Boss.transform.localPosition = Vector3.zero;
      Boss.PlayAnimation(DebaucheeAnimationTypes.Idle.ToString());
    }

    public override void Update()
    {
      // With a delay of zero or less this returns on every frame, so the boss never looks for a
      // dish.
      if (_count >= _timeDelayAction) { return; }
      _count += Time.deltaTime;
      if (_count >= _timeDelayAction)
      {
        Transform dishTransform = null;
        // dishTransform is read right after the dispatch, so only an answer given during
        // DispatchEvent counts.
        Boss.DispatchEvent(new ERespond(
          dishTr =>
          {
            dishTransform = ((Transform)dishTr);
          }, _poisonFx, "DishForDebauchee"));

        if (dishTransform != null)
        {
          Teleport(dishTransform);
        }
        else
        {
          // With a 5-second delay and no dish, the next try comes 5 seconds later.
          _count = 0;
        }
      }
      else
      {
        // If LookAt changed the yaw, the boss is turning, and the walk animation starts once. When
        // the yaw stops changing, idle plays once. The comparison is exact.
        float beforeRotate = Boss.transform.eulerAngles.y;
        Boss.transform.LookAt(Boss.Garcon.transform);
        if (beforeRotate != Boss.transform.eulerAngles.y)
        {
          if (!_flag_isRotating)
          {
            _flag_isRotating = true;
            Boss.PlayAnimation(DebaucheeAnimationTypes.Walk.ToString(), true);
          }
        }
        else
        {
          if (_flag_isRotating)
          {
            _flag_isRotating = false;
            Boss.PlayAnimation(DebaucheeAnimationTypes.Idle.ToString());
          }
        }
      }

    }

    void Teleport(Transform dishTransform)
    {
      // The dish must be stored before the switch, because the action state's OnEnable reads
      // DishTransform.
      Boss.SetDishToPoison(dishTransform);
      Boss.SetState(Boss.StateAction);
    }
  }
}
