/*
 * Eight neighbor directions: orthogonal ones take 0–3 and diagonal ones take 4–7.
 */
namespace Assets.Scripts.System.Application
{
    public enum CellDirection
    {
        Top = 0,
        Bottom = 1,
        Left = 2,
        Right = 3,
        TopLeft = 4,
        TopRight = 5,
        BottomLeft = 6,
        BottomRight = 7
    }
}
