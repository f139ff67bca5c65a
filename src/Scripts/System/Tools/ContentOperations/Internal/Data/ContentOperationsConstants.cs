/*
 * Holds MIN_CONTENT_VISIBILITY_LEVEL as a const, which is copied into calling code at compile
 * time.
 */
namespace Scripts.System.Tools.ContentOperations.Internal.Data
{
    public static class ContentOperationsConstants
    {
        public const int MIN_CONTENT_VISIBILITY_LEVEL = 2;
    }
}
