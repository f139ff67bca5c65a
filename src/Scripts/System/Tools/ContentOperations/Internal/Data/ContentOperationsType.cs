/*
 * Content operation kinds. StarBuildingOperations is 0 and is therefore the default.
 */
namespace Scripts.System.Tools.ContentOperations.Internal.Data
{
    public enum ContentOperationsType
    {
        StarBuildingOperations = 0,
        PuzzleOperations = 1,
    }
}
