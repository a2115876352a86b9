/*
 * Fills an achievement panel with three text meshes: a localized title, a word-wrapped description
 * and a progress line. ShowInfo picks the localized strings for one AchTypes value. Where an
 * achievement tracks progress, it feeds the value from AchManager.GetWinValue and the current
 * profile's counter into StringUtil.WordWrap. Start moves all three meshes onto the "Top" sorting
 * layer so they draw in front of renderers on lower layers. The panel keeps no state between
 * ShowInfo calls apart from the text it last wrote.
 */
using static TavernGame.Main;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using UnityEngine;

namespace TavernGame.Scenes.Ach
{
    internal class AchDescBar : MonoBehaviour
    {
        [SerializeField]
        private Camera _camera;
        /// <summary>
        /// Receives the localized achievement name, not wrapped.
        /// </summary>
        [SerializeField]
        private TextMesh _title;
        /// <summary>
        /// Receives the description, wrapped with the descSize width.
        /// </summary>
        [SerializeField]
        private TextMesh _description;
        /// <summary>
        /// Shows the player's progress counter, or string.Empty for achievements without one.
        /// </summary>
        [SerializeField]
        private TextMesh _currentStatus;

        /// <summary>
        /// Runs once per instance before its first Update, so the sorting settings are in place
        /// before any ShowInfo text is drawn.
        /// </summary>
        private void Start()
        {
            SetTextMeshDepth(_title);
            SetTextMeshDepth(_description);
            SetTextMeshDepth(_currentStatus);
        }

        private void Update()
        {
        }

        /// <summary>
        /// Overwrites all three texts for the given achievement. An AchTypes value not listed in
        /// the switch changes nothing and leaves whatever the previous call wrote. Each case
        /// follows one of two shapes. A plain achievement gets its wrapped description and an empty
        /// status. A counted achievement passes a one-element int array into WordWrap for the
        /// description and another, holding the matching profile counter, for the status line.
        /// Strings are looked up by casting Common.EString members to int.
        /// </summary>
        public void ShowInfo(AchTypes achType)
        {
            // Width passed to every description wrap; the status lines use the WordWrap overload
            // that takes no width.
            const int descSize = 35;

            // Fetched once for every type, but only the cases that pass { pp } into their
            // description use it.
            var pp = AchManager.GetWinValue(achType);

            switch (achType)
            {
                case AchTypes.Ach1:
                    {
                        // Plain case: with no counter, the status is cleared to string.Empty so
                        // the previous achievement's progress does not stay on screen.
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach1Title);
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach1Desc), descSize);
                        _currentStatus.text = string.Empty;
                    }
                    break;

                case AchTypes.Ach2:
                    {
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach2Title);

                        // The description receives the literal array { 4 }, and the status
                        // receives the profile's Ach2_TicketParts count.
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach2Desc), new[] { 4 }, descSize);
                        _currentStatus.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach2CurrentStatus), new [] { ProfileManager.Instance.CurrentProfile.Ach2_TicketParts });
                    }
                    break;

                case AchTypes.Ach3:
                    {
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach3Title);
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach3Desc), descSize);
                        _currentStatus.text = string.Empty;
                    }
                    break;

                case AchTypes.Ach4:
                    {
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach4Title);

                        // Pairs pp in the description with the profile's Ach4_CollectedItems count
                        // in the status line.
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach4Desc), new[] { pp }, descSize);
                        _currentStatus.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach2CurrentStatus), new [] { ProfileManager.Instance.CurrentProfile.Ach4_CollectedItems });
                    }
                    break;

                case AchTypes.Ach5:
                    {
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach5Title);
                        // Example: if pp is 1000 and Ach5_MoneySpent is 250, WordWrap combines the
                        // description text with { 1000 } and the status text with { 250 }.
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach5Desc), new[] { pp }, descSize);
                        _currentStatus.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach5CurrentStatus), new [] { ProfileManager.Instance.CurrentProfile.Ach5_MoneySpent });
                    }
                    break;

                case AchTypes.Ach6:
                    {
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach6Title);
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach6Desc), descSize);
                        // Shows progress from Ach6_Stars while the description is wrapped without
                        // any value array.
                        _currentStatus.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach2CurrentStatus), new [] { ProfileManager.Instance.CurrentProfile.Ach6_Stars });
                    }
                    break;

                case AchTypes.Ach7:
                    {
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach7Title);
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach7Desc), descSize);
                        _currentStatus.text = string.Empty;
                    }
                    break;

                case AchTypes.Ach8:
                    {
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach8Title);
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach8Desc), new [] { pp }, descSize);
                        _currentStatus.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach8CurrentStatus), new [] { ProfileManager.Instance.CurrentProfile.Ach8_ServClients });
                    }
                    break;

                case AchTypes.Ach9:
                    {
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach9Title);
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach9Desc),descSize);
                        _currentStatus.text = string.Empty;
                    }
                    break;

                case AchTypes.Ach10:
                    {
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach10Title);

                        // Same counted shape: pp goes into the description and Ach10_Dragons into
                        // the status.
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach10Desc), new [] { pp }, descSize);
                        _currentStatus.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach10CurrentStatus), new [] { ProfileManager.Instance.CurrentProfile.Ach10_Dragons } );
                    }
                    break;

                case AchTypes.Ach11:
                    {
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach11Title);
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach11Desc), descSize);
                        _currentStatus.text = string.Empty;
                    }
                    break;

                case AchTypes.Ach12:
                    {
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach12Title);
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach12Desc), new [] { pp }, descSize);
                        _currentStatus.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach12CurrentStatus), new [] { ProfileManager.Instance.CurrentProfile.Ach12_BuyUprades } );
                    }
                    break;

                case AchTypes.Ach13:
                    {
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach13Title);
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach13Desc), descSize);
                        _currentStatus.text = string.Empty;
                    }
                    break;

                case AchTypes.Ach14:
                    {
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach14Title);
                        // Ach14 and Ach15 put pp in the description but clear the status, so they
                        // show a goal with no progress line.
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach14Desc), new [] { pp }, descSize);
                        _currentStatus.text = string.Empty;
                    }
                    break;

                case AchTypes.Ach15:
                    {
                        _title.text = LocalizatorManager.Instance.GetString((int)Common.EString.Ach15Title);
                        _description.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.Ach15Desc), new [] { pp }, descSize);
                        _currentStatus.text = string.Empty;
                    }
                    break;
            }
        }

        /// <summary>
        /// Puts the mesh's Renderer on the "Top" sorting layer at order 11. Within that layer it
        /// then draws over renderers with a lower order. The Renderer is looked up twice, so the
        /// TextMesh's GameObject must carry one, or the assignment fails on a null result.
        /// </summary>
        private void SetTextMeshDepth(TextMesh textMesh)
        {
            textMesh.GetComponent<Renderer>().sortingLayerName = "Top";
            textMesh.GetComponent<Renderer>().sortingOrder = 11;
        }
    }
}
