namespace Assets.Scripts.System.Tools
{
    /// <summary>
    /// Small text helpers for debug and info screens.
    /// </summary>
    public static class StringUtils
    {
        public static string BoolToYesNo(bool value)
        {
            return value ? "Yes" : "No";
        }
    }
}
