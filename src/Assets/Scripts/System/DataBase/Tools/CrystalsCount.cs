using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.DataBase.Tools
{
    /// <summary>
    /// Cloud-backed crystal and free-spin counts. DeleteProfile deletes the deleted profile's Count key.
    /// </summary>
    public class CrystalsCount : CloudDataState
    {
        private const string CRYSTALS_COUNT = "CrystalsCount";
        private const string FREE_SPIN_COUNT = "FreeSpinCount";
        public DataAccessor<int> Count;
        public DataAccessor<int> FreeSpinCount;
        protected override void InitProperties()
        {
            Count = InitSimple(CRYSTALS_COUNT, 0);
            FreeSpinCount = InitSimple(FREE_SPIN_COUNT, 0);
        }
    }
}
