/*
 * Draws one row of the cups leaderboard from a CupsLeaderboardData: place number or crown, avatar,
 * name, cup count, player styling and a reward badge. Initialize must come first, because every
 * other member reads the stored data. The badge is chosen from m_cupRewardModel by finding the
 * first entry whose inclusive place range holds the place. The reward itself is looked up in the
 * data's own reward list by exact place. The place can be animated through intermediate numbers,
 * and the badge is re-chosen at each step. TriggerRewardCollect passes the badge's rect and reward
 * to a collect element.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.GameEvents.CupsEvent;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardElement.Data;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Data;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Elements.RewardCollect;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.Cups_Event.Cups_LeaderboardElement
{
    public class CupsLeaderboardElement : MonoBehaviour
    {
        /// <summary>
        /// Places are compared as stored, so the crown shows only for a LeaderboardPlace of 1;
        /// every other place shows its number instead.
        /// </summary>
        private const int FIRST_PLACE_INDEX = 1;

        [SerializeField] 
        private RectTransform m_elementRect;

        [Header("Element Content")]
        [SerializeField]
        private Image m_elementBackgroundImage;
        [SerializeField] 
        private Image m_counterBackgroundImage;
        [SerializeField] 
        private TextMeshProUGUI m_positionNumber;
        [SerializeField] 
        private Image m_avatarImage;
        [SerializeField] 
        private TextMeshProUGUI m_nameFieldText;
        [SerializeField] 
        private TextMeshProUGUI m_totalCupsText;
        [SerializeField] 
        private GameObject m_firstPlaceCrown;
        [SerializeField] 
        private Sprite m_playerBackImage;
        [SerializeField] 
        private Sprite m_playerCounterImage;
        [SerializeField] 
        private CanvasGroup m_canvasGroup;
        [SerializeField] 
        private GameObject m_goldenAvatar;

        [Header("Materials")]
        [SerializeField] 
        private Material m_playerTextMaterial;
        [SerializeField] 
        private Material m_otherTextMaterial;
        
        [Header("Reward Models")]
        [SerializeField] 
        private List<CupsLeaderboardRewardModel> m_cupRewardModel;

        private bool m_isTipActive;
        
        private UI.Window.AnimatedRewardController.CupsEventAnimatedReward.AnimatedCupsReward m_animatedRewardController;

        /// <summary>
        /// Set only by Initialize; Place, CurrentData and the reward lookups all read it.
        /// </summary>
        private  CupsLeaderboardData m_currentLeaderboardData;
        
        /// <summary>
        /// Copied from the data after the contents are drawn; CheckForGoldenFrame reads it, so the
        /// copy must happen before that call.
        /// </summary>
        private bool m_isPlayer;

        public bool IsPlayer => m_isPlayer;

        public int Place => m_currentLeaderboardData.LeaderboardPlace;

        public CanvasGroup CanvasGroup => m_canvasGroup;

        public RectTransform Rect => m_elementRect;

        public CupsLeaderboardData CurrentData => m_currentLeaderboardData;
        
        #region Initialization

        /// <summary>
        /// The order matters: the contents come first, then the player flag, then the scale taken
        /// from the data, and finally the golden frame, which needs the flag set just before it.
        /// </summary>
        public void Initialize(CupsLeaderboardData currentLeaderboardData)
        {
            m_currentLeaderboardData = currentLeaderboardData;
            InitializeElementContents();
            m_isPlayer = m_currentLeaderboardData.IsPlayer;
            transform.localScale = currentLeaderboardData.Scale;
            CheckForGoldenFrame();
        }

        /// <summary>
        /// Only the shown number and the badge change. The stored LeaderboardPlace, Place and the
        /// crown keep the values from Initialize.
        /// </summary>
        public void SetPlaceIndex(int leaderboardIndex)
        {   
            m_positionNumber.text = $"{leaderboardIndex}";
            SetUpReward(leaderboardIndex);
        }

        private void CheckForGoldenFrame()
        {
            // The golden avatar shows only when the current profile has it enabled and this row is
            // the player's.
            m_goldenAvatar.SetActive(Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.GoldenAvatarActive && m_isPlayer);
        }
    
        #endregion

        /// <summary>
        /// Uses the stored place, not the number shown by SetPlaceIndex or by the animation.
        /// </summary>
        public void TriggerRewardCollect(CupsRewardCollectElement rewardCollectElement)
        {
            var rewardPositionElement =
                m_cupRewardModel.Find(e => m_currentLeaderboardData.LeaderboardPlace >= e.RewardPlaceIndexStartRange && m_currentLeaderboardData.LeaderboardPlace <= e.RewardPlaceIndexEndRange);
            
            var needRewardText = true;

            // When no badge model matches, the collect element is asked to show the reward text.
            // Otherwise the flag is the opposite of the model's NeedRewardText: if the badge
            // already shows a count, the collect element does not. For example, a model with
            // NeedRewardText true passes false.
            if (rewardPositionElement == null)
            {
                needRewardText = true;
            }
            else
            {
                needRewardText = !rewardPositionElement.NeedRewardText;
            }
            // Either argument can be null here: the rect when no range matches, and the reward
            // when no entry has this exact place.
            rewardCollectElement.TriggerRewardCollect(GetCorrectRewardRect(),
                GetRewardByPosition(m_currentLeaderboardData.LeaderboardPlace), needRewardText);
        }

        /// <summary>
        /// List.Find returns the first entry with this exact position, or the default value when
        /// none matches.
        /// </summary>
        private CupsEventRewardModel GetRewardByPosition(int currentPosition)
        {
            return m_currentLeaderboardData.RewardModel.Find(it => it.LeaderboardPosition == currentPosition);
        }

        /// <summary>
        /// DOVirtual.Int calls back on every update with the rounded value. The guard lets the text
        /// and badge change only when the integer changes. For example, a tween from 10 to 7
        /// redraws at 10, 9, 8 and 7 only. The -1 start lets the first value through for any
        /// non-negative range. The tween is returned so the caller can sequence or wait on it.
        /// </summary>
        public Tween StartLeaderboardPlaceAnimation(int startPosition, int endPosition, float duration)
        {
            var tempLevelIndex = -1;
            return DOVirtual.Int(startPosition, endPosition, duration, value =>
            {
                if (tempLevelIndex == value)
                {
                    return;
                }
                tempLevelIndex = value;

                m_positionNumber.text = value.ToString();
                SetUpReward(value);
            }).SetAutoKill();
        }
    
        #region Setup Item Contents

        /// <summary>
        /// Same range lookup as SetUpReward, applied to the stored place; returns null when no
        /// range contains it.
        /// </summary>
        private RectTransform GetCorrectRewardRect()
        {
            var leaderboardRewardModel = 
                m_cupRewardModel.Find(e => m_currentLeaderboardData.LeaderboardPlace >= e.RewardPlaceIndexStartRange && m_currentLeaderboardData.LeaderboardPlace <= e.RewardPlaceIndexEndRange);
            return leaderboardRewardModel?.RewardRect;
        }
        
        /// <summary>
        /// The name material is first set to the non-player one; InitializePlayerDecor then swaps
        /// in the player material when this row is the player's.
        /// </summary>
        private void InitializeElementContents()
        {
            SetUpContentData();
            CheckForPlace();
            
            m_nameFieldText.fontMaterial = m_otherTextMaterial;

            InitializePlayerDecor(m_currentLeaderboardData.IsPlayer);
            SetUpReward(m_currentLeaderboardData.LeaderboardPlace);
        }

        private void SetUpContentData()
        {
            m_positionNumber.text = $"{m_currentLeaderboardData.LeaderboardPlace}";
            m_avatarImage.sprite = m_currentLeaderboardData.Avatar;
            m_nameFieldText.text = m_currentLeaderboardData.Name;
            m_totalCupsText.text = $"{m_currentLeaderboardData.CollectedCupsValue}";
        }
        
        /// <summary>
        /// The crown and the place number are shown in turn, never both. The comparison uses the
        /// stored place directly.
        /// </summary>
        private void CheckForPlace()
        {
            var firstPlace = CheckFirstPlace(m_currentLeaderboardData.LeaderboardPlace);
            m_firstPlaceCrown.SetActive(firstPlace);
            m_positionNumber.gameObject.SetActive(!firstPlace);
        }

        /// <summary>
        /// Non-player rows keep their serialized sprites; only the player's row gets the player
        /// background, counter sprite and text material.
        /// </summary>
        private void InitializePlayerDecor(bool isPlayer)
        {
            if (!isPlayer)
            {
                return;
            }
            m_nameFieldText.fontMaterial = m_playerTextMaterial;
            m_elementBackgroundImage.sprite = m_playerBackImage;
            m_counterBackgroundImage.sprite = m_playerCounterImage;
        }

        #endregion

        #region Check Values

        private bool CheckFirstPlace(int index)
        {
            return index == FIRST_PLACE_INDEX;
        }

        #endregion

        #region Reward Elements

        /// <summary>
        /// Hides every badge so that SetUpReward leaves at most one visible.
        /// </summary>
        private void DisableRewardsView()
        {
            foreach (var rewardModel in m_cupRewardModel)
            {
                rewardModel.RewardObject.SetActive(false);
            }
        }

        /// <summary>
        /// Finds the first model whose inclusive range holds the place. For example, with ranges
        /// 1–1, 2–3 and 4–10, place 3 picks the second. If no range matches, every badge stays
        /// hidden. The image and count, when the model asks for them, come from the reward entry
        /// for this exact place, not from the range.
        /// </summary>
        private void SetUpReward(int currentPlace)
        {
            DisableRewardsView();

            var modelForCollect = m_cupRewardModel.Find(e =>
                currentPlace >= e.RewardPlaceIndexStartRange && currentPlace <= e.RewardPlaceIndexEndRange);

            if (modelForCollect == null)
            {
                return;
            }

            if (modelForCollect.NeedChangeImage)
            {
                var newImage = GetSpriteByType(GetRewardByPosition(currentPlace).RewardType);
                modelForCollect.RewardImage.sprite = newImage;
            }
            
            if (modelForCollect.NeedRewardText)
            {
                modelForCollect.RewardCountText.text =
                    GetRewardByPosition(currentPlace).RewardCount.ToString();
            }
            
            modelForCollect.RewardObject.SetActive(true);
        }

        /// <summary>
        /// Crystal types take their sprite from the crystal atlas, and booster types from the
        /// booster atlas. Each sprite name comes from the global constants. Any other enum value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private Sprite GetSpriteByType(CupsEventRewardType rewardType)
        {
            Sprite iconSprite = null;
            switch (rewardType)
            {
                case CupsEventRewardType.CrystalBig:
                    iconSprite = Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_CUP_BIG_CRYSTAL_NAME);
                    break;
                case CupsEventRewardType.CrystalMedium:
                    iconSprite = Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_CUP_MEDIUM_CRYSTAL_NAME);
                    break;
                case CupsEventRewardType.CrystalSmall:
                    iconSprite = Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_CUP_SMALL_CRYSTAL_NAME);
                    break;
                case CupsEventRewardType.TripleHint:
                    iconSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_LINEHINT_NAME);
                    break;
                case CupsEventRewardType.WildCard:
                    iconSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME);
                    break;
                case CupsEventRewardType.Magnet:
                    iconSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAGNET_NAME);
                    break;
                case CupsEventRewardType.AddTime:
                    iconSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ADD_TIME_NAME);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(rewardType), rewardType, null);
            }

            return iconSprite;
        }
        #endregion

        private CupsEventGiftType m_currentGiftType = CupsEventGiftType.RegularPlace;
    }
}
