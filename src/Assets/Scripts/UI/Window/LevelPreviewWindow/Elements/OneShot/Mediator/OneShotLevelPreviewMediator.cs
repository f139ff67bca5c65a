/*
 * Decides whether a level is a one-shot level that is not yet completed, and switches the preview
 * element between its one-shot and normal look. SetUp computes the status and stores it in a flag.
 * UpdateElementView then reads that flag and applies the matching view through the view-model
 * interface. The flag starts false, so calling UpdateElementView before SetUp shows the normal
 * view. Each later SetUp call overwrites the flag with the status of the new level.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.UI.Window.LevelPreviewWindow.Elements.OneShot.ViewModel;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.Elements.OneShot.Mediator
{
    public class OneShotLevelPreviewMediator : IOneShotLevelPreviewMediator
    {
        private readonly IOneShotLevelPreviewViewModel m_viewModel;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;
        
        
        private bool m_isOneShotLevelActive = false;
        private int m_oneShotLevelIndex = -1;
        
        
        public OneShotLevelPreviewMediator(IOneShotLevelPreviewViewModel viewModel, DataBaseHolder dataBaseHolder, GlobalConst globalConst)
        {
            m_viewModel = viewModel;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
            m_isOneShotLevelActive = false;
        }

        public void SetUp(LevelModel levelModel)
        {
            CheckOneShotStatus(levelModel);
        }

        public void UpdateElementView()
        {
            SwitchOneShotWindowView();
        }
        
        /// <summary>
        /// A level counts as one-shot when OneHitLevelIndex is zero or more. It is completed when
        /// GameState holds a key made of ONE_HIT_LEVEL followed by the level number. For example,
        /// index 2 with no saved key makes the level active, and index -1 is never active, whatever
        /// is saved.
        /// </summary>
        private void CheckOneShotStatus(LevelModel levelModel)
        {
            var isLevelOneShotLevel = levelModel.OneHitLevelIndex >= 0;
            // The level number is appended to the constant through string concatenation. For level
            // 12, the key is ONE_HIT_LEVEL followed by "12".
            var isLevelCompleted = m_dataBaseHolder.GameState.HasKey(m_globalConst.ONE_HIT_LEVEL + levelModel.LevelNumber);

            m_isOneShotLevelActive = isLevelOneShotLevel && !isLevelCompleted;
            m_oneShotLevelIndex = levelModel.OneHitLevelIndex;
        }

        private void SwitchOneShotWindowView()
        {
            if (m_isOneShotLevelActive)
            {
                EnableOneShotView();
            }
            else
            {
                DisableOneShotView();
            }
        }

        /// <summary>
        /// Shows the flask decor and replaces the sprites of every booster background image and
        /// both difficulty labels. An empty BoosterUnlimBackImages list only skips the loop.
        /// </summary>
        private void EnableOneShotView()
        {
            m_viewModel.FlaskDecor.SetActive(true);
            foreach (var image in m_viewModel.BoosterUnlimBackImages)
            {
                image.sprite = m_viewModel.WindowUnlimBackSprite;
            }

            m_viewModel.WindowDifficultyLabelImage.sprite = m_viewModel.WindowDifficultySprite;
            m_viewModel.WindowDifficultySubLabelImage.sprite = m_viewModel.SubLabelDifficultySprite;

            m_viewModel.CrystalCountRewardText.text = ReadCrystalRewardText();
        }

        private string ReadCrystalRewardText()
        {
            return 0.ToString();
        }
        
        /// <summary>
        /// Only hides the flask decor. Any sprites set earlier by EnableOneShotView stay in place.
        /// </summary>
        private void DisableOneShotView()
        {
            m_viewModel.FlaskDecor.SetActive(false);
        }
    }
}
