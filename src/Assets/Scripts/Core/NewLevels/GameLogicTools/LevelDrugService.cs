/*
 * Moves the level's drug items to follow the pointer every frame, keeping each one inside the
 * playable borders. Initialize has to run before Tick, because it caches the main camera that Tick
 * uses to turn the screen pointer position into world space. For each item, Tick first drops it
 * from the active-item list, then DragItem picks its depth. DragItemAreaScope then clamps the
 * item's offset position against the border model, pulling the area in by the item's collider
 * offset so its edges stay inside.
 */
namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    using Models;
    using UnityEngine;

    public class LevelDrugService : global::System.IDisposable
    {
        #region CONSTANTS

        /// <summary>
        /// Fixed local z given to items while the tutorial is active, in place of each item's own
        /// depth.
        /// </summary>
        private const int TUTORIAL_ITEM_DRAG_DEPTH = -200;

        #endregion

        #region FIELDS

        private DrugItemsDatModel     m_drugItemsDatModel;
        private ActiveItemDataModel   m_activeItemDataModel;
        private TutorialLevelHandler  m_tutorialLevelHandler;
        private LevelBorderDataModel  m_levelBorderDataModel;
        private Camera                m_mainCamera;
        #endregion

        #region PROPS
        #endregion

        #region CLASS_LIFE_CYCLE

        public LevelDrugService(DrugItemsDatModel drugItemsDatModel, ActiveItemDataModel activeItemDataModel, TutorialLevelHandler tutorialLevelHandler, LevelBorderDataModel levelBorderDataModel)
        {
            m_drugItemsDatModel  = drugItemsDatModel;
            m_activeItemDataModel = activeItemDataModel;
            m_tutorialLevelHandler = tutorialLevelHandler;
            m_levelBorderDataModel = levelBorderDataModel;
        }

        public void Initialize()
        {
            // Cached once here; Tick calls ScreenToWorldPoint on this camera, so Initialize must
            // run first.
            m_mainCamera = Camera.main;
        }

        public void Tick()
        {
            for (int i = 0; i < m_drugItemsDatModel.LevelItems.Count; i++)
            {
                // The removal runs every frame for every item, so after the first Tick none of
                // these items is left in ActiveItems.
                if (m_activeItemDataModel.ActiveItems.Contains(m_drugItemsDatModel.LevelItems[i]))
                {
                    m_activeItemDataModel.ActiveItems.Remove(m_drugItemsDatModel.LevelItems[i]);
                }

                // The pointer is converted inside the loop, so every item in LevelItems receives
                // the same world point and is placed relative to it only by its own Offset.
                Vector3 mousePosition = m_mainCamera.ScreenToWorldPoint(Input.mousePosition);
                DragItem(mousePosition, i);
            }
        }

        public void Dispose()
        {
        }

        #endregion

        #region METHODS

        public class FactoryDrugItemService : Zenject.PlaceholderFactory<LevelDrugService>
        {
        }

        private void DragItem(Vector3 mousePosition, int itemIndex)
        {
            if (!m_tutorialLevelHandler.IsTutorActive)
            {
                DragItemAreaScope(mousePosition, itemIndex, m_drugItemsDatModel.LevelItems[itemIndex].transform.localPosition.z);
            }
            else
            {
                DragItemAreaScope(mousePosition, itemIndex, TUTORIAL_ITEM_DRAG_DEPTH);
            }
        }

        private void DragItemAreaScope(Vector3 mousePosition, int itemIndex, float zPosition)
        {
            // ColliderOffset is read as half the item's size, and the border limits are pulled in
            // by this much on each side.
            float halfObjectWidth = m_drugItemsDatModel.LevelItems[itemIndex].ColliderOffset.x;
            float halfObjectHeight = m_drugItemsDatModel.LevelItems[itemIndex].ColliderOffset.y;

            float clampedPosX = ItemClampedPosX(mousePosition, halfObjectWidth, m_drugItemsDatModel.LevelItems[itemIndex].Offset.x);
            float clampedPosY = ItemClampedPosY(mousePosition, halfObjectHeight, m_drugItemsDatModel.LevelItems[itemIndex].Offset.y);

            m_drugItemsDatModel.LevelItems[itemIndex].transform.localPosition = new Vector3(clampedPosX, clampedPosY, zPosition);
        }

        private float ItemClampedPosX(Vector3 mousePosition, float halfObjectWidth, float mouseOffsetX)
        {
            // At or below BottomUIMinYValue the x range switches to the bottom strip's limits.
            // Example: pointer x 5, offset 0.5, half width 1 and bottom limits -4 and 4 clamp 5.5
            // into [-3, 3], giving 3.
            if (mousePosition.y <= m_levelBorderDataModel.BottomUIMinYValue)
            {
                return Mathf.Clamp(mousePosition.x + mouseOffsetX,
                m_levelBorderDataModel.BottomMinXPosition + halfObjectWidth,
                m_levelBorderDataModel.BottomMaxXPosition - halfObjectWidth);
            }

            return Mathf.Clamp(mousePosition.x + mouseOffsetX,
                m_levelBorderDataModel.MinXSpawnArea + halfObjectWidth,
                m_levelBorderDataModel.MaxXSpawnArea - halfObjectWidth);
        }

        private float ItemClampedPosY(Vector3 mousePosition, float halfObjectHeight, float mouseOffsetY)
        {
            // Only the lower y limit is raised by the half height; the upper limit is
            // MaxYSpawnArea itself, and this range is the same whether or not the pointer is over
            // the bottom strip.
            return Mathf.Clamp(mousePosition.y + mouseOffsetY,
                m_levelBorderDataModel.MinYSpawnArea + halfObjectHeight,
                m_levelBorderDataModel.MaxYSpawnArea);
        }

        #endregion
    }
}
