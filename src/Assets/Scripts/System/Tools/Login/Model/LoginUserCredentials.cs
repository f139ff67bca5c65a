/*
 * Holds the signed-in user's id, token and display name and round-trips them through the game
 * state store, each under its own key from the global constants. Load overwrites all three fields
 * from storage and Save writes all three back, so saving right after loading writes the same
 * values again.
 */
namespace Assets.Scripts.System.Tools.Login.Model
{
    using Application;
    
    public class LoginUserCredentials
    {
        public string UserId;
        public string AuthToken;
        public string UserName;

        public void Load()
        {
            UserId = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(ApplicationContainer.Instance.GlobalConst.LOGIN_CREDENTIALS_USER_ID);
            AuthToken = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(ApplicationContainer.Instance.GlobalConst.LOGIN_CREDENTIALS_AUTH_TOKEN);
            UserName = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(ApplicationContainer.Instance.GlobalConst.LOGIN_CREDENTIALS_USER_NAME);
        }

        public void Save()
        {
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.LOGIN_CREDENTIALS_USER_ID, UserId);
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.LOGIN_CREDENTIALS_AUTH_TOKEN, AuthToken);
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.LOGIN_CREDENTIALS_USER_NAME, UserName);
        }
    }
}
