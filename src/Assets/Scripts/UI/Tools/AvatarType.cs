/*
 * Three avatar kinds; Default is value zero, the enum default.
 */
namespace Assets.Scripts.UI.Tools
{
    public enum AvatarType
    {
        Default,
        Seasonal,
        Rewarded
    }
}
