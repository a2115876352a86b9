/*
 * Animates a payment as a stream of coins, one for every full 20 gold, launched a quarter second
 * apart. Each coin flies up, bounces back down near the origin, tips over and is destroyed. The
 * viewer removes itself after all coins have had time to finish.
 */
using System;
using UnityEngine;
using Tavern.Collections;

namespace TavernGame.Scenes.Room.Customers.GuiElements
{
    class GoldPayViewer : MonoBehaviour
    {
        [SerializeField] private GameObject _coinPrefab;

        public void Initialize(int goldToPay)
        {
            // Example: 95 gold gives floor(4.75) = 4 coins, launched at 0, 0.25, 0.5 and 0.75 s.
            // Less than 20 gold gives no coins.
            var cointsToThrow = Mathf.FloorToInt(goldToPay/20f);
            for (int i = 0; i < cointsToThrow; i++)
            {
                StartCoroutine(Tavern.Common.Unity.Utils.Utils.SecondsMethod(0.25f*i, ThrowCoin));
            }
            // The lifetime is the coin count × 0.25 s plus 10 s. A coin's flight lasts 2.5 s, so
            // every launch and flight ends before the object is destroyed.
            Destroy(gameObject, cointsToThrow * 0.25f + 10f);
        }

        private void ThrowCoin()
        {
            var coin = Instantiate(_coinPrefab);
            coin.transform.parent = transform;
            coin.transform.localEulerAngles = Vector3.zero;
            coin.transform.localPosition = Vector3.zero;
            Main.SoundManager.PlaySound(RoomSoundsCollection.MoneyCoinOnTable);
            // The rise to y 4.5 is in world space. The fall is local, to y 0.25 with a random x/z
            // offset of up to ±0.15. The 90° tip starts 1 s into the 1.5 s fall.
            iTween.MoveTo(coin, iTween.Hash("y", 4.5f, "time", 1, "easetype", iTween.EaseType.easeOutSine));
            StartCoroutine(Tavern.Common.Unity.Utils.Utils.SecondsMethod(1f, () =>
            {
                iTween.MoveTo(coin, iTween.Hash("y", 0.25f, "x", UnityEngine.Random.Range(-0.15f, 0.15f), "z", UnityEngine.Random.Range(-0.15f, 0.15f), "time", 1.5f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true, "oncomplete", new Action<System.Object>(xxx =>
                {
                    Destroy(coin);
                })));
                StartCoroutine(Tavern.Common.Unity.Utils.Utils.SecondsMethod(1f, () =>
                {
                    iTween.RotateTo(coin, iTween.Hash("x",90, "time", 0.25f));
                }));
            }));
        }
    }
}
