/*
 * Moves a wagon sideways to follow the mouse's world X within a clamped range, spins its two
 * wheels with the motion, and keeps the hook under it through _hook.UpdatePos. A click reported by
 * the MDownZone starts a fire, and movement freezes while _flag_fireOn is set. The hook's
 * "Hook:MoveBack" and "Hook:fireEnds" events swap the hook sounds and unfreeze the wagon. Each
 * sound is a spawned GameObject kept in a field, so it is started only once and is destroyed on
 * stop or in OnDestroy.
 */
using System;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Collections;
using Tavern.Common.Links;
using Tavern.Core.Resources;
using UnityEngine;

namespace MiniGames.Klondike.Wagon {
	internal class Wagon : MonoBehaviour {
		#region Constants
		/// <summary>
		/// Caps the distance used for speed; after the 1.5 factor the top speed is 3 units per
		/// second.
		/// </summary>
		private const float MaxSpeed = 2.0F;
		#endregion
		#region SerializeProperties
		[SerializeField]
		private Camera _camera;
		[SerializeField]
		private Transform
			_wheel1;

		[SerializeField]
		private Transform _wheel2;
		[SerializeField]
		private Hook _hook;
		[SerializeField]
		private MDownZone _mZone;
		[SerializeField]
		private Vector2 _minMaxXDist = Vector2.zero;
		#endregion
		#region Properties
		private Vector3 _wagonPos = Vector3.zero;
		private float _speed = 0.0F;
		/// <summary>
		/// Holds the last speed seen, so the rolling sound is only started or stopped when the
		/// speed changes.
		/// </summary>
		private float _remSpeed = 0.0F;
		private bool _flag_fireOn = false;
		private GameObject _soundWagonMove = null;
		private GameObject _soundHookMoveDown = null;
		private GameObject _soundHookMoveUp = null;
		#endregion
		#region Initialization
		private void Start() {
			_hook.AddEventListener(this.OnEventHandler);
			_mZone.AddEventListener(this.OnEventHandler);
			//初始化坐标
			_wagonPos = this.transform.position;
		}

		private void Update() {
			// While the hook is out the wagon stays still and its rolling sound is cut.
			if (_flag_fireOn) {
				RemoveSoundWagonMove();
				return;
			}

			Vector3 mousePos = _camera.ScreenToWorldPoint(Input.mousePosition);
			_wagonPos.x = mousePos.x;

			Vector3 curPos = this.transform.position;

			//检测边界
			if (_wagonPos.x < _minMaxXDist.x) {
				_wagonPos.x = _minMaxXDist.x;
			}
			if (_wagonPos.x > _minMaxXDist.y) {
				_wagonPos.x = _minMaxXDist.y;
			}

			// Speed grows with the gap to the target: a gap of 0.4 gives 0.6 units per second, and
			// any gap above 2 gives the capped 3.
			float dist = Vector3.Distance(curPos, this._wagonPos);

			//correct speed on 1.5 times
			_speed = (dist > MaxSpeed ? MaxSpeed : dist) * 1.5F;

			//选择车轮转向
			bool leftDir = curPos.x > _wagonPos.x;

			// Each frame the wheels turn 2.5 degrees per unit of speed, with positive Z when
			// moving left and negative Z when moving right.
			_wheel1.localEulerAngles += new Vector3(0, 0, 2.5F * _speed * (leftDir ? 1 : -1));
			_wheel2.localEulerAngles += new Vector3(0, 0, 2.5F * _speed * (leftDir ? 1 : -1));

			this.transform.position = Vector3.MoveTowards(this.transform.position, _wagonPos, _speed * Time.deltaTime);

			if (_speed != _remSpeed) {
				_remSpeed = _speed;
				// Below 0.1 the wagon counts as stopped and the rolling sound is removed.
				if (_remSpeed < 0.1F) {
					RemoveSoundWagonMove();
				}
				else {
					if (_soundWagonMove == null) {
						_soundWagonMove = Links.Instance.Main.PlaySpecialMgSound(MiniGamesSoundCollection.KlondikeWheels);
					}
				}
			}

			_hook.UpdatePos(transform.position.x);
		}

		private void OnDestroy() {
			RemoveSoundWagonMove();
			RemoveSoundHookMoveUp();
			RemoveSoundHookMoveDown();
		}
		#endregion
		#region Implement and Override methods
		private void Fire() {
			this._flag_fireOn = true;
			this._hook.Fire();
			if (_soundHookMoveDown == null) {
				_soundHookMoveDown = Links.Instance.Main.PlaySpecialMgSound(MiniGamesSoundCollection.KlondikeHookMoveDown);
			}
		}

		private void OnEventHandler(System.Object sender, ERespond e) {
			switch (e.Type) {
				case "Hook:MoveBack":
					if (_soundHookMoveUp == null) {
						_soundHookMoveUp = Links.Instance.Main.PlaySpecialMgSound(MiniGamesSoundCollection.KlondikeHookMoveUp);
					}
					RemoveSoundHookMoveDown();
					break;

				case "Hook:fireEnds":
					this._flag_fireOn = false;
					RemoveSoundHookMoveUp();
					break;

				case "MDownZone:MouseDown":
					// Clicks during a fire are ignored until "Hook:fireEnds" clears the flag.
					if (!_flag_fireOn) {
						this.Fire();
					}
					break;
			}
		}

		private void RemoveSoundWagonMove() {
			if (_soundWagonMove != null) {
				Destroy(_soundWagonMove);
				_soundWagonMove = null;
			}
		}

		private void RemoveSoundHookMoveDown() {
			if (_soundHookMoveDown != null) {
				Destroy(_soundHookMoveDown);
				_soundHookMoveDown = null;
			}
		}

		private void RemoveSoundHookMoveUp() {
			if (_soundHookMoveUp != null) {
				Destroy(_soundHookMoveUp);
				_soundHookMoveUp = null;
			}
		}

		#endregion
	}
}
