/*
 * Holds one player's profile: name, avatar, score, mode, audio, screen and cursor settings, strong
 * box crystals and spend counters are stored here. Crystals, free spins, boosts, spend totals and
 * energy bottles are read from and written to a ProfilInventory object passed in through
 * SetInventary. Neither constructor sets that inventory, so SetInventary has to run before any
 * inventory-backed property, GetEnergyBotle or SaveInventaryBotel is used, or the null field
 * throws. ProfilesContainer edits these values and saves them through its game state.
 */
using System.Collections.Generic;
using Zenject;
using Assets.Scripts.System.Application;
using I2.Loc;
using UnityEngine;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools;

using Assets.Scripts.Core.Inventory;
using System;

namespace Assets.Scripts.System.DataBase.Model.Profile
{
    public class Profile : IProfile
    {
        private bool m_hasGoldenAvatar;
        private string m_ID = string.Empty;
        private string m_name = string.Empty;
        private int m_indexAvatar = -1;
        private float m_score;
        private byte m_mode;
        private int m_strongBoxCrystalCount;
        private int m_lastRewardedStrongBoxCrystalCount;
        private int m_eraseCount;
        private float m_musicVolume = 0.7f;
        private float m_soundVolume = 0.7f;
        private float m_vSDifficulty = 1;
        private bool m_isFullScreen = true;
        private bool m_isSystemCursor = false;
        private List<string> m_stateKeys;
        private int m_energySpend;
        private int m_WOFSpins = 0;
        /// <summary>
        /// Null until SetInventary is called; every inventory-backed member goes through this
        /// reference.
        /// </summary>
        private ProfilInventory m_inventary;
        
        public string ProfileID { get => m_ID; set => m_ID = value; }
        public float Score { get => m_score; set => m_score = value; }
        public byte Mode { get => m_mode; set => m_mode = value; }
        public int CristalCount { get => m_inventary.CristalCount; set => m_inventary.CristalCount = value; }
        public int FreeSpine { get => m_inventary.FreeSpins; set => m_inventary.FreeSpins = value; }
        /// <summary>
        /// Only an upper cap is applied. With a cap of 100, setting 130 stores 100, while negative
        /// values are stored unchanged. The += used by ProfilesContainer goes through this setter,
        /// so accumulated crystals are capped as well.
        /// </summary>
        public int StrongBoxCrystalCount { get => m_strongBoxCrystalCount; set => m_strongBoxCrystalCount = Math.Min(value, Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MAX_CRYSTALS); }
        public int LastRewardedStrongBoxCrystalCount { get => m_lastRewardedStrongBoxCrystalCount; set => m_lastRewardedStrongBoxCrystalCount = value; }
        public int EraseCount { get => m_eraseCount; set => m_eraseCount = value; }
        public float MusicVolume { get => m_musicVolume; set => m_musicVolume = value; }
        public float SoundVolume { get => m_soundVolume; set => m_soundVolume = value; }
        public float VSDifficulty { get => m_vSDifficulty; set => m_vSDifficulty = value; }
        public bool IsFullScreen { get => m_isFullScreen; set => m_isFullScreen = value; }
        public bool IsSystemCursor { get => m_isSystemCursor; set => m_isSystemCursor = value; }
        public int AvatarIndex { get => m_indexAvatar; set => m_indexAvatar = value; }
        public bool GoldenAvatarActive { get => m_hasGoldenAvatar; set => m_hasGoldenAvatar = value; }
        public int HintCount { get => m_inventary.HintCount; set => m_inventary.HintCount = value;  }
        public int LineHintCount { get => m_inventary.LineHintCount; set => m_inventary.LineHintCount = value;  }
        public int FreezeTimeCount { get => m_inventary.FreezeTimeCount; set => m_inventary.FreezeTimeCount = value;  }
        public int AddTimeCount { get => m_inventary.AddTimeCount; set => m_inventary.AddTimeCount = value;  }
        public int DoubleScoreCount { get => m_inventary.DoubleScoreCount; set => m_inventary.DoubleScoreCount = value;  }
        public int TrippleWildcardCount { get => m_inventary.TrippleWildcardCount; set => m_inventary.TrippleWildcardCount = value;  }
        public int MagnetCount { get => m_inventary.MagnetCount; set => m_inventary.MagnetCount = value;  }
       
        public string Name { get => m_name; set => m_name = value; }
        /// <summary>
        /// Read-only totals owned by the inventory; the profile cannot change them.
        /// </summary>
        public int CristalSpend => m_inventary.CristalSpend;
        public int BoostsSpend => m_inventary.BoostsSpend;
        /// <summary>
        /// Unlike the crystal and boost spend totals, the energy spend is kept on the profile
        /// itself.
        /// </summary>
        public int EnergySpend { get => m_energySpend; set => m_energySpend = value; }
        public int WOFSpins { get => m_WOFSpins; set => m_WOFSpins = value; }

        /// <summary>
        /// Array.Find returns null when the inventory holds no bottle of that type.
        /// ProfilesContainer.ChangeEnergyBotle calls a method on the result, so every type it is
        /// asked for must be present.
        /// </summary>
        public EnergyBotle GetEnergyBotle(EnergyBotleType type)
        {
           
            return Array.Find(m_inventary.EnergyBotles, it => it.Type == type);
        }

        /// <summary>
        /// Replaces the inventory reference itself; every inventory-backed property reads and
        /// writes the object passed here from then on.
        /// </summary>
        public void SetInventary(ProfilInventory inventary)
        {
            this.m_inventary = inventary;
        }


        /// <summary>
        /// Used for a profile loaded with saved values. The strong box count is written to the
        /// field directly, so the cap in StrongBoxCrystalCount is not applied here. The state key
        /// list is kept by reference. The integer score is widened to the float field, and the last
        /// rewarded strong box count stays 0.
        /// </summary>
        public Profile(string id,string name, int inderxAvatar, int score,byte mode,int eraseCount,float musicVolume,float soundVolume,float vSDifficulty,
            bool isFullScreen, bool isSystemCursor, List<string> satateKes, int energySpend, int WOFSpins,int strongBoxCrystalCount, bool hasGoldenAvatar)
        {
            m_ID = id;
            m_name = name;
            m_indexAvatar = inderxAvatar;
            m_score =score;
            m_mode = mode;
            m_strongBoxCrystalCount = strongBoxCrystalCount;
            m_eraseCount = eraseCount;
            m_musicVolume = musicVolume;
            m_soundVolume = soundVolume;
            m_vSDifficulty = vSDifficulty;
            m_isFullScreen = isFullScreen;
            m_isSystemCursor = isSystemCursor;
            m_stateKeys = satateKes;
            m_hasGoldenAvatar = hasGoldenAvatar;
            m_energySpend = energySpend;
            m_WOFSpins = WOFSpins;
        }

        /// <summary>
        /// Sets defaults for a new profile. Here the avatar index is 0, not the -1 from the field
        /// initializer, and the energy spend stays at its default of 0.
        /// </summary>
        public Profile()
        {
            m_ID = string.Empty;
            m_name = string.Empty;
            m_indexAvatar = 0;
            m_score = 0;
            m_mode = 0;
            m_strongBoxCrystalCount = 0;
            m_lastRewardedStrongBoxCrystalCount = 0;
            m_eraseCount = 0;
            m_musicVolume = 0.7f;
            m_soundVolume = 0.7f;
            m_vSDifficulty = 1;
            m_isFullScreen = true;
            m_isSystemCursor = false;
            m_stateKeys = new List<string>();
            m_WOFSpins= 0;

        }

        /// <summary>
        /// Hands persistence of the bottle counts to the inventory. ChangeEnergyBotle calls it only
        /// after a count change has been accepted.
        /// </summary>
        public void SaveInventaryBotel()
        {
            m_inventary.SaveEnergyBotle();
        }

       
    } 
}
