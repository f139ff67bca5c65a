/*
 * Fits the card container to the screen on levels that are both card-spot and have a bot, by
 * setting the parent transform's local scale and position from the current aspect ratio.
 * Initialize is a plain method that the caller must call with the level model and the transform.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.UI.Tools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;
using Zenject;

namespace Core.NewLevels.GameLogictTools
{
    public class LevelItemScaleService
    {
        #region Private Variables
        private readonly GlobalConst m_globalConstants;

        /// <summary>
        /// Read from the ApplicationContainer singleton on every access and never cached.
        /// </summary>
        private float m_currentAspectRatio { get { return Singleton<ApplicationContainer>.Instance.AspectRatio; } }
        private readonly Vector3 IPAD_SCREEN_CARD_SIZE = new Vector3(0.85f, 0.85f, 1f);
        private readonly Vector3 HD_SCREEN_CARD_SIZE = new Vector3(0.9f, 0.9f, 1f);
        private readonly Vector3 HD_SCREEN_CARD_POS = new Vector3(0, -0.85f, 0);

        #endregion

        #region ConstructorsMethods

        [Inject]
        public LevelItemScaleService(GlobalConst globalConst)
        {
            m_globalConstants = globalConst;
        }
        #endregion

        #region Initialize
        public void Initialize(LevelModel levelModel, Transform parentTransform)
        {
            if (levelModel.IsCardSpot && levelModel.HasBot)
                SetCardSize(parentTransform);
        }
        #endregion

        #region PrivateMethods

        private void SetCardSize(Transform parentTransform)
        {
            // Branches are tested in order. A ratio at or below IPAD gets scale 0.85 and is
            // centred. A ratio at or below HD gets scale 0.9 and is moved down 0.85. A ratio at or
            // above FULL_HD is only moved. A ratio above HD but below FULL_HD matches no branch
            // and leaves the transform as it was.
            if (m_currentAspectRatio <= m_globalConstants.IPAD_ASPECT_RATIO)
            {
                parentTransform.localScale = IPAD_SCREEN_CARD_SIZE;
                parentTransform.localPosition = Vector3.zero;

            }
            else if (m_currentAspectRatio <= m_globalConstants.HD_ASPECT_RATIO)
            {
                parentTransform.localScale = HD_SCREEN_CARD_SIZE;
                parentTransform.localPosition = HD_SCREEN_CARD_POS;
            }
            else if (m_currentAspectRatio >= m_globalConstants.FULL_HD_ASPECT_RATIO)
            {
                // Scale is not set here, so the transform keeps whatever scale it already had.
                parentTransform.localPosition = HD_SCREEN_CARD_POS;
            }
        }
        #endregion
    }
}
