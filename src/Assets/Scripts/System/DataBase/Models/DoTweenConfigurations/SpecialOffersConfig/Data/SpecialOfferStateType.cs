/*
 * Animation states of a special offer: none, regular, closing soon and closing.
 */
using System;

namespace Assets.Scripts.System.DataBase.Models.DoTweenConfigurations.SpecialOffersConfig.Data
{
    [Serializable]
    public enum SpecialOfferStateType
    {
        None = 0,
        RegularAnimation = 1,
        ClosingSoonAnimation = 2,
        ClosingAnimation = 3,
    }
}
