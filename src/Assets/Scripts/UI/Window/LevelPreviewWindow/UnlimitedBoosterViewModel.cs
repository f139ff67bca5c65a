/*
 * Inspector-set view data for one unlimited booster, exposed read-only: the booster type, its
 * panel, its counter object and its timer text.
 */
using Assets.Scripts.System.Application;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow
{
	[global::System.Serializable]
	public class UnlimitedBoosterViewModel
	{
		[Header("Type")]
		[SerializeField] private NonConsumableLevelBoostType m_boosterType;
		
		[Header("Components")]
		[SerializeField] private GameObject m_boosterPanelObject;
		[SerializeField] private GameObject m_boosterCounterObject;
		[SerializeField] private TextMeshProUGUI m_boosterTimerText;
		
		/// <summary>
		/// This is an auto-property without SerializeField, so Unity does not save it and it holds
		/// only runtime state.
		/// </summary>
		public bool IsCurrentlyActive { get; set; }
        
		public NonConsumableLevelBoostType BoosterType => m_boosterType;
		public GameObject BoosterPanelObject => m_boosterPanelObject;
		public GameObject BoosterCounterObject => m_boosterCounterObject;
		public TextMeshProUGUI BoosterTimerText => m_boosterTimerText;
	}
}
