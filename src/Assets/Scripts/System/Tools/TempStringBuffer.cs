/*
 * Hands out two shared StringBuilders in turn, so short strings can be built without allocating a
 * new builder each time. Get clears the next builder and returns it, so a builder stays intact
 * only until the second call after it. The Concat helpers copy the result out with ToString before
 * returning.
 */
using System.Text;

namespace Assets.Scripts.System.Tools
{
    public static class TempStringBuffer
    {
        public static StringBuilder[] m_tmpBufs = {
        new StringBuilder (),
    new StringBuilder ()
    };

        static int tmpBufCounter = 0;

        public static StringBuilder Get()
        {
            StringBuilder result = m_tmpBufs[tmpBufCounter % 2];
            result.Length = 0;
            tmpBufCounter++;
            return result;
        }

        public static string Concat(string s1, string s2)
        {
            return Get().Append(s1).Append(s2).ToString();
        }
        public static string Concat(string s1, string s2, string s3)
        {
            return Get().Append(s1).Append(s2).Append(s3).ToString();
        }
        public static string Concat(string s1, string s2, string s3, string s4)
        {
            return Get().Append(s1).Append(s2).Append(s3).Append(s4).ToString();
        }
    }
}
