/*
 * Manages the list of profile ids, profiles read, written and deleted by id, and a separately
 * stored last profile id that can be read, set or deleted.
 */
using Assets.Scripts.System.DataBase.Model.Profile;
using System.Collections.Generic;

namespace Assets.Scripts.System.DataBase.Tools
{
    public interface ISystemState
    {
        void SetProfileIDs(List<string> profilesIDs);
        List<string> GetProfileIDs();
        
        bool HesProfile();
        
        Profile GetProfile(string profileID);
        void SetProfile(Profile profil);
        void DeleteProfile(string ID);
        
        void DeleteLastProfileID();
        string GetLastID();
        void SetLastID(string profileID);
    }
}
