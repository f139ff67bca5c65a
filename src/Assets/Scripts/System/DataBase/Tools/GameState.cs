/*
 * Gives game systems one entry point to persisted player data. Typed state objects come from
 * DataStateFactory, either as single instances or keyed by an id, a season, a level or a bot and
 * level pair, while the rest of the class works directly on Unity PlayerPrefs. Per-profile values
 * are stored under profileID + '_' + key, using the current profile from DataBaseHolder for the
 * generic getters and setters and an explicit id for profile records. Lists such as the profile
 * ids are packed into one string joined by '|' and split again on read. Every Set method ends with
 * PlayerPrefs.Save, so each write reaches disk as it happens.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Model.Profile;

namespace Assets.Scripts.System.DataBase.Tools
{
    /// <summary>
    /// HesProfile and HasKey are explicit interface members, so they can only be called through an
    /// ISystemState or IGameState reference.
    /// </summary>
    public class GameState : ISystemState, IGameState
    {
        /// <summary>
        /// Joins a profile id to a key, e.g. profile "Test_0" and key "hint" give "Test_0_hint".
        /// </summary>
        private char m_separator = '_';
        /// <summary>
        /// Taken once from the factory's shared instance; every state property and lookup below
        /// asks it again on each access, and this class caches no state object itself.
        /// </summary>
        private readonly DataStateFactory dataState = DataStateFactory.Instance;

        public GlobalState Global => this.dataState.GetInstance<GlobalState>();
        public EnergyState Energy => this.dataState.GetInstance<EnergyState>();
        
        /// <summary>
        /// Reads the season number from the session data at call time, so the returned state
        /// follows whatever season the session holds at that moment.
        /// </summary>
        public SeasonProgressState CurrentSeason()
        {
            return Season(Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason);
        }
        
        public SeasonProgressState Season(int num)
        {
            return this.dataState.GetInstance<SeasonProgressState>(num);
        }
        
        public LevelState Level(int num)
        {
            return this.dataState.GetInstance<LevelState>(num);
        }

        public AchievementState Achievement(int id)
        {
            return this.dataState.GetInstance<AchievementState>(id);
        }

        /// <summary>
        /// Both id and levelNum go to the factory, matching the two slots in LeaderboardBotState's
        /// key template.
        /// </summary>
        public LeaderboardBotState BotState(int id, int levelNum)
        {
            return this.dataState.GetInstance<LeaderboardBotState>(id, levelNum);
        }
        
        public GameEventsState GameEvents => this.dataState.GetInstance<GameEventsState>();
        
        public GameEventProgressState GameEventProgress(int id)
        {
            return this.dataState.GetInstance<GameEventProgressState>(id);
        }
        
        public InventoryState Inventory => this.dataState.GetInstance<InventoryState>();
        public ExtraStarsState ExtraStarsState => this.dataState.GetInstance<ExtraStarsState>();
        
        public AvatarState Avatar(int id)
        {
            return this.dataState.GetInstance<AvatarState>(id);
        }
        public EnergyBotelState EnergyBotelState => this.dataState.GetInstance<EnergyBotelState>();
        public CrystalsCount CrystalsCountState => this.dataState.GetInstance<CrystalsCount>();
        public CristalCountSpent CristalsCountSpentState => this.dataState.GetInstance<CristalCountSpent>();
        
        public TimedGameEventProgressState TimedGameEventProgress(int id)
        {
            return this.dataState.GetInstance<TimedGameEventProgressState>(id);
        }
        
        public PermanentGameEventProgressState PermanentGameEventProgress(int id)
        {
            return this.dataState.GetInstance<PermanentGameEventProgressState>(id);
        }

        
        public BoostConsumable BoostConsumableState => this.dataState.GetInstance<BoostConsumable>();

        public BoostNonConsumable BoostNonConsumableState =>
                this.dataState.GetInstance<BoostNonConsumable>();

        

        public BoostSpent BoostSpentState => this.dataState.GetInstance<BoostSpent>();
        public MysteryBalloonOfferProgressState MysteryBalloonOfferProgressState =>
            this.dataState.GetInstance<MysteryBalloonOfferProgressState>();
        
        /// <summary>
        /// Reads the global profile list, whose key has no profile prefix; a missing key gives "",
        /// which ConvertStringToList turns into an empty list.
        /// </summary>
        public List<string> GetProfileIDs()
        {
            return ConvertStringToList(UnityEngine.PlayerPrefs.GetString(Singleton<ApplicationContainer>.Instance.GlobalConst.KEY_PROFILES, string.Empty));
        }

        /// <summary>
        /// These getters build the key from the current profile id at call time, so the same key
        /// reads a different value once the current profile changes; a missing key returns the
        /// given default, and GetStateStringValue returns "".
        /// </summary>
        public float GetStateFloatValue(string key, float defaultValue = 0f)
        {
            return UnityEngine.PlayerPrefs.GetFloat(Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileID + m_separator + key, defaultValue);
        }

        public int GetStateIntValue(string key, int defaultValue = 0)
        {
            return UnityEngine.PlayerPrefs.GetInt(Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileID + m_separator + key, defaultValue);
        }

        public string GetStateStringValue(string key)
        {
            return UnityEngine.PlayerPrefs.GetString(Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileID + m_separator + key, string.Empty);
        }

        /// <summary>
        /// Ids must not contain '|', since GetProfileIDs splits on it; duplicate ids are stored as
        /// given but collapse to one on read.
        /// </summary>
        public void SetProfileIDs(List<string> profilesIDs)
        {
            UnityEngine.PlayerPrefs.SetString(Singleton<ApplicationContainer>.Instance.GlobalConst.KEY_PROFILES, ConvertListToString(profilesIDs));
            UnityEngine.PlayerPrefs.Save();
        }

        /// <summary>
        /// Each overload writes under the current profile's prefix and calls Save at once.
        /// </summary>
        public void SetState(string key, int value)
        {
            UnityEngine.PlayerPrefs.SetInt(Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileID + m_separator + key, value);
            UnityEngine.PlayerPrefs.Save();
        }

        public void SetState(string key, float value)
        {
            UnityEngine.PlayerPrefs.SetFloat(Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileID + m_separator + key, value);
            UnityEngine.PlayerPrefs.Save();
        }

        public void SetState(string key, string value)
        {
            UnityEngine.PlayerPrefs.SetString(Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileID + m_separator + key, value);
            UnityEngine.PlayerPrefs.Save();
        }

        /// <summary>
        /// HasKey guards the delete, and Save runs whether or not the key existed.
        /// </summary>
        public void RemoveState(string key)
        {
            if (UnityEngine.PlayerPrefs.HasKey(Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileID + m_separator + key))
                UnityEngine.PlayerPrefs.DeleteKey(Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileID + m_separator + key);
            UnityEngine.PlayerPrefs.Save();
        }

        /// <summary>
        /// A null or empty id yields a default Profile without reading PlayerPrefs; otherwise every
        /// field is read under profileID + '_' + its constant, with the inline defaults used for
        /// missing keys.
        /// </summary>
        public Profile GetProfile(string profileID)
        {

            if (!string.IsNullOrEmpty(profileID))
            {
                // Score is stored as a float and truncated toward zero on read, e.g. 152.9 becomes
                // 152, and Mode is narrowed to a byte. Booleans are stored as ints, any non-zero
                // value reading as true; the fullscreen default is the current Screen.fullScreen
                // turned into 1 or 0, and the energy-spend read falls back to GetInt's own default
                // of 0.
                return new Profile(profileID,
                    UnityEngine.PlayerPrefs.GetString(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_NAME, string.Empty),
                    UnityEngine.PlayerPrefs.GetInt(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_AVATAR, Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_PLAYER_AVATAR_INDEX),
                    (int)UnityEngine.PlayerPrefs.GetFloat(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_SCORE, 0),
                    (byte)UnityEngine.PlayerPrefs.GetInt(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_MODE, 1),                    
                    UnityEngine.PlayerPrefs.GetInt(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_ERASE_COUNT, 5),
                    UnityEngine.PlayerPrefs.GetFloat(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_MUSIC_VOLUME, 0.7f),
                    UnityEngine.PlayerPrefs.GetFloat(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_SOUND_VOLUME, 0.7f),
                    UnityEngine.PlayerPrefs.GetFloat(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_VS_DIFFICULTY, 1f),
                    global::System.Convert.ToBoolean(UnityEngine.PlayerPrefs.GetInt(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_IS_FULLSCREEN, global::System.Convert.ToInt16(UnityEngine.Screen.fullScreen))),
                    global::System.Convert.ToBoolean(UnityEngine.PlayerPrefs.GetInt(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_IS_SYSTEMCURSOR, 0)),
                    ConvertStringToList(UnityEngine.PlayerPrefs.GetString(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_STATE_KEYS, string.Empty)),
                    UnityEngine.PlayerPrefs.GetInt(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_ENERGY_SPEND),
                    UnityEngine.PlayerPrefs.GetInt(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_WOF_SPINS_COUNT, 0),
                    UnityEngine.PlayerPrefs.GetInt(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_STRONGBOX_CRYSTAL_COUNT, 0),
                    global::System.Convert.ToBoolean(UnityEngine.PlayerPrefs.GetInt(profileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_GOLDEN_AVATAR_FRAME, 0))
                    );
            }
            // Reached only for null or empty ids; the Profile default constructor sets the field
            // values.
            return new Profile();
        }
        
        /// <summary>
        /// Writes each field under the profile's own id rather than the current profile and saves
        /// once at the end; Score goes in as a float to match the GetFloat read in GetProfile, and
        /// the booleans go in as 0 or 1.
        /// </summary>
        public void SetProfile(Profile profile)
        {
            UnityEngine.PlayerPrefs.SetInt(profile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_AVATAR, profile.AvatarIndex);
            UnityEngine.PlayerPrefs.SetString(profile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_NAME, profile.Name);
            UnityEngine.PlayerPrefs.SetFloat(profile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_SCORE, profile.Score);
            UnityEngine.PlayerPrefs.SetInt(profile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_MODE, profile.Mode);
            UnityEngine.PlayerPrefs.SetInt(profile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_STRONGBOX_CRYSTAL_COUNT, profile.StrongBoxCrystalCount);
            UnityEngine.PlayerPrefs.SetInt(profile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_ERASE_COUNT, profile.EraseCount);
            UnityEngine.PlayerPrefs.SetFloat(profile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_MUSIC_VOLUME, profile.MusicVolume);
            UnityEngine.PlayerPrefs.SetFloat(profile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_SOUND_VOLUME, profile.SoundVolume);
            UnityEngine.PlayerPrefs.SetFloat(profile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_VS_DIFFICULTY, profile.VSDifficulty);
            UnityEngine.PlayerPrefs.SetInt(profile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_IS_FULLSCREEN, global::System.Convert.ToInt16(profile.IsFullScreen));
            UnityEngine.PlayerPrefs.SetInt(profile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_IS_SYSTEMCURSOR, global::System.Convert.ToInt16(profile.IsSystemCursor));
            UnityEngine.PlayerPrefs.SetInt(profile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_ENERGY_SPEND, profile.EnergySpend);
            UnityEngine.PlayerPrefs.SetInt(profile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_WOF_SPINS_COUNT, profile.WOFSpins);
            UnityEngine.PlayerPrefs.Save();
        }        

        /// <summary>
        /// Falls back when no last id is stored or it is empty: "Test_0" in debug mode, otherwise
        /// the device's unique identifier. The fallback is returned but not written back; SetLastID
        /// is what stores an id.
        /// </summary>
        public string GetLastID()
        {
            string ID = UnityEngine.PlayerPrefs.GetString(Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_PROFILE_NAME, string.Empty);
            if (string.IsNullOrEmpty(ID))
            {
                if (Singleton<ApplicationContainer>.Instance.IsDebugMode)
                {
                    ID = "Test_0";
                }
                else
                {
                    ID = UnityEngine.SystemInfo.deviceUniqueIdentifier;
                }
            }


            return ID;
        }

        /// <summary>
        /// True as soon as the profile list key exists, even when the list is empty, because
        /// SetProfileIDs with no ids still writes an empty string.
        /// </summary>
        bool ISystemState.HesProfile()
        {
            return UnityEngine.PlayerPrefs.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.KEY_PROFILES);
        }

        /// <summary>
        /// Checks the current profile's prefixed key, so it agrees with the GetState and SetState
        /// methods rather than with the global keys.
        /// </summary>
        bool IGameState.HasKey(string key) => UnityEngine.PlayerPrefs.HasKey(Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileID + m_separator + key);

        /// <summary>
        /// Loads the profile first and deletes by its ProfileID; DeleteKey ignores keys that are
        /// absent, so no existence checks are needed. The id itself stays in the profile list and
        /// as the last id; SetProfileIDs and DeleteLastProfileID handle those keys.
        /// </summary>
        public void DeleteProfile(string profileID)
        {
            var _prifile = GetProfile(profileID);
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_AVATAR);
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_SCORE);
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_CRISTAL_COUNT);
            // The crystal key comes from the CrystalsCount accessor rather than a constant, so
            // deletion also calls into DataStateFactory for that state.
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + CrystalsCountState.Count.Key);
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_STRONGBOX_CRYSTAL_COUNT);
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_NAME);
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_MODE);
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_ERASE_COUNT);
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_MUSIC_VOLUME);
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_SOUND_VOLUME);
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_VS_DIFFICULTY);
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_IS_FULLSCREEN);
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_IS_SYSTEMCURSOR);
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PROFILE_STATE_KEYS);
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_ENERGY_SPEND);

            // Boost keys are the enum member names from ToString, e.g. profile "p1" and
            // ConsumableLevelBoostType.Hint give "p1_Hint".
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + ConsumableLevelBoostType.Hint.ToString());
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + ConsumableLevelBoostType.LineHint.ToString());
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + ConsumableLevelBoostType.FreezeTime.ToString());
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + NonConsumableLevelBoostType.AddTime.ToString());
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + NonConsumableLevelBoostType.DoubleScore.ToString());
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator +
                                              NonConsumableLevelBoostType.TrippleWildcard.ToString());
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + NonConsumableLevelBoostType.Magnet.ToString());
            UnityEngine.PlayerPrefs.DeleteKey(_prifile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_WOF_SPINS_COUNT);
            // One Save covers all the deletions above.
            UnityEngine.PlayerPrefs.Save();
        }

        /// <summary>
        /// No Save follows here, so the removal is written to disk with the next PlayerPrefs.Save
        /// call.
        /// </summary>
        public void DeleteLastProfileID()
        {
            UnityEngine.PlayerPrefs.DeleteKey(Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_PROFILE_NAME);
        }

        public void SetLastID(string profileID)
        {
            UnityEngine.PlayerPrefs.SetString(Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_PROFILE_NAME, profileID);
            UnityEngine.PlayerPrefs.Save();
        }

        /// <summary>
        /// Puts '|' between items but not after the last, e.g. ["a","b","c"] gives "a|b|c"; an
        /// empty list gives "", which ConvertStringToList reads back as an empty list. A null list
        /// throws at the Count check.
        /// </summary>
        private string ConvertListToString(List<string> state)
        {
            global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();

            int index = 0;
            if (state.Count > 0)
            {
                foreach (var item in state)
                {
                    builder.Append(item);
                    // index tracks the position so that no separator follows the final item.
                    if (index != state.Count - 1)
                        builder.Append(m_separatorFrom);
                    index++;
                }

            }

            return builder.ToString();
        }

        /// <summary>
        /// Declared after its first use, which is fine for a field; both converters must use this
        /// same character, or stored lists split differently from how they were joined.
        /// </summary>
        private char m_separatorFrom = '|';

        /// <summary>
        /// Null or "" gives an empty list, so an unset key means no entries. Otherwise the split
        /// keeps first occurrences in order and drops repeats, e.g. "a|b|a" gives ["a","b"]; empty
        /// segments, as in "a||b", are kept once as "".
        /// </summary>
        private List<string> ConvertStringToList(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return new List<string>();
            }
            List<string> result = new List<string>();
            string[] splitedStrs = str.Split(m_separatorFrom);
            foreach (var item in splitedStrs)
            {
                if (!result.Contains(item))
                    result.Add(item);
            }

            return result;
        }
    }
}
