/*
 * Selects between the regular and alternative safe progress bar layouts; Regular is 0 and
 * Alternative is 1.
 */
namespace Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Data
{

	public enum SafeProgressBarType
	{
		Regular,
		Alternative
	}
}
