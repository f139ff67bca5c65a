/*
 * Fills the gallery tab from the achievements manager on Enter and tears it down on Exit. Enter
 * refreshes achievements, instantiates one GalleryElement per gallery achievement under the
 * holder, and shows the holder and the scroll area. Exit destroys those children and hides both
 * again, so each entry rebuilds the list from scratch.
 */
using System.Linq;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace UI.Window.MainTasksWindow.AchievementsAndGalleryTab.GalleryController
{
    public class GalleryStateController : SbTabState
    {
        [Header("Gallery Components"), SerializeField]
        private RectTransform m_galleryElementHolder;
        [SerializeField] private GameObject m_scrollableParent;

        [Header("Gallery Element Prefab"), SerializeField]
        private GalleryElement m_galleryElementPrefab;

        public override void Enter()
        {
            ApplicationContainer.Instance.AchievementsManager.UpdateAchievements();
            InitializeGallery();
        }

        public override void Exit()
        {
            ClearTab();
        }

        public void InitializeGallery()
        {
            // Sorting descending on IsCompleted puts completed achievements first, since true
            // orders after false; ToList fixes the sorted sequence before any instantiation.
            foreach (var item in ApplicationContainer.Instance.AchievementsManager.GetGalleryAchievements().OrderByDescending(item => item.IsCompleted()).ToList())
            {
                Instantiate(m_galleryElementPrefab, m_galleryElementHolder).InitializeElement(item);
            }

            m_galleryElementHolder.gameObject.SetActive(true);
            m_scrollableParent.SetActive(true);
        }

        private void ClearTab()
        {
            foreach (Transform child in m_galleryElementHolder)
            {
                // Unity defers Destroy to the end of the frame, so iterating the holder's children
                // while destroying them does not skip any.
                Destroy(child.gameObject);
            }

            m_galleryElementHolder.gameObject.SetActive(false);
            m_scrollableParent.SetActive(false);
        }
    }
}
