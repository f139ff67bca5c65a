/*
 * Read access to a player profile's identity, settings, currency counts and spending counters;
 * only EnergySpend, WOFSpins and FreeSpine can also be set through it. GetEnergyBotle returns the
 * bottle for a given EnergyBotleType, and SetInventary hands the profile a ProfilInventory.
 */
using Assets.Scripts.Core.Inventory;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.DataBase.Model.Profile
{
    public interface IProfile
    {
        string ProfileID { get;}
        string Name { get;}
        int AvatarIndex { get;}
        float Score { get;}
        byte Mode { get;}
        int EraseCount { get;}
        float MusicVolume { get;}
        float SoundVolume { get;}
        float VSDifficulty { get;}
        bool IsFullScreen { get;}
        bool IsSystemCursor { get;}
        int CristalCount { get;}
        int StrongBoxCrystalCount { get; }
        int LastRewardedStrongBoxCrystalCount { get; }
        int CristalSpend { get;}
        int EnergySpend { get; set; }
        int BoostsSpend { get;}
        int WOFSpins { get; set; }
        int FreeSpine { get; set; }
        bool GoldenAvatarActive { get; }

        EnergyBotle GetEnergyBotle(EnergyBotleType type);

        void SetInventary(ProfilInventory inventary);
    }
}
