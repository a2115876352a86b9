/*
 * Shows the title and description of the hovered achievement with a typing effect. ShowInfo stops
 * any typing still in progress and picks localized strings for the achievement type. For some
 * types it adds the player's profile counter and the win value from the achievement manager. It
 * then starts one coroutine for the title and one for the description, and each reveals its text
 * one character at a time into its own TextMesh.
 */
using System.Collections;
using System.Globalization;
using System.Text;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using UnityEngine;

namespace TavernGame.Scenes.Ach
{
    /// <summary>
    /// Статический информер ачивок: показывает название и описание той ачивки, над которой наведена мышь.
    /// Статусная строка имеет эффект "побуквенного печатания".
    /// </summary>
    internal class AchDescBarStatic : MonoBehaviour
    {
        [SerializeField]
        private TextMesh _title;
        [SerializeField]
        private TextMesh _description;
        /// <summary>
        /// Coroutine, используемых для эффекта "побуквенного печатания".
        /// </summary>
        private Coroutine _titleCoroutine, _descCoroutine;
        private void Start()
        {
            // Both meshes go to the "Top" sorting layer before anything is typed, so the text
            // draws over sprites on lower layers; each mesh needs a Renderer on the same object.
            SetTextMeshDepth(_title);
            SetTextMeshDepth(_description);
        }

        /// <summary>
        /// Контроллер показа информации про разные ачивки. 
        /// </summary>
        public void ShowInfo(Tavern.Core.Profiler.Data.AchTypes achType)
        {
            // The win value is fetched once for every type but is used only by the cases that pass
            // new[] { winVal }.
            var winVal = Main.AchManager.GetWinValue(achType);
            // Stopping the previous coroutines keeps a fast mouse sweep from letting two typings
            // write into the same mesh in turn; the new coroutines then rewrite the text from the
            // first character.
            if (_titleCoroutine != null)
            {
                StopCoroutine(_titleCoroutine);
            }
            if (_descCoroutine != null)
            {
                StopCoroutine(_descCoroutine);
            }

            // Every listed case follows one pattern: one localized id for the title, another for
            // the description, and the same last argument 60 for the description's WordWrap. Ids
            // pair up by position; for example, Ach1 uses 42 and 57, and Ach2 uses 43 and 58.
            switch (achType)
            {
                case Tavern.Core.Profiler.Data.AchTypes.Ach1:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(42)));
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(57), 60)));
                    break;
                case Tavern.Core.Profiler.Data.AchTypes.Ach2:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(43)));
                    // Counter cases join the description text with a bracketed label that is
                    // itself passed through WordWrap with the current profile counter, here
                    // Ach2_WardrobeTicket. The whole string and the win value then go to the outer
                    // WordWrap, and Ach4, Ach5, Ach8, Ach10 and Ach12 repeat this shape with their
                    // own counters and label ids.
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(58) +
                        StringUtil.WordWrap(" (" + LocalizatorManager.Instance.GetString(59) + ")", new[] { ProfileManager.Instance.CurrentProfile.Ach2_WardrobeTicket }), new[] { winVal }, 60)));
                    break;
                case Tavern.Core.Profiler.Data.AchTypes.Ach3:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(44)));
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(60), 60)));
                    break;
                case Tavern.Core.Profiler.Data.AchTypes.Ach4:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(45)));
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(61) +
                        StringUtil.WordWrap(" (" + LocalizatorManager.Instance.GetString(59) + ")", new[] { ProfileManager.Instance.CurrentProfile.Ach4_CollectedItems }), new[] { winVal }, 60))); 
                    break;
                case Tavern.Core.Profiler.Data.AchTypes.Ach5:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(46)));
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(62) +
                        StringUtil.WordWrap(" (" + LocalizatorManager.Instance.GetString(63) + ")", new[] { ProfileManager.Instance.CurrentProfile.Ach5_MoneySpent }), new[] { winVal }, 60)));
                    break;
                case Tavern.Core.Profiler.Data.AchTypes.Ach6:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(47)));
                    // Ach6 passes only the profile star count to the inner call; the outer
                    // WordWrap gets the text and 60, with no win value.
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(64) +
                        StringUtil.WordWrap(" (" + LocalizatorManager.Instance.GetString(59) + ")", new[] { ProfileManager.Instance.CurrentProfile.Ach6_Stars }), 60)));
                    break;
                case Tavern.Core.Profiler.Data.AchTypes.Ach7:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(48)));
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(65), 60)));
                    break;
                case Tavern.Core.Profiler.Data.AchTypes.Ach8:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(49)));
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(66) +
                        StringUtil.WordWrap(" (" + LocalizatorManager.Instance.GetString(67) + ")", new[] { ProfileManager.Instance.CurrentProfile.Ach8_ServClients }), new[] { winVal }, 60)));
                    break;
                case Tavern.Core.Profiler.Data.AchTypes.Ach9:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(50)));
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(68), 60)));
                    break;
                case Tavern.Core.Profiler.Data.AchTypes.Ach10:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(51)));
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(69) +
                        StringUtil.WordWrap(" (" + LocalizatorManager.Instance.GetString(70) + ")", new[] { ProfileManager.Instance.CurrentProfile.Ach10_Dragons }), new[] { winVal }, 60)));
                    break;
                case Tavern.Core.Profiler.Data.AchTypes.Ach11:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(52)));
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(71), 60)));
                    break;
                case Tavern.Core.Profiler.Data.AchTypes.Ach12:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(53)));
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(72) +
                        StringUtil.WordWrap(" (" + LocalizatorManager.Instance.GetString(73) + ")", new[] { ProfileManager.Instance.CurrentProfile.Ach12_BuyUprades }), new[] { winVal }, 60)));
                    break;
                case Tavern.Core.Profiler.Data.AchTypes.Ach13:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(54)));
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(74), 60)));
                    break;
                case Tavern.Core.Profiler.Data.AchTypes.Ach14:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(55)));
                    // Ach14 has no bracketed counter; the win value goes straight into WordWrap
                    // together with its description text.
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(75), new[] { winVal }, 60)));
                    break;
                case Tavern.Core.Profiler.Data.AchTypes.Ach15:
                    _titleCoroutine = StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString(56)));
                    _descCoroutine = StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString(76), 60)));
                    break;
                // For a type not listed, the old coroutines are already stopped and nothing new
                // starts, so both meshes keep whatever partial text they had.
                default:
                    break;
            }
        }

        private void SetTextMeshDepth(TextMesh textMesh)
        {
            // Order 13 ranks the mesh among the other renderers on the "Top" layer; higher orders
            // draw later.
            textMesh.GetComponent<Renderer>().sortingLayerName = "Top";
            textMesh.GetComponent<Renderer>().sortingOrder = 13;
        }

        /// <summary>
        /// Сам процесс "побуквенного печатания".
        /// </summary>
        /// <param name="wrappedMess">Сообщение, разделённое на отдельные буквы.</param>
        private IEnumerator TitleStepbyStep(string wrappedMess)
        {
            // The text is built up in a StringBuilder, and the whole prefix is written to the mesh
            // on each step. Each character costs one 0.01-second wait, which lasts at least one
            // frame, so a 30-character title takes about 30 frames.
            var mess = new StringBuilder();
            // An empty string skips the loop and leaves the title from the previous call on
            // screen.
            for (var i = 0; i < wrappedMess.Length; i++)
            {
                mess.Append(wrappedMess[i].ToString(CultureInfo.InvariantCulture));
                // The wait comes before the write, so the first character appears only after the
                // first delay.
                yield return new WaitForSeconds(0.01f);
                _title.text = mess.ToString();
            }
        }

        /// <summary>
        /// Сам процесс "побуквенного печатания".
        /// </summary>
        /// <param name="wrappedMess">Сообщение, разделённое на отдельные буквы.</param>
        private IEnumerator DescriptionStepbyStep(string wrappedMess)
        {
            // Steps like TitleStepbyStep but targets the description mesh. The two coroutines run
            // side by side, so a long description keeps typing after a short title has finished.
            var mess = new StringBuilder();
            for (var i = 0; i < wrappedMess.Length; i++)
            {
                mess.Append(wrappedMess[i].ToString(CultureInfo.InvariantCulture));
                yield return new WaitForSeconds(0.01f);
                _description.text = mess.ToString();
            }
        }
    }
}
