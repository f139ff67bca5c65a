/*
 * Keeps the ordered list of profile IDs and the current Profile, loading and saving them through a
 * GameState created in Initialize. The constructor subscribes its handlers to EventHolder first,
 * then loads the ID list, the last used ID and that profile. Selecting, adding or deleting a
 * profile switches the current profile and raises a set series of EventHolder notifications. Many
 * setters change only the in-memory profile; they reach storage only when something later calls
 * SaveProfile or one of the methods that calls SetProfile itself (level result, avatar, strong box
 * withdrawal, name change).
 */
using System;
using System.Collections.Generic;
using Zenject;
using ModestTree;
using Assets.Scripts.System.Application;
using I2.Loc;
using UnityEngine;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools;
using Assets.Scripts.Core.Inventory;

namespace Assets.Scripts.System.DataBase.Model.Profile
{
    public class ProfilesContainer
    {
        /// <summary>
        /// Insertion order matters: after a deletion the last entry becomes the current profile.
        /// The list is written back through SetProfileIDs after each add or delete.
        /// </summary>
        private List<string> m_profilesIDs = new List<string>();
        private string m_curentProfileID= string.Empty;
        private Profile m_currentProfile;
        /// <summary>
        /// Created in Initialize and used for every load and save of profiles, ID lists and the
        /// last used ID.
        /// </summary>
        private ISystemState m_systemState;
        private EventHolder m_eventHolder;

        public List<string> ProfilesIDs => m_profilesIDs;
        public string CurrentProfileID => m_curentProfileID;
        public string CurrentProfileName => GetProfileName();
        public IProfile CurrentProfile => m_currentProfile;

        [Inject]
        public ProfilesContainer(EventHolder eventHolder)
        {
           m_eventHolder = eventHolder;
            InitEvents();
            Initialize();        
        }

        /// <summary>
        /// Loads the profile first because the fullscreen and cursor notifications read its flags.
        /// It then records the ID as last used and notifies in a set order: list reload, progress
        /// reload, screen and cursor, profile changed, name changed. DeleteProfile passes an empty
        /// ID here, so GetProfile must then return a usable profile.
        /// </summary>
        private void ChangeProfile(string profileID)
        {
            m_curentProfileID= profileID;
            m_currentProfile = m_systemState.GetProfile(m_curentProfileID);
            m_systemState.SetLastID(profileID);

            m_eventHolder.OnReloadProfileLis();
            m_eventHolder.OnReloadProgres();
            m_eventHolder.OnSetFullScreen(m_currentProfile.IsFullScreen);
            m_eventHolder.OnSetSystemCursor( m_currentProfile.IsSystemCursor);
            m_eventHolder.OnProfileChanged();
            m_eventHolder.OnProfileNameChanged();
        }

        /// <summary>
        /// A new ID is appended, saved, made current and stored as last used, and then the
        /// notifications are raised. It raises fewer of them than ChangeProfile does: screen,
        /// cursor and name are left out. SetDefaultStates runs after the switch. A duplicate ID
        /// changes nothing: it shows a localized message whose close action unpauses the game, and
        /// returns false.
        /// </summary>
        private bool AddProfile(string profileID)
        {
            if (!m_profilesIDs.Contains(profileID))
            {
                m_profilesIDs.Add(profileID);
                m_systemState.SetProfileIDs(m_profilesIDs);
                m_curentProfileID = profileID;
                m_systemState.SetLastID(profileID);
                m_currentProfile = m_systemState.GetProfile(m_curentProfileID);
                m_eventHolder.OnReloadProfileLis();
                m_eventHolder.OnReloadProgres();
                m_eventHolder.OnProfileChanged();
                SetDefaultStates();

                return true;

            }
            Singleton<ApplicationContainer>.Instance.UIController.ShowMessageDialog(LocalizationManager.GetTranslation("common/profile_exists"), null, null, () =>
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnSetGamePaused(false);

            });
            return false;
            
        }

        /// <summary>
        /// Stores -1 for both wheel animation states and a creation time. The time is written with
        /// DateTime.ToString, which uses the current culture's format, so reading it back must use
        /// the same culture.
        /// </summary>
        private void SetDefaultStates()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_ANIM_STATE, -1f);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.WOF_ANIM_SECTOR, -1f);

            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_CREATION_TIME, DateTime.UtcNow.ToString());
        }

        /// <summary>
        /// Removes the profile from storage and from the list, then saves the list. With [a, b, c],
        /// deleting c switches to b and deleting a switches to c. When no IDs remain, the last ID
        /// record is cleared, an empty ID is selected and the main-scene-load-complete event is
        /// raised.
        /// </summary>
        private void DeleteProfile(string ID)
        {
            m_systemState.DeleteProfile(ID);
            m_profilesIDs.Remove(ID);
            m_systemState.SetProfileIDs(m_profilesIDs);

            if (m_profilesIDs.Count > 0) 
            {
                ChangeProfile(m_profilesIDs[m_profilesIDs.Count - 1]);
                return;
            }
            m_systemState.DeleteLastProfileID();
            ChangeProfile(string.Empty); 
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadMainSceneComplete();
        }

        /// <summary>
        /// Erase count is replaced while score and crystals are added. The strong box gains
        /// crystals only once STRONGBOX_FIRST_SHOWN exists in the game state. With 5 crystals and a
        /// multiplier of 2 it gains 10, capped by the profile setter. The whole profile is saved at
        /// the end.
        /// </summary>
        private void SaveLevelResult(int cristalCount,int eraseCount, float score)
        {
            m_currentProfile.EraseCount = eraseCount;
            m_currentProfile.Score = m_currentProfile.Score + score;
            m_currentProfile.CristalCount += cristalCount;
            
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_FIRST_SHOWN))
                m_currentProfile.StrongBoxCrystalCount += cristalCount * Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MULTIPLIER;
            m_systemState.SetProfile(m_currentProfile);

        }
        /// <summary>
        /// This and the setters below change only the in-memory profile. A later SaveProfile call
        /// is needed to persist them.
        /// </summary>
        private void SetMode(byte mode)
        {
            m_currentProfile.Mode = mode;
        }

        /// <summary>
        /// The volume is also applied to the audio controller right away, so it takes effect before
        /// it is saved.
        /// </summary>
        private void SetMusicVolume(float volume)
        {
            m_currentProfile.MusicVolume = volume;
            Singleton<ApplicationContainer>.Instance.AudioController.SetMusicVolume(volume);
        }
        private void SetSoundVolume(float volume)
        {
            m_currentProfile.SoundVolume = volume;
            Singleton<ApplicationContainer>.Instance.AudioController.SetSoundVolume(volume);
        }

        private void SetVSDifficulty(float value)
        {
            m_currentProfile.VSDifficulty = value;
        }

        /// <summary>
        /// Writes the whole current profile to storage; other handlers rely on this to persist
        /// their changes.
        /// </summary>
        private void SaveProfile()
        {
            m_systemState.SetProfile(m_currentProfile);
        }

        /// <summary>
        /// The flag is always stored, but Screen is touched only when its state differs. Going
        /// fullscreen uses the current resolution. Going windowed divides each side by 1.25 and
        /// truncates, so 1920×1080 becomes 1536×864.
        /// </summary>
        private void SetFullScreen(bool value)
        {
            m_currentProfile.IsFullScreen = value;
            if (Screen.fullScreen != value)
            {
                Screen.fullScreen = value;
                if (value)
                    Screen.SetResolution( Screen.currentResolution.width, Screen.currentResolution.height, true );
                else
                    Screen.SetResolution((int)(Screen.currentResolution.width / 1.25f),
                                        (int)(Screen.currentResolution.height / 1.25f), false);
 
            }
        }

        /// <summary>
        /// The flag is stored before SetDefaultCursor is called.
        /// </summary>
        private void SetSystemCursor(bool value)
        {
            m_currentProfile.IsSystemCursor = value;
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
        }

        /// <summary>
        /// SetBoostCount is subscribed twice; the compiler picks the consumable or non-consumable
        /// overload from each event's delegate type.
        /// </summary>
        private void InitEvents()
        {
            m_eventHolder.OnChangeProfileEvents += ChangeProfile;
            m_eventHolder.OnAddNewProfileEvent += AddProfile;
            m_eventHolder.OnDeleteProfileEvent += DeleteProfile;
            m_eventHolder.OnSaveProfileLevelResultEvent+= SaveLevelResult;
            m_eventHolder.OnSetModeEvent += SetMode;
            m_eventHolder.OnSetMusicVolumeEvent += SetMusicVolume;
            m_eventHolder.OnSetSoundVolumeEvent += SetSoundVolume;
            m_eventHolder.OnSetVSDifficultyEvent += SetVSDifficulty;
            m_eventHolder.OnSetFullScreenEvent += SetFullScreen;
            m_eventHolder.OnSetSystemCursorEvent += SetSystemCursor;
            m_eventHolder.OnSetNCBoostCountEvent += SetBoostCount;
            m_eventHolder.OnSetCBoostCountEvent += SetBoostCount;
            m_eventHolder.OnSaveProfileEvent += SaveProfile;
            m_eventHolder.OnWithdrawStrongBoxEvent += WithdrawStrongBox;
        }

        /// <summary>
        /// When no last ID has been stored, the profile is still fetched with whatever GetLastID
        /// returns, so the current profile can belong to an empty ID.
        /// </summary>
        private void Initialize()
        {
            m_systemState = new GameState();
            m_profilesIDs = m_systemState.GetProfileIDs();
            m_curentProfileID = m_systemState.GetLastID();
            m_currentProfile = m_systemState.GetProfile(m_curentProfileID);
        }

        /// <summary>
        /// Saves at once, then raises the avatar-changed event so listeners read the stored index.
        /// </summary>
        public void SetAvatarIndex(int index)
        {
            m_currentProfile.AvatarIndex = index;
            m_systemState.SetProfile(m_currentProfile);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnPlayerAvatarChanged();
        }

        /// <summary>
        /// Changes only the in-memory balance; nothing is saved here.
        /// </summary>
        public void AddCrystal(int count)
        {
            m_currentProfile.CristalCount += count;
        }

        /// <summary>
        /// Debits only when the balance covers the amount. From 10, debiting 10 leaves 0 and
        /// returns true; debiting 11 returns false and changes nothing. A negative count passes the
        /// check and adds to the balance. Nothing is saved here.
        /// </summary>
        public bool DebitCrystal(int count)
        {
            if (m_currentProfile.CristalCount >= count)
            {
                m_currentProfile.CristalCount -= count;
                return true;
            }
            return false;
        }

        /// <summary>
        /// With the offer purchased or subscribed, the payout is the count plus count × rate / 100
        /// in integer math. For 45 crystals at a rate of 20 that is 45 + 900 / 100 = 54.
        /// Multiplying before dividing keeps the bonus from truncating to 0 for small counts. The
        /// payout is credited and recorded as the last reward, the box is emptied, the
        /// fill-unavailable state is removed and the profile is saved.
        /// </summary>
        public void WithdrawStrongBox()
        {
            int fillCount = Singleton<ApplicationContainer>.Instance.RoyalClubController.IsOfferPurchasedOrSubscribed() ?
                m_currentProfile.StrongBoxCrystalCount + m_currentProfile.StrongBoxCrystalCount * Singleton<ApplicationContainer>.Instance.GlobalConst.ROYAL_CLUB_STRONGBOX_RATE_PERCENT / 100
                : m_currentProfile.StrongBoxCrystalCount;
            m_currentProfile.CristalCount += fillCount;
            m_currentProfile.LastRewardedStrongBoxCrystalCount = fillCount;
            m_currentProfile.StrongBoxCrystalCount = 0;
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.RemoveState(Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_FILL_UNAVAILABLE);
            m_systemState.SetProfile(m_currentProfile);
        }

        
        /// <summary>
        /// Only three consumable types are mapped; any other value returns 0.
        /// </summary>
        public int GetBoostCount(ConsumableLevelBoostType type)
        {
            switch (type)
            {
                case ConsumableLevelBoostType.FreezeTime:
                    return m_currentProfile.FreezeTimeCount;  
                case ConsumableLevelBoostType.Hint:
                    return m_currentProfile.HintCount;
                case ConsumableLevelBoostType.LineHint:
                    return m_currentProfile.LineHintCount;
            }
            return 0;
        }

        /// <summary>
        /// Only four non-consumable types are mapped; any other value returns 0.
        /// </summary>
        public int GetBoostCount(NonConsumableLevelBoostType type)
        {
            switch (type)
            {
                case NonConsumableLevelBoostType.DoubleScore:
                    return m_currentProfile.DoubleScoreCount;
                case NonConsumableLevelBoostType.AddTime:
                    return m_currentProfile.AddTimeCount;
                case NonConsumableLevelBoostType.TrippleWildcard:
                    return m_currentProfile.TrippleWildcardCount;
                case NonConsumableLevelBoostType.Magnet:
                    return m_currentProfile.MagnetCount;
            }
            return 0;
        }

        /// <summary>
        /// Types not mapped here are ignored. Only the in-memory profile changes.
        /// </summary>
        public void SetBoostCount(ConsumableLevelBoostType type, int value) 
        { 
            switch (type)
            {
                case ConsumableLevelBoostType.FreezeTime: m_currentProfile.FreezeTimeCount = value; break;
                case ConsumableLevelBoostType.Hint: m_currentProfile.HintCount = value; break;
                case ConsumableLevelBoostType.LineHint: m_currentProfile.LineHintCount = value; break;
            }
        }

        /// <summary>
        /// Zeroes all seven boost counts in memory only; saving is left to the caller.
        /// </summary>
        public void ResetAllBoosters()
        {
            m_currentProfile.DoubleScoreCount = 0;
            m_currentProfile.AddTimeCount     = 0;
            m_currentProfile.TrippleWildcardCount = 0;
            m_currentProfile.MagnetCount = 0;
            m_currentProfile.FreezeTimeCount = 0;
            m_currentProfile.HintCount = 0;
            m_currentProfile.LineHintCount = 0;
        }

        /// <summary>
        /// Types not mapped here are ignored. Only the in-memory profile changes.
        /// </summary>
        public void SetBoostCount(NonConsumableLevelBoostType type, int value, int currentlevel = 0)
        {
            switch (type)
            {
                case NonConsumableLevelBoostType.DoubleScore: m_currentProfile.DoubleScoreCount = value; break; 
                case NonConsumableLevelBoostType.AddTime:     m_currentProfile.AddTimeCount = value; break;
                case NonConsumableLevelBoostType.TrippleWildcard: m_currentProfile.TrippleWildcardCount = value; break;
                case NonConsumableLevelBoostType.Magnet:      m_currentProfile.MagnetCount = value; break;

            }
        }

        /// <summary>
        /// Reads, adds and writes back: 3 plus 2 stores 5. No lower bound is checked, so a negative
        /// value can push the count below zero. An unmapped type reads 0 and then writes nothing.
        /// </summary>
        public void IncreaseBoostCount(NonConsumableLevelBoostType type, int value)
        {
            SetBoostCount(type, GetBoostCount(type) + value);
        }

        public void IncreaseBoostCount(ConsumableLevelBoostType type, int value)
        {
            SetBoostCount(type, GetBoostCount(type) + value);
        }

        /// <summary>
        /// On success it saves the inventory bottles and returns the bottle's per-bottle energy
        /// value, not the new count. It returns -1 when ChangeCount rejects the change, which
        /// happens for a change of 0 or one that would go negative.
        /// </summary>
        public int ChangeEnergyBotle(EnergyBotleType type, int value)
        {
            EnergyBotle energyBotle = m_currentProfile.GetEnergyBotle(type);
            if (energyBotle.ChangeCount(value))
            {
                m_currentProfile.SaveInventaryBotel();
                return energyBotle.Value;
            }

            return -1;
        }

        /// <summary>
        /// Null or empty names are ignored. Any other string, including whitespace, is saved and
        /// announced.
        /// </summary>
        public void ChangeProfileName(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                m_currentProfile.Name = name;
                SaveProfile();
                Singleton<ApplicationContainer>.Instance.EventHolder.OnProfileNameChanged();
            }
            
        }

        /// <summary>
        /// An empty stored name is shown as the localized default player name. The stored name
        /// itself is left empty.
        /// </summary>
        private string GetProfileName()
        {
            if (CurrentProfile.Name.IsEmpty())
                return LocalizationManager.GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_PLAYER_NAME_LOCALIZED, true);

            return CurrentProfile.Name;
        }

        /// <summary>
        /// The state key is PUZZLES, an underscore and the current puzzle index, so index 3 reads
        /// key PUZZLES_3. The overload below uses an explicit chapter in place of the index.
        /// </summary>
        public int GetPuzzlesCollectedCount()
            => Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PUZZLES + "_" + Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex());

        public int GetPuzzlesCollectedCount(int chapter)
            => Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PUZZLES + "_" + chapter);

        /// <summary>
        /// Reads a PlayerPrefs key made of the current profile ID and the suffix _MaxCombo,
        /// returning -5 when the key is absent.
        /// </summary>
        public int GetBoostCountMaxCombo()
        {
              int count = PlayerPrefs.GetInt($"{CurrentProfileID}_MaxCombo", -5);
            return count;
        }

    /// <summary>
    /// Converts only a positive stored count. The key is deleted first, so a second call finds the
    /// default -5 and does nothing. The crystals come from AddCrystal and are not saved here.
    /// </summary>
    public void ConvertMaxComb()
    {
      int count = PlayerPrefs.GetInt($"{CurrentProfileID}_MaxCombo", -5);
      if (count > 0)
      {
                PlayerPrefs.DeleteKey($"{CurrentProfileID}_MaxCombo");
                AddCrystal(count * Singleton<ApplicationContainer>.Instance.GlobalConst.REMOVED_BOOSTER_CONVERT_MULT);
            }
    }
    }
}
