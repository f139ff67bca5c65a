/*
 * Holds one profile's crystals, free spins, seven boost counters and energy bottles, all backed by
 * counters in the game state database. Initializ stores the profile and database and merges legacy
 * PlayerPrefs values into the database, deleting those keys. It then caches the current counts in
 * fields and hands itself to the profile. Getters read the database directly. Setters compare the
 * new value with the cached field, add any decrease to a spent total, and write both the value and
 * that total back. Energy bottles are rebuilt whenever the data validation event fires.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Model.Profile;
using UnityEngine;

namespace Assets.Scripts.Core.Inventory
{
    public class ProfilInventory
    {
        private IProfile m_currentProfile = null;
        private DataBaseHolder m_dataBaseHolder = null;
        /// <summary>
        /// Filled by GetEnergyBotle with one slot per entry in ENERGY_BOTLE_VALUE, and written back
        /// to the database by SaveEnergyBotle.
        /// </summary>
        private EnergyBotle[] m_energyBotles = null;
        /// <summary>
        /// Cached crystal count that the CristalCount setter diffs against; only InitCristals and
        /// the setter refresh it, since the getter reads the database instead.
        /// </summary>
        private int m_cristalCount = 0;
        /// <summary>
        /// Running total of crystals spent, loaded from the database and raised only by decreases
        /// made through CristalCount.
        /// </summary>
        private int m_cristalSpend = 0;
        private int m_hintCount = 0;
        private int m_lineHintCount = 0;
        private int m_freezeTimeCount = 0;
        private int m_addTimeBoostCount = 0;
        private int m_doubleScoreCount = 0;
        private int m_trippleWildcardCount = 0;
        private int m_magnetCount = 0;
        /// <summary>
        /// One spent total shared by all seven boost setters, so a decrease in any of them adds to
        /// it.
        /// </summary>
        private int m_boostsSpend = 0;
        /// <summary>
        /// Joins the profile ID and a key name in every legacy PlayerPrefs key, e.g. profile ID +
        /// '_' + "Hint".
        /// </summary>
        private char m_separator = '_';
        private int m_freeSpeens = 0;
        public EnergyBotle[] EnergyBotles => m_energyBotles;

        public int CristalCount
        {
            get
            {
                // Reads the database, so it can differ from m_cristalCount if the database is
                // changed elsewhere; the setter's diff still uses the cached field.
                return (int)m_dataBaseHolder.GameState.CrystalsCountState.Count;
            }
            set
            {
                // Only decreases count as spending. Cached 50 set to 30 adds 20 to the spent
                // total, while 50 set to 70 clamps -20 to 0 and adds nothing.
                int cristalSpend = Mathf.Clamp(m_cristalCount - value, 0, int.MaxValue);
                m_cristalSpend += cristalSpend;
                m_cristalCount = value;
                // Both database counters are written on every set, even when nothing was spent.
                m_dataBaseHolder.GameState.CrystalsCountState.Count.Set(m_cristalCount);
                m_dataBaseHolder.GameState.CristalsCountSpentState.Count.Set(m_cristalSpend);
            }
        }

        public int FreeSpins
        {
            // Free spins live in the crystal state record; the setter writes the same counter and
            // does not touch any spent total.
            get { return (int)m_dataBaseHolder.GameState.CrystalsCountState.FreeSpinCount; }

            set
            {
                m_freeSpeens = value;
                m_dataBaseHolder.GameState.CrystalsCountState.FreeSpinCount.Set(m_freeSpeens);
            }
        }

        public int HintCount
        {
            get
            {
                return (int)m_dataBaseHolder.GameState.BoostConsumableState.Hint;
            }
            set
            {
                // Same rule as crystals, but the decrease goes into the shared boost total: cached
                // hints of 4 set to 1 adds 3 to BoostsSpend.
                int boostSpend = Mathf.Clamp(m_hintCount - value, 0, int.MaxValue);
                m_boostsSpend += boostSpend;
                m_hintCount = value;
                m_dataBaseHolder.GameState.BoostConsumableState.Hint.Set(m_hintCount);
                m_dataBaseHolder.GameState.BoostSpentState.Count.Set(m_boostsSpend);
            }
        }

        public int LineHintCount
        {
            get
            {
                return (int)m_dataBaseHolder.GameState.BoostConsumableState.LineHint;
            }
            set
            {
                int boostSpend = Mathf.Clamp(m_lineHintCount - value, 0, int.MaxValue);
                m_boostsSpend += boostSpend;
                m_lineHintCount = value;
                m_dataBaseHolder.GameState.BoostConsumableState.LineHint.Set(m_lineHintCount);
                m_dataBaseHolder.GameState.BoostSpentState.Count.Set(m_boostsSpend);
            }
        }

        public int FreezeTimeCount
        {
            get
            {
                return (int)m_dataBaseHolder.GameState.BoostConsumableState.FreezTime;
            }
            set
            {
                int boostSpend = Mathf.Clamp(m_freezeTimeCount - value, 0, int.MaxValue);
                m_boostsSpend += boostSpend;
                m_freezeTimeCount = value;
                m_dataBaseHolder.GameState.BoostConsumableState.FreezTime.Set(m_freezeTimeCount);
                m_dataBaseHolder.GameState.BoostSpentState.Count.Set(m_boostsSpend);
            }
        }

        public int AddTimeCount
        {
            get
            {
                return (int)m_dataBaseHolder.GameState.BoostNonConsumableState.AddTimeCount;
            }
            set
            {
                // AddTime, DoubleScore, TrippleWildcard and Magnet are stored in the
                // non-consumable state record but still feed the same BoostsSpend total as the
                // consumable boosts.
                int boostSpend = Mathf.Clamp(m_addTimeBoostCount - value, 0, int.MaxValue);
                m_boostsSpend += boostSpend;
                m_addTimeBoostCount = value;
                m_dataBaseHolder.GameState.BoostNonConsumableState.AddTimeCount.Set(m_addTimeBoostCount);
                m_dataBaseHolder.GameState.BoostSpentState.Count.Set(m_boostsSpend);
            }
        }

        public int DoubleScoreCount
        {
            get
            {
                return (int)m_dataBaseHolder.GameState.BoostNonConsumableState.DoubleScoreCount;
            }
            set
            {
                int boostSpend = Mathf.Clamp(m_doubleScoreCount - value, 0, int.MaxValue);
                m_boostsSpend += boostSpend;
                m_doubleScoreCount = value;
                m_dataBaseHolder.GameState.BoostNonConsumableState.DoubleScoreCount.Set(m_doubleScoreCount);
                m_dataBaseHolder.GameState.BoostSpentState.Count.Set(m_boostsSpend);
            }
        }

        public int TrippleWildcardCount
        {
            get
            {
                return (int)m_dataBaseHolder.GameState.BoostNonConsumableState.WildCartCount;
            }
            set
            {
                int boostSpend = Mathf.Clamp(m_trippleWildcardCount - value, 0, int.MaxValue);
                m_boostsSpend += boostSpend;
                m_trippleWildcardCount = value;
                m_dataBaseHolder.GameState.BoostNonConsumableState.WildCartCount.Set(m_trippleWildcardCount);
                m_dataBaseHolder.GameState.BoostSpentState.Count.Set(m_boostsSpend);
            }
        }

        public int MagnetCount
        {
            get
            {
                return (int)m_dataBaseHolder.GameState.BoostNonConsumableState.MagneteCount;
            }
            set
            {
                int boostSpend = Mathf.Clamp(m_magnetCount - value, 0, int.MaxValue);
                m_boostsSpend += boostSpend;
                m_magnetCount = value;
                m_dataBaseHolder.GameState.BoostNonConsumableState.MagneteCount.Set(m_magnetCount);
                m_dataBaseHolder.GameState.BoostSpentState.Count.Set(m_boostsSpend);
            }
        }

        /// <summary>
        /// These return the cached totals, which are loaded from the database only once Initializ
        /// has run.
        /// </summary>
        public int BoostsSpend { get { return m_boostsSpend; } }
        public int CristalSpend { get { return m_cristalSpend; } }

        /// <summary>
        /// Must run before any setter, because the setters diff against fields filled here and
        /// write through m_dataBaseHolder, which is null until then.
        /// </summary>
        public void Initializ(IProfile currentProfile, DataBaseHolder dataBaseHolder)
        {
            m_currentProfile = currentProfile;
            m_dataBaseHolder = dataBaseHolder;
            // The handler is added on each call to Initializ and is not removed anywhere in this
            // class, so every later validation event rebuilds the energy bottles.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDataValidatCompleteEvent += InitEnergyBotel;
            // Energy bottles, crystals and boosts each merge legacy values into the database
            // before their fields are cached, and only then is the inventory passed to the
            // profile.
            InitEnergyBotel();
            InitCristals();
            InitBoosts();
            SetIventaryToProfil();
        }

        private void InitEnergyBotel()
        {
            m_energyBotles = GetEnergyBotle();
            // Writes the merged counts back straight away, so the legacy keys deleted in
            // GetEnergyBotle are not lost.
            SaveEnergyBotle();
        }

        private void InitCristals()
        {
            // Crystals held in the global state record are moved into this profile. For example, a
            // global 10 with a profile 5 gives 15, and the global counter is cleared so a later
            // call finds 0 and skips this step.
            int value = (int)Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Global.CrystalsCount;
            if (value != 0)
            {
                int cristalValue = (int)m_dataBaseHolder.GameState.CrystalsCountState.Count;
                cristalValue += value;
                m_dataBaseHolder.GameState.CrystalsCountState.Count.Set(cristalValue);
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Global.CrystalsCount.Clear();
            }

            //Clear SAVE STATE
            if (PlayerPrefs.HasKey(m_currentProfile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_CRISTAL_SPEND))
            {
                // A legacy spent value is added to the database spent total and its key is
                // deleted, so a second run finds no key and adds nothing.
                value = PlayerPrefs.GetInt(m_currentProfile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_CRISTAL_SPEND);
                int valueData = (int)m_dataBaseHolder.GameState.CristalsCountSpentState.Count;
                m_dataBaseHolder.GameState.CristalsCountSpentState.Count.Set(value + valueData);
                PlayerPrefs.DeleteKey(m_currentProfile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_CRISTAL_SPEND);
            }

            // The fields are cached after the merges above, so the setters diff against the merged
            // values.
            m_cristalCount = (int)m_dataBaseHolder.GameState.CrystalsCountState.Count;
            m_cristalSpend = (int)m_dataBaseHolder.GameState.CristalsCountSpentState.Count;
            m_freeSpeens = (int)m_dataBaseHolder.GameState.CrystalsCountState.FreeSpinCount;
        }

        private void InitBoosts()
        {
            // Runs before the fields are cached so they hold the counts with legacy values already
            // added.
            ValidateOldSaveBoost();
            m_hintCount = (int)m_dataBaseHolder.GameState.BoostConsumableState.Hint;
            m_lineHintCount = (int)m_dataBaseHolder.GameState.BoostConsumableState.LineHint;
            m_freezeTimeCount = (int)m_dataBaseHolder.GameState.BoostConsumableState.FreezTime;
            m_doubleScoreCount = (int)m_dataBaseHolder.GameState.BoostNonConsumableState.DoubleScoreCount;
            m_addTimeBoostCount = (int)m_dataBaseHolder.GameState.BoostNonConsumableState.AddTimeCount;
            m_magnetCount = (int)m_dataBaseHolder.GameState.BoostNonConsumableState.MagneteCount;
            m_trippleWildcardCount = (int)m_dataBaseHolder.GameState.BoostNonConsumableState.WildCartCount;
            m_boostsSpend = (int)m_dataBaseHolder.GameState.BoostSpentState.Count;
        }

        private void SetIventaryToProfil()
        {
            m_currentProfile.SetInventary(this);
        }

        private EnergyBotle[] GetEnergyBotle()
        {
            // The array length equals the number of configured entries, and i advances once per
            // entry in dictionary enumeration order, so slot i matches the i-th entry.
            int count = Singleton<ApplicationContainer>.Instance.GlobalConst.ENERGY_BOTLE_VALUE.Count;
            int i = 0;
            EnergyBotle[] result = new EnergyBotle[count];

            foreach (var item in Singleton<ApplicationContainer>.Instance.GlobalConst.ENERGY_BOTLE_VALUE)
            {
                int value = 0;
                switch (item.Key)
                {
                    case EnergyBotleType.Energy12:
                        {
                            value = 0;
                            // The legacy key is profile ID + '_' + the enum name, e.g. Energy12.
                            // Its value is added to the database count and the key is deleted, so
                            // the amount is merged only once.
                            if (PlayerPrefs.HasKey(m_currentProfile.ProfileID + m_separator + item.Key.ToString()))
                            {
                                value = PlayerPrefs.GetInt(m_currentProfile.ProfileID + m_separator + item.Key.ToString(), 0);
                                PlayerPrefs.DeleteKey(m_currentProfile.ProfileID + m_separator + item.Key.ToString());
                            }
                            // Example: a database count of 2 and a legacy 3 give a bottle of 5.
                            // Without a legacy key the database count is used unchanged.
                            result[i] = new EnergyBotle(item.Key, (int)m_dataBaseHolder.GameState.EnergyBotelState.Count12 + value);
                            break;
                        }
                    case EnergyBotleType.Energy36:
                        {
                            value = 0;
                            if (PlayerPrefs.HasKey(m_currentProfile.ProfileID + m_separator + item.Key.ToString()))
                            {
                                value = PlayerPrefs.GetInt(m_currentProfile.ProfileID + m_separator + item.Key.ToString(), 0);
                                PlayerPrefs.DeleteKey(m_currentProfile.ProfileID + m_separator + item.Key.ToString());
                            }
                            result[i] = new EnergyBotle(item.Key, (int)m_dataBaseHolder.GameState.EnergyBotelState.Count36 + value);
                            break;
                        }
                    case EnergyBotleType.Energy60:
                        {
                            value = 0;
                            if (PlayerPrefs.HasKey(m_currentProfile.ProfileID + m_separator + item.Key.ToString()))
                            {
                                value = PlayerPrefs.GetInt(m_currentProfile.ProfileID + m_separator + item.Key.ToString(), 0);
                                PlayerPrefs.DeleteKey(m_currentProfile.ProfileID + m_separator + item.Key.ToString());
                            }
                            result[i] = new EnergyBotle(item.Key, (int)m_dataBaseHolder.GameState.EnergyBotelState.Count60 + value);
                            break;
                        }
                    case EnergyBotleType.Energy100:
                        {
                            value = 0;
                            if (PlayerPrefs.HasKey(m_currentProfile.ProfileID + m_separator + item.Key.ToString()))
                            {
                                value = PlayerPrefs.GetInt(m_currentProfile.ProfileID + m_separator + item.Key.ToString(), 0);
                                PlayerPrefs.DeleteKey(m_currentProfile.ProfileID + m_separator + item.Key.ToString());
                            }
                            result[i] = new EnergyBotle(item.Key, (int)m_dataBaseHolder.GameState.EnergyBotelState.Count100 + value);
                            break;
                        }
                }
                i++;
            }

            return result;
        }

        public void SaveEnergyBotle()
        {
            foreach (var item in m_energyBotles)
            {
                // Each bottle type has its own database counter, so the order of m_energyBotles
                // does not affect what is stored.
                switch (item.Type)
                {
                    case EnergyBotleType.Energy12:
                        {
                            m_dataBaseHolder.GameState.EnergyBotelState.Count12.Set(item.Count);
                            break;
                        }
                    case EnergyBotleType.Energy36:
                        {
                            m_dataBaseHolder.GameState.EnergyBotelState.Count36.Set(item.Count);
                            break;
                        }
                    case EnergyBotleType.Energy60:
                        {
                            m_dataBaseHolder.GameState.EnergyBotelState.Count60.Set(item.Count);
                            break;
                        }
                    case EnergyBotleType.Energy100:
                        {
                            m_dataBaseHolder.GameState.EnergyBotelState.Count100.Set(item.Count);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Applies one pattern to the three consumable boosts, the four non-consumable boosts and
        /// the shared spent total: a legacy PlayerPrefs value is added to the database counter and
        /// its key is deleted. Example: a database hint count of 2 and a legacy 4 store 6.
        /// </summary>
        private void ValidateOldSaveBoost()
        {
            int value = 0;
            int valueData = 0;

            // The keys use enum member names, so renaming a member changes which legacy key is
            // read.
            if (PlayerPrefs.HasKey(m_currentProfile.ProfileID + m_separator + ConsumableLevelBoostType.Hint.ToString()))
            {
                value = PlayerPrefs.GetInt(m_currentProfile.ProfileID + m_separator + ConsumableLevelBoostType.Hint.ToString());
                valueData = (int)m_dataBaseHolder.GameState.BoostConsumableState.Hint;
                m_dataBaseHolder.GameState.BoostConsumableState.Hint.Set(value + valueData);
                // Deleting the key after the write keeps a second call from adding the same amount
                // again.
                PlayerPrefs.DeleteKey(m_currentProfile.ProfileID + m_separator + ConsumableLevelBoostType.Hint.ToString());
            }

            if (PlayerPrefs.HasKey(m_currentProfile.ProfileID + m_separator + ConsumableLevelBoostType.LineHint.ToString()))
            {
                value = PlayerPrefs.GetInt(m_currentProfile.ProfileID + m_separator + ConsumableLevelBoostType.LineHint.ToString());
                valueData = (int)m_dataBaseHolder.GameState.BoostConsumableState.LineHint;
                m_dataBaseHolder.GameState.BoostConsumableState.LineHint.Set(value + valueData);
                PlayerPrefs.DeleteKey(m_currentProfile.ProfileID + m_separator + ConsumableLevelBoostType.LineHint.ToString());
            }

            if (PlayerPrefs.HasKey(m_currentProfile.ProfileID + m_separator + ConsumableLevelBoostType.FreezeTime.ToString()))
            {
                value = PlayerPrefs.GetInt(m_currentProfile.ProfileID + m_separator + ConsumableLevelBoostType.FreezeTime.ToString());
                valueData = (int)m_dataBaseHolder.GameState.BoostConsumableState.FreezTime;
                m_dataBaseHolder.GameState.BoostConsumableState.FreezTime.Set(value + valueData);
                PlayerPrefs.DeleteKey(m_currentProfile.ProfileID + m_separator + ConsumableLevelBoostType.FreezeTime.ToString());
            }

            if (PlayerPrefs.HasKey(m_currentProfile.ProfileID + m_separator + NonConsumableLevelBoostType.Magnet.ToString()))
            {
                value = PlayerPrefs.GetInt(m_currentProfile.ProfileID + m_separator + NonConsumableLevelBoostType.Magnet.ToString());
                valueData = (int)m_dataBaseHolder.GameState.BoostNonConsumableState.MagneteCount;
                m_dataBaseHolder.GameState.BoostNonConsumableState.MagneteCount.Set(value + valueData);
                PlayerPrefs.DeleteKey(m_currentProfile.ProfileID + m_separator + NonConsumableLevelBoostType.Magnet.ToString());
            }

            if (PlayerPrefs.HasKey(m_currentProfile.ProfileID + m_separator + NonConsumableLevelBoostType.AddTime.ToString()))
            {
                value = PlayerPrefs.GetInt(m_currentProfile.ProfileID + m_separator + NonConsumableLevelBoostType.AddTime.ToString());
                valueData = (int)m_dataBaseHolder.GameState.BoostNonConsumableState.AddTimeCount;
                m_dataBaseHolder.GameState.BoostNonConsumableState.AddTimeCount.Set(value + valueData);
                PlayerPrefs.DeleteKey(m_currentProfile.ProfileID + m_separator + NonConsumableLevelBoostType.AddTime.ToString());
            }

            if (PlayerPrefs.HasKey(m_currentProfile.ProfileID + m_separator + NonConsumableLevelBoostType.DoubleScore.ToString()))
            {
                value = PlayerPrefs.GetInt(m_currentProfile.ProfileID + m_separator + NonConsumableLevelBoostType.DoubleScore.ToString());
                valueData = (int)m_dataBaseHolder.GameState.BoostNonConsumableState.DoubleScoreCount;
                m_dataBaseHolder.GameState.BoostNonConsumableState.DoubleScoreCount.Set(value + valueData);
                PlayerPrefs.DeleteKey(m_currentProfile.ProfileID + m_separator + NonConsumableLevelBoostType.DoubleScore.ToString());
            }

            if (PlayerPrefs.HasKey(m_currentProfile.ProfileID + m_separator + NonConsumableLevelBoostType.TrippleWildcard.ToString()))
            {
                value = PlayerPrefs.GetInt(m_currentProfile.ProfileID + m_separator + NonConsumableLevelBoostType.TrippleWildcard.ToString());
                valueData = (int)m_dataBaseHolder.GameState.BoostNonConsumableState.WildCartCount;
                m_dataBaseHolder.GameState.BoostNonConsumableState.WildCartCount.Set(value + valueData);
                PlayerPrefs.DeleteKey(m_currentProfile.ProfileID + m_separator + NonConsumableLevelBoostType.TrippleWildcard.ToString());
            }

            // The spent total uses a key name from GlobalConst rather than an enum name, the same
            // source InitCristals uses for crystals.
            if (PlayerPrefs.HasKey(m_currentProfile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_BOOSTS_SPEND))
            {
                value = PlayerPrefs.GetInt(m_currentProfile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_BOOSTS_SPEND);
                valueData = (int)m_dataBaseHolder.GameState.BoostSpentState.Count;
                m_dataBaseHolder.GameState.BoostSpentState.Count.Set(value + valueData);
                PlayerPrefs.DeleteKey(m_currentProfile.ProfileID + m_separator + Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYER_BOOSTS_SPEND);
            }
        }
    }
}
