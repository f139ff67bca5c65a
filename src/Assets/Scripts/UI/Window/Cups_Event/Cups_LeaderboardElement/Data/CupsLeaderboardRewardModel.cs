/*
 * Serializable inspector data for one reward slot on a leaderboard element: a start and end place
 * index, the reward's UI objects, and two flags that pair with the image and count-text fields.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardElement.Data
{
    [Serializable]
    public class CupsLeaderboardRewardModel
    {
        public int RewardPlaceIndexStartRange;
        public int RewardPlaceIndexEndRange;
        public RectTransform RewardRect;
        public GameObject RewardObject;
        public bool NeedChangeImage;
        public Image RewardImage;
        public bool NeedRewardText;
        public TextMeshProUGUI RewardCountText;
    }
}
