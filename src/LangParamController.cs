/*
 * Registers itself with the I2 Localization parameter managers on enable. It returns the current
 * profile name for the PLAYER_NAME parameter and an empty string for any other name.
 */
using Assets.Scripts.System.Application;
using I2.Loc;

public class LangParamController : UnityEngine.MonoBehaviour, ILocalizationParamsManager
{
    private void OnEnable() => LocalizationManager.ParamManagers.Add(this);
	    
    public string GetParameterValue(string Param)
    {
        if(Param.Equals("PLAYER_NAME"))
        {
            return Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileName;
        }
            
        return string.Empty;
    }
}
