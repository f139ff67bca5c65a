/*
 * Tip indices stored as int constants; const values are compiled into each caller.
 */
namespace Scripts.System.Tools.LoadingTips.Data
{
    public static class LoadingTipsConstants
    {
        public const int EXPERIMENTAL_BOOSTER_TIP_INDEX_TO_REMOVE = 8;
        public const int ANY_PURCHASE_DISABLE_INDER_INDEX = 0;
        public const int FORMATTED_INTER_TIP_INDEX = 10;
    }
}
