/*
 * Contract with one read-only boolean, IsEnable, and no other members.
 */
namespace System.Tools.AdsBurst.Models
{
    public interface IPreLevelAdsBurst
    {
        bool IsEnable { get; }
    }
}
