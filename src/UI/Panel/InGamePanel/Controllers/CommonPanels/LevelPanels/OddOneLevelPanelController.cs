/*
 * Runs the odd-one-out panel. It shows and hides the panel on enter and exit, and answers three
 * shared event-holder events with plate flip animations and item positions. Initialize subscribes
 * and Dispose unsubscribes, so the handlers reach this instance only between those calls. The
 * correct-answer animation flips every plate at once and, after the full animation time, copies
 * the sprites staged in m_tempList onto the tool images. The incorrect-answer animation flips a
 * single plate twice.
 */
using Assets.Scripts.System.Application;
using DG.Tweening;
using System.Collections.Generic;
using UI.Panel.InGamePanel.Models.LevelModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Panel.InGamePanel.Controllers.CommonPanels.LevelPanels
{
    public class OddOneLevelPanelController : InGamePanelState
    {
        private OddOneModeViewModel m_oddOneViewModel;

        /// <summary>
        /// Sprites staged for the next correct-answer flip. SetNewOneOddSprites copies them onto
        /// ToolsImages by index, so this list must hold no more entries than ToolsImages.
        /// </summary>
        private List<Sprite> m_tempList = new List<Sprite>();

        public OddOneLevelPanelController(OddOneModeViewModel viewModel)
        {
            m_oddOneViewModel = viewModel;
        }

        public override void Initialize()
        {
            InitializeEvents();
        }

        public override void Enter()
        {
            InitializePanelView();
        }

        public override void Exit()
        {
            ExitFromPanelView();
        }

        public override void Dispose()
        {
            DisposeEvents();
        }

        private void InitializeEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnGetOneOddItemPositionsEvent += GetOneOddItemPositionByIndex;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnPlayIncorrectOneOddPlateAnimationEvent += PlayIncorrectOneOddPlateAnimation;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnPlayCorrectOneOddPlateAnimationEvent += PlayCorrectOneOddPlatesAnimation;
        }

        private void DisposeEvents()
        {
            // Returns early when the container instance is null, so Dispose can run after the
            // container is gone without a null dereference.
            if (Singleton<ApplicationContainer>.Instance == null) return;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnGetOneOddItemPositionsEvent -= GetOneOddItemPositionByIndex;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnPlayIncorrectOneOddPlateAnimationEvent -= PlayIncorrectOneOddPlateAnimation;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnPlayCorrectOneOddPlateAnimationEvent -= PlayCorrectOneOddPlatesAnimation;
        }

        private void InitializePanelView()
        {
            // Clears every tool sprite so images from an earlier round are not shown when the
            // panel opens.
            foreach (Image toolsImage in m_oddOneViewModel.ToolsImages)
            {
                toolsImage.sprite = null;
            }
            m_oddOneViewModel.OneOddPanel.SetActive(true);
        }

        private void ExitFromPanelView()
        {
            m_oddOneViewModel.OneOddPanel.SetActive(false);
        }

        private void FillOneOddPanelImages(List<Sprite> fillImageList)
        {
            // A null list leaves the staged sprites and the images unchanged. Otherwise the
            // contents are copied, so later changes to the caller's list do not reach the panel.
            if (fillImageList == null) return;
            m_tempList.Clear();
            m_tempList.AddRange(fillImageList);
            SetNewOneOddSprites();
        }

        private void SetNewOneOddSprites()
        {
            for (int i = 0; i < m_tempList.Count; i++)
            {
                m_oddOneViewModel.ToolsImages[i].sprite = m_tempList[i];
            }
        }

        private void PlayIncorrectOneOddPlateAnimation(int plateIndex)
        {
            // Four steps of half the configured time each, so the whole shake lasts twice
            // ONE_ODD_PLATE_ANIM_TIME. For example, 0.6 gives four 0.3 s steps, 1.2 s in all.
            float halfAnimtime = Singleton<ApplicationContainer>.Instance.GlobalConst.ONE_ODD_PLATE_ANIM_TIME / 2;
            Sequence seq = DOTween.Sequence();
            seq.Append(m_oddOneViewModel.PlatesList[plateIndex].transform.DOScaleY(0f, halfAnimtime));
            // The tool image is hidden while the plate is squashed flat and restored at the next
            // flat point, so the item blinks out for one bounce and then comes back.
            seq.AppendCallback(() => { SetToolImageActivity(plateIndex, false); });
            seq.Append(m_oddOneViewModel.PlatesList[plateIndex].transform.DOScaleY(1f, halfAnimtime));

            seq.Append(m_oddOneViewModel.PlatesList[plateIndex].transform.DOScaleY(0f, halfAnimtime));
            seq.AppendCallback(() => { SetToolImageActivity(plateIndex, true); });
            seq.Append(m_oddOneViewModel.PlatesList[plateIndex].transform.DOScaleY(1.0f, halfAnimtime));
        }

        private void PlayCorrectOneOddPlatesAnimation()
        {
            float halfAnimTime = Singleton<ApplicationContainer>.Instance.GlobalConst.ONE_ODD_PLATE_ANIM_TIME / 2;

            Sequence mainSeq = DOTween.Sequence();
            // Waits the full animation time, which is exactly when every plate flip below finishes
            // (half down plus half up), before swapping in the staged sprites.
            mainSeq.AppendInterval(halfAnimTime * 2);
            mainSeq.AppendCallback(SetNewOneOddSprites);

            for (int i = 0; i < m_oddOneViewModel.PlatesList.Count; i++)
            {
                // Copy of the loop index for the callbacks. Capturing i itself would make every
                // callback see the final value of i, which is past the end of the list.
                int currentItemIndex = i;
                Sequence seq = DOTween.Sequence();
                // Each plate hides its tool image, squashes to zero height, shows the image again
                // and unsquashes. All plate sequences start at the same moment.
                seq.AppendCallback(() => { SetToolImageActivity(currentItemIndex, false); });
                seq.Append(m_oddOneViewModel.PlatesList[i].transform.DOScaleY(0f, halfAnimTime));
                seq.AppendCallback(() => { SetToolImageActivity(currentItemIndex, true); });
                seq.Append(m_oddOneViewModel.PlatesList[i].transform.DOScaleY(1f, halfAnimTime));
            }
        }

        private Vector3 GetOneOddItemPositionByIndex(int index)
        {
            return m_oddOneViewModel.ToolsImages[index].transform.position;
        }

        private void SetToolImageActivity(int index, bool value)
        {
            m_oddOneViewModel.ToolsImages[index].gameObject.SetActive(value);
        }
    }
}
