/*
 * Personal offer contract: whether to go up or down, the next offer list, the maximum price index,
 * and cooldown data.
 */
using System.Collections.Generic;
using Assets.Scripts.DataTools.PersonalOffer;

namespace Assets.Scripts.System.Tools.PersonalOffer
{
    public interface IBuyer
    {
        bool IsNeedGoUp();
        bool IsNeedGoDown();
        List<OfferData> GetNextOffer();
        int GetMaxPriceIndex();
        CoolDownData GetCoolDown();
    }
}
