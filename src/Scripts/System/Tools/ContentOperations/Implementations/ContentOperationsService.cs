/*
 * Groups registered UI elements by content type and sets each element's counter view from whether
 * the matching provider has content. A new element is updated as soon as it is registered.
 * UpdateElements refreshes every element of one type, and DeRegisterElement removes one. Only two
 * types map to providers, and any other type throws. Initialize also sets the first-tutorials flag
 * in game state once two levels are complete.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Scripts.System.Tools.ContentOperations.Abstractions;
using Scripts.System.Tools.ContentOperations.Internal.Data;
using Scripts.System.Tools.ContentOperations.Internal.Providers.Abstractions;
using Scripts.System.Tools.ContentOperations.Internal.Providers.Implementations;
using Scripts.System.Tools.ContentOperations.UI;

namespace Scripts.System.Tools.ContentOperations.Implementations
{
    public sealed class ContentOperationsService : IContentOperationsService, IContentOperationsBootstrap
    {
        private readonly IContentOperationProvider m_sbContentProvider;
        private readonly IContentOperationProvider m_puzzleContentProvider;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;

        /// <summary>
        /// A type's list is created on its first registration and stays in the map even after all
        /// its elements are removed.
        /// </summary>
        private readonly Dictionary<ContentOperationsType, List<ContentOperationsUIElement>> m_cachedElements;

        public ContentOperationsService(SBContentOperationsProvider sbContentOperationsProvider, 
            PuzzleContentOperationsProvider puzzleContentOperationsProvider, DataBaseHolder dataBaseHolder, GlobalConst globalConst)
        {
            m_sbContentProvider = sbContentOperationsProvider;
            m_puzzleContentProvider = puzzleContentOperationsProvider;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;

            // The capacity of 2 matches the two types that ParseCurrentContent accepts.
            m_cachedElements = new Dictionary<ContentOperationsType, List<ContentOperationsUIElement>>(2);
        }

        public void Initialize()
        {
            InitializeTutorialDependentLogic();
        }

        public void RegisterNewElement(ContentOperationsUIElement element)
        {
            if (element is null)
            {
                return;
            }

            ContentOperationsType elementType = element.ElementType;
            if (!m_cachedElements.ContainsKey(elementType))
            {
                m_cachedElements[elementType] = new List<ContentOperationsUIElement>();
            }
            
            // There is no duplicate check, so an element registered twice is updated twice per
            // UpdateElements. List.Remove drops one occurrence per call, so it also needs two
            // DeRegisterElement calls.
            m_cachedElements[elementType].Add(element);
            UpdateElement(element);
        }

        public void UpdateElements(ContentOperationsType typesToUpdate)
        {
            // A type with no registrations is ignored silently.
            if (m_cachedElements.TryGetValue(typesToUpdate,out List<ContentOperationsUIElement> elementsToUpdate))
            {
                ProceedWithUpdate(elementsToUpdate);
            }
        }

        public void DeRegisterElement(ContentOperationsUIElement element)
        {
            ContentOperationsType elementType = element.ElementType;
            if (!m_cachedElements.TryGetValue(elementType, out List<ContentOperationsUIElement> elements) || elements == null || elements.Count <= 0)
            {
                return;
            }
            
            elements.Remove(element);
        }
        
        private void ProceedWithUpdate(IEnumerable<ContentOperationsUIElement> currentElementsToUpdate)
        {
            // This enumerates the live list, so a counter update must not register or deregister
            // elements of the same type, or the enumerator throws.
            foreach (ContentOperationsUIElement element in currentElementsToUpdate)
            {
                UpdateElement(element);
            }
        }

        private void UpdateElement(ContentOperationsUIElement element)
        {
            IContentOperationProvider currentContentOperationProvider = ParseCurrentContent(element.ElementType);
            // Provider data is refreshed once per element, so updating five elements of one type
            // refreshes the provider five times.
            currentContentOperationProvider.UpdateData();

            bool hasCurrentContent = currentContentOperationProvider.HasAvailableContent;
            element.UpdateCounterView(hasCurrentContent);
        }

        private IContentOperationProvider ParseCurrentContent(ContentOperationsType type)
        {
            IContentOperationProvider currentContentOperationProvider;
            switch (type)
            {
                case ContentOperationsType.StarBuildingOperations:
                    currentContentOperationProvider = m_sbContentProvider;
                    break;
                case ContentOperationsType.PuzzleOperations:
                    currentContentOperationProvider = m_puzzleContentProvider;
                    break;
                default:
                    // RegisterNewElement adds the element to the cache before UpdateElement
                    // reaches this throw. An unsupported type therefore stays cached, and every
                    // later UpdateElements on that type throws again.
                    throw new ArgumentOutOfRangeException(nameof(type), type, $"Content Type of {type} is not provided.");
            }

            return currentContentOperationProvider;
        }

        private void InitializeTutorialDependentLogic()
        {
            var currentLevelCompleted = m_dataBaseHolder.LevelDataController.GetLevelCountComplete();
            // A missing key reads as 0, meaning the tutorials are not yet marked as passed.
            var tutorialProgress = m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_FINISHED_FIRST_TUTORIALS, 0);
            bool hasAlreadyPassedTutorials = tutorialProgress > 0;

            // Examples: 3 levels complete with flag 0 writes 1; 1 level complete leaves it
            // unchanged; a flag already at 1 skips the write.
            if (currentLevelCompleted >= 2 && !hasAlreadyPassedTutorials)
            {
                m_dataBaseHolder.GameState.SetState(m_globalConst.TUTORIAL_KEY_FINISHED_FIRST_TUTORIALS, 1);
            }
        }
    }
}
