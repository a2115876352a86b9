/*
 * Shows seller text in a speech bubble, word-wrapped to _stringWidth and typed out one character
 * at a time, with a speech sound.
 */
using System.Collections;
using System.Globalization;
using System.Text;
using static TavernGame.Main;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using UnityEngine;

namespace TavernGame.Scenes.Shop.Seller
{
    internal class BubbleSpeach : MonoBehaviour
    {
        [SerializeField]
        private TextMesh _textMesh;

        [SerializeField]
        private int _stringWidth;

        private void Awake()
        {
            _textMesh.GetComponent<Renderer>().sortingLayerName = "Default";
            // Order 12 on "Default" keeps the bubble text above sprites with lower orders.
            _textMesh.GetComponent<Renderer>().sortingOrder = 12;
        }

        public void Speak(string message)
        {
            var prepMess = StringUtil.WordWrap(message, _stringWidth);

            StopCoroutine("SpeakStepbyStep");
            StartCoroutine(SpeakStepbyStep(prepMess));

            SoundManager.PlaySound(MapSoundsCollection.ShopSellerSpeech);
        }

        private IEnumerator SpeakStepbyStep(string wrappedMess)
        {
            var mess = new StringBuilder();
            // Each character waits 0.01 s before the text updates, so a 200-character message
            // takes about 2 s; earlier text stays visible until the first step.
            for (var i = 0; i < wrappedMess.Length; i++)
            {
                mess.Append(wrappedMess[i].ToString(CultureInfo.InvariantCulture));
                yield return new WaitForSeconds(0.01f);
                _textMesh.text = mess.ToString();
            }
        }
    }
}
