/*
 * Availability contract: take the balloon configuration at initialization, then report whether the
 * offer is available and which balloon type applies on this scene.
 */
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Abstraction
{
    public interface IMysteryBalloonAvailabilityController
    {
        void Initialize(MysteryBalloonConfigurationData configuration);
        bool IsOfferAvailable();
        MysteryBalloonType GetValidOfferOnThisScene();
    }
}
