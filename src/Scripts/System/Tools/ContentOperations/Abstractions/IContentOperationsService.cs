/*
 * Content operations registry: UI elements are registered and deregistered one at a time, and
 * UpdateElements takes one ContentOperationsType per call.
 */
using Scripts.System.Tools.ContentOperations.Internal.Data;
using Scripts.System.Tools.ContentOperations.UI;

namespace Scripts.System.Tools.ContentOperations.Abstractions
{
    public interface IContentOperationsService
    {
        void RegisterNewElement(ContentOperationsUIElement element);

        void UpdateElements(ContentOperationsType typesToUpdate);

        void DeRegisterElement(ContentOperationsUIElement element);
    }
}
