/*
 * Contract with one parameterless TestService method and no return value.
 */
namespace Scripts.System.Tools.SnakeOfferFeature.Abstractions
{
    public interface ISnakeOfferDebugService
    {
        void TestService();
    }
}
