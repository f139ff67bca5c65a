/*
 * Empty model satisfying the options data-model interface, holding no state.
 */
namespace Assets.Scripts.UI.Window.Options.Models
{
    public class OptionsDataModel : IOptionsDataModel
    {

    }
}
