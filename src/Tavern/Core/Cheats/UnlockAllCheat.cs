/*
 * Typing unlockall marks the current profile as cheated and fills in its progress. Buildings,
 * levels, stars and the wardrobe collection are all set to unlocked or complete. The profile is
 * saved only after every field is set, and then the map scene is loaded.
 */
using Tavern.Common.Links;
using Tavern.Core.Profiler;
using TavernGame;

namespace Tavern.Core.Cheats
{
    sealed class UnlockAllCheat : _ACheat
    {
        void Awake()
        {
            CheatWord = "unlockall";
        }
        protected override void FireCheat()
        {
            ProfileManager.Instance.CurrentProfile.Cheat = true;
            // Keys 1 through 5 are written into both dictionaries. A missing key is added and an
            // existing one is overwritten, so the loop works on fresh and partly filled profiles
            // alike.
            for (var i = 1; i <= 5; i++)
            {
                if (!ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlocked.ContainsKey(i))
                {
                    ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlocked.Add(i, true);
                }
                else
                {
                    ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlocked[i] = true;
                }

                if (!ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlockedByStars.ContainsKey(i))
                {
                    ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlockedByStars.Add(i, true);
                }
                else
                {
                    ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlockedByStars[i] = true;
                }

                ProfileManager.Instance.CurrentProfile.MGEnterTrigger[i] = true;
            }

            for (var i = 0; i < ProfileManager.Instance.CurrentProfile.BuildingsUnlocked.Count; i++)
            {
                ProfileManager.Instance.CurrentProfile.BuildingsUnlocked[i] = true;
            }

            ProfileManager.Instance.CurrentProfile.Ach2_TicketParts = 4;
            ProfileManager.Instance.CurrentProfile.Ach2_WardrobeTicket = 4;
            ProfileManager.Instance.CurrentProfile.LastGameLevel = 48;
            // With LastGameLevel 48 this gives CurrentUnlockedLevel 49 and Star 49 * 3 = 147. The
            // loop below fills stars for levels 0 to 48.
            ProfileManager.Instance.CurrentProfile.CurrentUnlockedLevel =
                ProfileManager.Instance.CurrentProfile.LastGameLevel + 1;
            ProfileManager.Instance.CurrentProfile.Star = (ProfileManager.Instance.CurrentProfile.LastGameLevel + 1) * 3;

            for (var i = 0; i < ProfileManager.Instance.CurrentProfile.LastGameLevel + 1; i++)
            {
                if (!ProfileManager.Instance.CurrentProfile.LevelStarsCollected.ContainsKey(i))
                {
                    // Each of the 49 levels ends with three true entries, whether or not it had an
                    // entry before.
                    ProfileManager.Instance.CurrentProfile.LevelStarsCollected.Add(i, new System.Collections.Generic.List<bool> {false, false, false});
                }

                ProfileManager.Instance.CurrentProfile.LevelStarsCollected[i] = new System.Collections.Generic.List<bool> {true, true, true};
            }

            // Keys run from 1 to Count, not from 0. Each entry also raises the ticket counter, so
            // with 10 entries it goes from 4 to 14.
            for (var i = 1; i < ProfileManager.Instance.CurrentProfile.WardrobeCollection.Count + 1; i++)
            {
                ProfileManager.Instance.CurrentProfile.WardrobeCollection[i] = true;
                ProfileManager.Instance.CurrentProfile.Ach2_WardrobeTicket++;
            }

            ProfileManager.Instance.CurrentProfile.WardrobeCollected = true;
            ProfileManager.Instance.CurrentProfile.InfoBonus = true;

            // Listeners are told about the wardrobe change before the profile is saved and the
            // scene changes.
            ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond("WardrobeChange", -1));

            ProfileManager.Instance.SaveProfile();

            Links.Instance.Main.LoadScene("Map", true);
        }
    }
}
