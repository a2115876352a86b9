/*
 * Shows a bubble above a customer or rogue that tells what it currently wants, driven by events
 * from the bot's behaviour and its controller. Initialize stores the callbacks that raise the
 * bubble and tint its background, subscribes OnEventMonoObject to both event sources and fixes the
 * room type. Awake must already have filled the bubble lookup from the serialized list. On each
 * new wish the old bubble is stopped and cleared, then WishHandle builds the new one from the
 * current state, or from the previous state once the bot is angry.
 */
using System;
using System.Collections.Generic;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Bots;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;
using Tavern.Core.Resources;
using UnityEngine;

#pragma warning disable 1591

namespace TavernGame.Scenes.Room.Customers.GuiElements
{
    internal class WishViewer : MonoBehaviour
    {
        [Serializable]
        private struct Bubbles
        {
            public BubbleType BubbleType;
            public GameObject BubbleGO;
        }

        /// <summary>
        /// Filled once in Awake from _bubblesList and handed to WishHandle; a repeated BubbleType
        /// in the list makes Dictionary.Add throw.
        /// </summary>
        private readonly Dictionary<BubbleType, GameObject> _bubblesDic = new Dictionary<BubbleType, GameObject>();
        /// <summary>
        /// Stays -1 until Initialize sets it, and is passed on to WishHandle.WaitingForFood.
        /// </summary>
        private int _currentRoomType = -1;

        [SerializeField] private List<Bubbles> _bubblesList;
        private GameObject _currentBubble;

        private Action<bool> _riseBubbleAction;
        private Action<bool> _redBgAction;
        private CustomerBehaviour _customerBehaviour;
        private MeshCollider _meshCollider;

        public void Initialize(IBotBehaviour behaviour, CustomerController customer, Action<bool> riseBubbleAction, Action<bool> redBgAction, MeshCollider mCollider)
        {
            _riseBubbleAction = riseBubbleAction;
            _redBgAction = redBgAction;
            _meshCollider = mCollider;

            if (customer != null)
            {
                customer.AddEventListener(OnEventMonoObject);
                _customerBehaviour = customer.CustomerBehaviour;
            }

            // The level named "Carnival" uses room type 3; any other level reads the type from
            // global parameter index 2.
            switch (Application.loadedLevelName)
            {
                case "Carnival":
                    _currentRoomType = 3;
                    break;
                default:
                    _currentRoomType = (int)GlobalParameters.Instance.Parameters[2];
                    break;
            }

            ((EMonoObject) behaviour).AddEventListener(OnEventMonoObject);
            
        }

        private void Awake()
        {
            foreach (var bubbles in _bubblesList)
            {
                _bubblesDic.Add(bubbles.BubbleType, bubbles.BubbleGO);
            }
        }

        private void OnEventMonoObject(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "onChangeRotation":
                    break;
                case "onNewState":
                    _riseBubbleAction(false);
                    break;
                // Here the sender is cast to IBotBehaviour, so only the behaviour's "onNewWish"
                // events can be handled.
                case "onNewWish":
                    
                    var type = ((IBotBehaviour) sender).CurrentState.GetType();
                    _riseBubbleAction(true);

                    // Stops every tween on the old bubble and its children, including the fade
                    // loop, before the container is cleared.
                    if (_currentBubble != null)
                    {
                        iTween.Stop(_currentBubble, true);
                    }
                        
                    
                    Utils.ClearContainer(transform);
                    _currentBubble = null;

                    // An angry bot shows what it was waiting for before it got angry, so the
                    // bubble is picked from PreviousState instead of CurrentState.
                    if (((IBotBehaviour) sender).CurrentState.GetType() == typeof (Anger) || ((IBotBehaviour) sender).CurrentState.GetType() == typeof (RogueAnger))
                    {
                        
                        try
                        {
                            var creg = ((IBotBehaviour) sender).PreviousState.GetType();

                            if (creg == typeof (WaitingForFood) || creg == typeof (RogueWaitingForFood))
                            {
                                // Waiting-for-food states need the room type and the expected food
                                // type, or -1 when no CustomerBehaviour was given; every other
                                // state is looked up in WishDicAction.
                                WishHandle.WaitingForFood(_bubblesDic, transform, _currentRoomType, _customerBehaviour != null ? _customerBehaviour.FoodTypeExpected : -1);
                            }
                            else
                            {
                                WishHandle.WishDicAction[creg](_bubblesDic, transform);
                            }

                        }
                        catch (KeyNotFoundException)
                        {
                            // A state with no entry in WishDicAction throws KeyNotFoundException,
                            // and the bubble is lowered instead of shown.
                            _riseBubbleAction(false);
                        }
                        // The next FadeBubbleAlpha pass then starts by fading out from full
                        // opacity.
                        _flag_fadeIn = false;
                        _currentBubble = WishHandle.WishBubble;
                    }
                    else
                    {
                        var loc_state = ((IBotBehaviour)sender).CurrentState.GetType();
                        if (loc_state == typeof(WaitingForFood) || loc_state == typeof(RogueWaitingForFood))
                        {
                            WishHandle.WaitingForFood(_bubblesDic, transform, _currentRoomType, _customerBehaviour != null ? _customerBehaviour.FoodTypeExpected : -1);
                        }
                        else
                        {
                            WishHandle.WishDicAction[loc_state](_bubblesDic, transform);
                        }
                        
                        if (((IBotBehaviour) sender).PreviousState != null && ((IBotBehaviour) sender).PreviousState.GetType() != typeof (Anger) && ((IBotBehaviour) sender).CurrentState.GetType() == typeof (RogueAnger))
                        {
                            WishHandle.WishBubble.transform.localScale = Vector3.zero;
                            iTween.ScaleTo(WishHandle.WishBubble,
                                iTween.Hash(
                                    "scale", Vector3.one,
                                    "time", .35f,
                                    "easetype", iTween.EaseType.easeOutElastic));
                        }
                        else
                        {
                            _redBgAction(false);

                        }


                    }
                    break;
            }
        }

        /// <summary>
        /// Direction of the next fade: false runs alpha from 1 to 0.2, and true runs it from 0.2 to
        /// 1.
        /// </summary>
        private bool _flag_fadeIn = false;

        /// <summary>
        /// Tweens the alpha of the sprite on the bubble's first child over 0.25 s. Each completion
        /// flips _flag_fadeIn and starts the opposite fade, so alpha loops 1→0.2→1 until the
        /// bubble's tweens are stopped. It returns without work when there is no bubble or the
        /// child has no SpriteRenderer.
        /// </summary>
        private void FadeBubbleAlpha()
        {
            if (_currentBubble == null) return;
            var spr = _currentBubble.transform.GetChild(0).GetComponent<SpriteRenderer>();
            if (spr == null) return;
            // The colour is read once, so each update keeps the original RGB and replaces only
            // alpha.
            var color = spr.color;

            iTween.ValueTo(_currentBubble,
                iTween.Hash(
                    "from", _flag_fadeIn ? 0.2f : 1f,
                    "to", _flag_fadeIn ? 1f : 0.2f,
                    "time", 0.25f,
                    "easetype", iTween.EaseType.linear,
                    "onupdate", new Action<object>(xxx =>
                    {

                        color.a = (float) xxx;
                        spr.color = color;

                    }),
                    "oncomplete", new Action<object>(xx =>
                    {

                        _flag_fadeIn = !_flag_fadeIn;
                        FadeBubbleAlpha();
                        
                    })));
        }
        
    }
}
