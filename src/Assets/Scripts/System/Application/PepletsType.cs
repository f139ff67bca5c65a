/*
 * Seven peplet kinds, each numbered to match the digit in its name.
 */
namespace Assets.Scripts.System.Application
{
    public enum PepletsType
    {
        Peplet0 = 0,
        Peplet1 = 1,
        Peplet2 = 2,
        Peplet3 = 3,
        Peplet4 = 4,
        Peplet5 = 5,
        Peplet6 = 6,
    }
}
