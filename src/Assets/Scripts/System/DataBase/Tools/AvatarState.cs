/*
 * Local-storage state with one int claim flag, default 0, under a key template with a {0} slot;
 * GameState.Avatar(id) fetches it per id.
 */
namespace Assets.Scripts.System.DataBase.Tools
{
    public class AvatarState : LocalDataState
    {
        private const string IS_AVATAR_CLAIMED = "avatar_{0}_data_is_claimed";

        public DataAccessor<int> IsAvatarClaimed;

        protected override void InitProperties()
        {
            IsAvatarClaimed = InitSimple(IS_AVATAR_CLAIMED, 0);
        }
    }
}
