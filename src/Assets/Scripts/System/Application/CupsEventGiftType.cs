/*
 * Gift categories by finishing place; every place below third shares RegularPlace.
 */
namespace Assets.Scripts.System.Application
{
    public enum CupsEventGiftType
    {
        FirstPlace = 0,
        SecondPlace = 1,
        ThirdPlace = 2,
        RegularPlace = 3
    }
}
