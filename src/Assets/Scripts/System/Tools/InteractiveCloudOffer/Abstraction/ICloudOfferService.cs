/*
 * Contract for a cloud offer service: initialize it, then read animation pause and speed values
 * and fetch the tier data list for a given level type.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Tools.InteractiveCloudOffer.Data;

namespace Assets.Scripts.System.Tools.InteractiveCloudOffer.Abstraction
{
    public interface ICloudOfferService
    {
        void Initialize();
        float GetAnimationPauseDuration();
        float GetAnimationSpeed();
        List<CloudOfferTierData> GetOfferTierData(CloudOfferLevelType levelType);
    }
}
