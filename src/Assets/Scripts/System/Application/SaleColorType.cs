/*
 * Sale label colors, with Unset as the zero default.
 */
namespace Assets.Scripts.System.Application
{
    public enum SaleColorType
    {
        Unset = 0,
        RedColor = 1,
        JustColor = 2,
        OrangeColor = 3,
    }
}
