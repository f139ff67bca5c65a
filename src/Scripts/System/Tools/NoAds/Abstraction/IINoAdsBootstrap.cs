/*
 * Contract with one parameterless Initialize method and no return value.
 */
namespace Scripts.System.Tools.NoAds.Abstraction
{
    public interface IINoAdsBootstrap
    {
        void Initialize();
    }
}
