/*
 * Types out a title and a description for the wardrobe popup one character at a time. Start counts
 * the owned wardrobe items in slots 1 to 9 and adds the profile's ticket parts into _itemCount. It
 * then shows the opening message chosen by _messageType through ShowInfoNewItem. WardrobeWindow
 * later calls ShowInfo on hover, passing an item type, 10 for the ticket or 13 for the
 * completed-set text; ShowInfo stops any running animation first. Both methods start
 * TitleStepbyStep and DescriptionStepbyStep as two coroutines running side by side, each writing
 * its own TextMesh.
 */
using System.Collections;
using System.Globalization;
using System.Text;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using UnityEngine;

namespace TavernGame.src.Notifications.NotificationTypes.Wardrobe
{
    internal class WardrobeTextBar : MonoBehaviour
    {
        [SerializeField]
        private TextMesh _title;
        [SerializeField]
        private TextMesh _description;

        /// <summary>
        /// Owned items plus ticket parts, computed once in Start and never refreshed, so type 0
        /// keeps showing the count from when the bar started.
        /// </summary>
        private int _itemCount;
        /// <summary>
        /// Selects the opening message. It is public so WardrobeWindow.Initialize can assign it,
        /// and it takes effect only if set before Start runs.
        /// </summary>
        public int _messageType;

        private void Start()
        {
            int q = 0;
            // Only slots 1 to 9 are counted; slot 0 and anything above 9 never add to q, and
            // WardrobeCollection must be indexable up to 9.
            for (int i = 1; i <= 9; i++)
            {
                if (ProfileManager.Instance.CurrentProfile.WardrobeCollection[i]) q++;
            }

            // Example: 3 ticket parts with items 2 and 5 owned give q = 2 and _itemCount = 5, so
            // type 0 reads CollectedPrefix + " 5 " + CollectedTickets.
            _itemCount = ProfileManager.Instance.CurrentProfile.Ach2_TicketParts + q;

            // Uses the new-item texts rather than ShowInfo, so the first message announces what
            // was just received.
            ShowInfoNewItem(_messageType);
        }

        /// <summary>
        /// Hover text for one type. Type 0 shows the collected total; 1 to 9 show the item name
        /// with that item's own CollectThisItem text; 10 shows the lucky-ticket part count; 13
        /// shows the welcome text. Descriptions for 1 to 9 and 13 are wrapped at 60 columns, while
        /// 0 and 10 are built by concatenation and left unwrapped.
        /// </summary>
        public void ShowInfo(int type)
        {
            // Stops the previous title and description coroutines so two typewriters never take
            // turns writing the same mesh. For a type with no case, such as 11 or 12, this is all
            // that happens, and both texts stay cut off where typing stopped.
            StopAllCoroutines();

            switch (type)
            {
                case 0:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.IconTicket)));
                        // Uses the cached _itemCount, not a fresh profile read.
                        StartCoroutine(DescriptionStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.CollectedPrefix) + " " + _itemCount.ToString() + " " + LocalizatorManager.Instance.GetString((int)Common.EString.CollectedTickets)));
                    }
                    break;

                case 1:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.IconRedCap)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.CollectThisItem), 60)));
                    }
                    break;
                    
                case 2:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.IconCloak)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.CollectThisItemB), 60)));
                    }
                    break;
                    
                case 3:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.IconSteelPot)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.CollectThisItemC), 60)));
                    }
                    break;
                    
                case 4:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.IconLinenCloak)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.CollectThisItemD), 60)));
                    }
                    break;
                    
                case 5:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.IconPigface)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.CollectThisItemE), 60)));
                    }
                    break;
                    
                case 6:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.IconTricolourFlag)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.CollectThisItemF), 60)));
                    }
                    break;
                    
                case 7:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.IconDress)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.CollectThisItemG), 60)));
                    }
                    break;
                    
                case 8:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.IconRedTreachererHat)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.CollectThisItemH), 60)));
                    }
                    break;
                    
                case 9:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.IconGoblinFlag)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.CollectThisItemI), 60)));
                    }
                    break;

                case 10:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.LuckyTicket)));
                        // Reads Ach2_TicketParts live on each call, so unlike type 0 it counts
                        // ticket parts only and reflects changes made since Start.
                        StartCoroutine(DescriptionStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.CollectedPrefix) + " " + ProfileManager.Instance.CurrentProfile.Ach2_TicketParts.ToString() + " " + LocalizatorManager.Instance.GetString((int)Common.EString.PartOfFullItem)));
                    }
                    break;

                case 13:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.WelcomeToGame)));
                        // 13 is the value WardrobeWindow treats as a completed set; both ShowInfo
                        // and ShowInfoNewItem show CreateOldSetMess for it.
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.CreateOldSetMess), 60)));
                    }
                    break;
            }
        }

        /// <summary>
        /// Opening message for the item just received. Types 1 to 9, 10 and 13 use the NewItem
        /// title. Types 1 to 9 build the description from ThisIs plus the item name, 10 uses
        /// YouGetWardrobe, and 0 repeats the count message. Unlike ShowInfo it does not stop
        /// running coroutines, so calling it while text is still typing would leave two animations
        /// writing to each mesh.
        /// </summary>
        public void ShowInfoNewItem(int type)
        {
            switch (type)
            {
                case 0:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.IconTicket)));
                        StartCoroutine(DescriptionStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.CollectedPrefix) + " " + _itemCount.ToString() + " " + LocalizatorManager.Instance.GetString((int)Common.EString.CollectedTickets)));
                    }
                    break;

                case 1:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.NewItem)));
                        // The item name is appended before wrapping, so the 60-column wrap covers
                        // the whole sentence.
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.ThisIs) + " " + LocalizatorManager.Instance.GetString((int)Common.EString.IconRedCap), 60)));
                    }
                    break;
                    
                case 2:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.NewItem)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.ThisIs) + " " + LocalizatorManager.Instance.GetString((int)Common.EString.IconCloak), 60)));
                    }
                    break;
                    
                case 3:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.NewItem)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.ThisIs) + " " + LocalizatorManager.Instance.GetString((int)Common.EString.IconSteelPot), 60)));
                    }
                    break;
                    
                case 4:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.NewItem)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.ThisIs) + " " + LocalizatorManager.Instance.GetString((int)Common.EString.IconLinenCloak), 60)));
                    }
                    break;
                    
                case 5:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.NewItem)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.ThisIs) + " " + LocalizatorManager.Instance.GetString((int)Common.EString.IconPigface), 60)));
                    }
                    break;
                    
                case 6:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.NewItem)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.ThisIs) + " " + LocalizatorManager.Instance.GetString((int)Common.EString.IconTricolourFlag), 60)));
                    }
                    break;
                    
                case 7:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.NewItem)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.ThisIs) + " " + LocalizatorManager.Instance.GetString((int)Common.EString.IconDress), 60)));
                    }
                    break;
                    
                case 8:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.NewItem)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.ThisIs) + " " + LocalizatorManager.Instance.GetString((int)Common.EString.IconRedTreachererHat), 60)));
                    }
                    break;
                    
                case 9:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.NewItem)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.ThisIs) + " " + LocalizatorManager.Instance.GetString((int)Common.EString.IconGoblinFlag), 60)));
                    }
                    break;

                case 10:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.NewItem)));
                        // Here type 10 announces the wardrobe itself, not the ticket-part count
                        // that ShowInfo shows for 10.
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.YouGetWardrobe), 60)));
                    }
                    break;

                case 13:
                    {
                        StartCoroutine(TitleStepbyStep(LocalizatorManager.Instance.GetString((int)Common.EString.NewItem)));
                        StartCoroutine(DescriptionStepbyStep(StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)Common.EString.CreateOldSetMess), 60)));
                    }
                    break;
            }
        }

        /// <summary>
        /// Typewriter effect. The mesh keeps its old text until the first wait ends, so the first
        /// character appears only after that wait. A null string yields nothing and leaves the
        /// title unchanged.
        /// </summary>
        private IEnumerator TitleStepbyStep(string wrappedMess)
        {
            if (wrappedMess != null)
            {
                var mess = new StringBuilder();
                for (int i = 0; i < wrappedMess.Length; i++)
                {
                    // Converts the single char to a one-character string; InvariantCulture does
                    // not alter the character.
                    mess.Append(wrappedMess[i].ToString(CultureInfo.InvariantCulture));
                    // WaitForSeconds lasts at least one frame, so pacing is effectively per frame:
                    // at 60 fps a 40-character title takes about 40 frames, roughly 0.67 s, not
                    // 0.4 s.
                    yield return new WaitForSeconds(0.01f);
                    // Assigns the whole prefix built so far, so the mesh always shows an exact
                    // prefix of wrappedMess.
                    _title.text = mess.ToString();
                }
            }
        }

        /// <summary>
        /// Same pacing as TitleStepbyStep but with no null check: a null wrappedMess throws on
        /// wrappedMess.Length when StartCoroutine first advances the iterator.
        /// </summary>
        private IEnumerator DescriptionStepbyStep(string wrappedMess)
        {
            var mess = new StringBuilder();
            for (int i = 0; i < wrappedMess.Length; i++)
            {
                mess.Append(wrappedMess[i].ToString(CultureInfo.InvariantCulture));
                yield return new WaitForSeconds(0.01f);
                _description.text = mess.ToString();
            }
        }
    }
}
