/*
 * Shows a floating icon and plays a sound when one of a customer's modifiers changes. Awake turns
 * the serialized list into two lookups by type: one for plus icons and one for minus icons.
 * Initialize reads a modifier name and a value from a Pack. It picks an icon by the sign of the
 * value and decides whether that change is good or bad. ShowGood or ShowBad plays the matching
 * sound and parents a copy of the icon under this transform. MoveToY then pops the icon in, moves
 * it upward and fades it, and ends by destroying the viewer's own GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;
using Tavern.Collections;
using eSavca.Observer;

namespace TavernGame.Scenes.Room.Customers.GuiElements
{
    internal class DebufViewer : MonoBehaviour
    {
        [SerializeField] private GameObject _goodIn;
        [SerializeField] private GameObject _goodOut;
        [SerializeField] private GameObject _badIn;
        [SerializeField] private GameObject _badOut;

        /// <summary>
        /// One inspector entry: the icon shown when a modifier type rises (plus) and the icon shown
        /// when it falls (minus).
        /// </summary>
        [Serializable]
        private struct DebufTypeStruct
        {
            public GameObject DbImgPlus;
            public GameObject DbImgMinus;
            public DebufTypes Type;
        }

        [SerializeField] private List<DebufTypeStruct> _listOfDebufs;

        private Dictionary<DebufTypes, GameObject> _plusDebuf;
        private Dictionary<DebufTypes, GameObject> _minusDebuf;

        /// <summary>
        /// Set by Initialize. When true, the icon uses the higher start and end heights.
        /// </summary>
        private bool _isHight;

        private void Awake()
        {
            _plusDebuf = new Dictionary<DebufTypes, GameObject>();
            _minusDebuf = new Dictionary<DebufTypes, GameObject>();

            // Dictionary.Add throws on a repeated key, so each DebufTypes value may appear at most
            // once in _listOfDebufs.
            foreach (var item in _listOfDebufs)
            {
                _plusDebuf.Add(item.Type, item.DbImgPlus);
                _minusDebuf.Add(item.Type, item.DbImgMinus);
            }
        }

        public void Initialize(Pack pack, bool hight)
        {
            _isHight = hight;

            // Parameters must be an object array: the name first, then a boxed float. Unboxing a
            // boxed int or double with this cast throws InvalidCastException.
            var modificator = ((object[]) pack.Parameters)[0].ToString();
            var value = (float) ((object[]) pack.Parameters)[1];
            // A name not listed here shows nothing. A negative value uses the minus icon; zero or
            // above uses the plus icon. A rise is good for most modifiers, but for MessTable and
            // OrderCandy it is shown as bad.
            switch (modificator)
            {
                case "PeaceTime":
                    if (value < 0)
                    {
                        ShowBad(_minusDebuf[DebufTypes.PeaceTime]);
                    }
                    else
                    {
                        ShowGood(_plusDebuf[DebufTypes.PeaceTime]);
                    }
                    break;
                case "LifeTime":
                    if (value < 0)
                    {
                        ShowBad(_minusDebuf[DebufTypes.LifeTime]);
                    }
                    else
                    {
                        ShowGood(_plusDebuf[DebufTypes.LifeTime]);
                    }
                    break;
                case "MessTable":
                    if (value < 0)
                    {
                        ShowGood(_minusDebuf[DebufTypes.MessTable]);
                    }
                    else
                    {
                        ShowBad(_plusDebuf[DebufTypes.MessTable]);
                    }
                    break;
                case "MoneyForFood":
                    if (value < 0)
                    {
                        ShowBad(_minusDebuf[DebufTypes.MoneyForFood]);
                    }
                    else
                    {
                        ShowGood(_plusDebuf[DebufTypes.MoneyForFood]);
                    }
                    break;
                case "OrderCandy":
                    if (value < 0)
                    {
                        ShowGood(_minusDebuf[DebufTypes.OrderCandy]);
                    }
                    else
                    {
                        ShowBad(_plusDebuf[DebufTypes.OrderCandy]);
                    }
                    break;
                case "OrderSnacks":
                    if (value < 0)
                    {
                        ShowBad(_minusDebuf[DebufTypes.OrderSnacks]);
                    }
                    else
                    {
                        ShowGood(_plusDebuf[DebufTypes.OrderSnacks]);
                    }
                    break;
            }
        }
        /// <summary>
        /// All calls in this class use the default up = true. With up, the icon starts at local y
        /// 1.47 and rises to 2.8 when _isHight is set, or goes from 0.3 to 2 otherwise. The other
        /// branch starts at y 6.9 and z -0.5 and moves to 2.75.
        /// </summary>
        private void ShowGood(GameObject prefabImg, bool up = true)
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.RoomBonusPositive);
            if (up)
            {
                var go = Instantiate(prefabImg);
                go.transform.parent = transform;
                go.transform.localPosition = new Vector3(0f, _isHight ? 1.47f : 0.3f, 0f);
                go.transform.localEulerAngles = Vector3.zero;
                MoveToY(go, _isHight ? 2.8f : 2f);
            }
            else
            {
                var go = Instantiate(prefabImg);
                go.transform.parent = transform;
                go.transform.localPosition = new Vector3(0f, 6.9f, -0.5f);
                go.transform.localEulerAngles = Vector3.zero;
                MoveToY(go, 2.75f);
            }
        }
        /// <summary>
        /// Places the icon exactly as ShowGood does; only the sound differs.
        /// </summary>
        private void ShowBad(GameObject prefabImg, bool up = true)
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.RoomBonusNegative);
            if (up)
            {
                var go = Instantiate(prefabImg);
                go.transform.parent = transform;
                go.transform.localPosition = new Vector3(0f,_isHight ? 1.47f : 0.3f, 0f);
                go.transform.localEulerAngles = Vector3.zero;
                MoveToY(go, _isHight ? 2.8f:2f);
            }
            else
            {
                var go = Instantiate(prefabImg);
                go.transform.parent = transform;
                go.transform.localPosition = new Vector3(0f, 6.9f, -0.5f);
                go.transform.localEulerAngles = Vector3.zero;
                MoveToY(go, 2.75f);
            }
        }

        /// <summary>
        /// Timeline: scale goes 0→1 over 0.5 s while local y moves to yPos over 3 s. After 2.5 s,
        /// alpha fades 1→0 over 0.5 s, so the fade ends at about 3 s, together with the move.
        /// </summary>
        private void MoveToY(GameObject img, float yPos)
        {
            img.transform.localScale = Vector3.zero; 
            iTween.ScaleTo(img, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic));
            iTween.MoveTo(img, iTween.Hash("y", yPos, "time", 3f, "easetype", iTween.EaseType.easeOutSine, "islocal", true));
            SpriteRenderer spr = img.GetComponent<SpriteRenderer>();
            // The icon prefab needs a SpriteRenderer, or spr is null and this line throws. Color
            // is a struct, so this copy is changed and written back to the renderer on each
            // update.
            Color color = spr.color;
            StartCoroutine(Tavern.Common.Unity.Utils.Utils.SecondsMethod(2.5f, () =>
            {
                iTween.ValueTo(img, iTween.Hash("from", 1, "to", 0, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", new Action<System.Object>(xxx =>
                {
                    color.a = (float)xxx;
                    spr.color = color;
                }), "oncomplete", new Action<System.Object>(xx =>
                {
                    // Destroys gameObject, the viewer itself, not img. The icon goes with it
                    // because it is parented under the viewer.
                    Destroy(gameObject);
                })));
            }));
        }
    }
}
