/*
 * Panel elements with implicit values starting from None at 0, so inserting a member shifts every
 * later value by one.
 */
namespace Assets.Scripts.System.Application
{
    public enum PanelElementType
    {
        None,
        LocationTop,
        LocationBottom,
        SettingsButton,
        Chat,
        GameTool,
        Rainbow,
        ReskinButton,
        ReskinPanel,
        ReskinBackPanel,
        SettingsPlate,
        ResourcesPanel,
        HotOrderPanel,
        HotOrderButton
    }
}
