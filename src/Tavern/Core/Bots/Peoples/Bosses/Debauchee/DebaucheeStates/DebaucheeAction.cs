/*
 * Action state: on entry it leaves a teleport effect, moves the boss to a fixed offset from the
 * stored dish, faces it, and plays the action animation and sound. Update counts the animation
 * time down and returns to idle. Leaving spawns a second teleport effect at the boss's new
 * position.
 */
using Tavern.Collections;
using Tavern.Core.Bots.Peoples.Bosses.Debauchee.DebaucheeStates;
using Tavern.Common.Links;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Debauchee.DebaucheeStates
{
  public class DebaucheeAction : _ADebaucheeStates
  {
    float _animationTime;
    Vector3 _teleportPoint = Vector3.zero;
    GameObject _teleportFx;
    GameObject _appearanceFX;

    public DebaucheeAction(DebaucheeBehaviour boss, Vector3 teleportToPoint, GameObject teleportFX, GameObject appearanceFX)
      : base(boss)
    {
      _teleportPoint = teleportToPoint;
      _teleportFx = teleportFX;
      _appearanceFX = appearanceFX;

    }

    public override void OnDisable()
    {
      GameObject fx = Object.Instantiate(_teleportFx) as GameObject;
      fx.transform.position = Boss.transform.position + new Vector3(0, 1, 0);
    }

    /// <summary>
    /// DishTransform must already be set; DebaucheeIdle does this just before it switches here.
    /// _animationTime is passed by ref to PlayAnimation, and Update counts that value down.
    /// </summary>
    public override void OnEnable(bool resetLifeTime)
    {
      GameObject fx = Object.Instantiate(_teleportFx) as GameObject;
      fx.transform.position = Boss.transform.position + new Vector3(0, 1, 0);

      Boss.GetComponent<Collider>().enabled = false;
      Boss.transform.position = Boss.DishTransform.transform.position + new Vector3(1.4494f, -2.4f, -1.430964f);
      // The dish position with y set to zero is the look target. For a dish at (3, 2, 5), the boss
      // faces (3, 0, 5).
      Boss.transform.LookAt(Boss.DishTransform.transform.position - new Vector3(0, Boss.DishTransform.transform.position.y, 0));
      Boss.PlayAnimation(DebaucheeAnimationTypes.Action.ToString(), ref _animationTime);
      Links.Instance.Main.PlaySound(RoomSoundsCollection.Boss2Action);
    }

    public override void Update()
    {
      _animationTime -= Time.deltaTime;
      if (_animationTime <= 0)
      {
        // The switch runs this state's OnDisable, which spawns the second effect, and idle's
        // OnEnable, which puts the boss back at local zero.
        Boss.SetState(Boss.StateIdle);
      }
    }
  }
}
