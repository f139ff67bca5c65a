/*
 * String key constants and an integer count of 6 for the starter pack; they are static readonly
 * fields, so they are fixed when the type loads but are not compile-time constants.
 */
namespace Scripts.System.Tools.StarterPack.Internal.Configuration
{
    public class StarterPackConst
    {
        public static readonly string STARTER_PACK_SHOWN_KEY = "starter_pack_shown";
        public static readonly string STARTER_PACK_INDEX_KEY = "starter_pack_index";
        public static readonly string STARTER_PACK_RANDOM_AVAILABLE_KEY = "starter_pack_random_available";
        public static readonly string STARTER_PACK_LAST_USED_INDEXES_KEY = "starter_pack_last_used_indexes";
        
        public static readonly int STARTER_PACK_EXCLUDE_COUNT = 6;

        public static readonly string STARTER_PACK_LAST_SKIN_NAME_KEY = "last_starter_skin_name";
    }
}
