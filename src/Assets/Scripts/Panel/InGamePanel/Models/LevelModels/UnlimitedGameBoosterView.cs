/*
 * Serializable set of inspector-assigned references for one booster type: a free-state plate, a
 * regular counter and a text label, exposed read-only. WasPreviouslyActive is the only value code
 * can change at runtime.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using UnityEngine;
using TMPro;

namespace Assets.Scripts.Panel.InGamePanel.Models.LevelModels
{
    [global::System.Serializable]
    public class UnlimitedGameBoosterView
    {
        [SerializeField] private ConsumableLevelBoostType m_boosterType;
        [SerializeField] private GameObject m_freePlateObject;
        [SerializeField] private GameObject m_regularCounterObject;
        [SerializeField] private TextMeshProUGUI m_freeText;
        /// <summary>
        /// A plain runtime flag: it is not serialized and starts false.
        /// </summary>
        public bool WasPreviouslyActive { get; set; }
        public ConsumableLevelBoostType BoosterType => m_boosterType;
        public GameObject FreePlateObject => m_freePlateObject;
        public GameObject RegularCounterObject => m_regularCounterObject;
        public TextMeshProUGUI FreeText => m_freeText;
    }
}
