/*
 * Lifecycle contract with parameterless Construct, Initialize and Dispose methods.
 */
namespace Scripts.System.Tools.SnakeOfferFeature.UI.Element
{
    public interface ISnakePopupHeaderElement
    {
        void Construct();

        void Initialize();

        void Dispose();
    }
}
