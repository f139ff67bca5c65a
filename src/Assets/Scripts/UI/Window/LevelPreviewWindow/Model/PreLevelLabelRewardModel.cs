/*
 * Holds inspector-assigned references for one pre-level reward label. These are a crystal, a bp
 * and a treasure element, each paired with its counter text, plus a font size equalizer and an
 * index, all exposed through read-only properties.
 */
using System;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.Model
{
	/// <summary>
	/// Serializable lets Unity store this class inline in the fields of the component that owns it,
	/// so it is edited in the inspector.
	/// </summary>
	[Serializable]
	public class PreLevelLabelRewardModel
	{
		[SerializeField]
		private int m_rewardCountIndex;
		
		[SerializeField]
		private TextFontSizeEqualizer m_fontSizeEqualizer;
		
		[SerializeField]
		private GameObject m_crystalRewardElementObject;
		
		[SerializeField]
		private TextMeshProUGUI m_crystalCounterText;
		
		[SerializeField]
		private GameObject m_bpRewardElementObject;
		
		[SerializeField]
		private TextMeshProUGUI m_bpCounterText;
		
		[SerializeField]
		private GameObject m_treasureRewardElementObject;
		
		[SerializeField]
		private TextMeshProUGUI m_treasureCounterText;

		public int RewardCountIndex => m_rewardCountIndex;
		public TextFontSizeEqualizer FontSizeEqualizer => m_fontSizeEqualizer;
		public GameObject CrystalRewardElementObject => m_crystalRewardElementObject;
		public TextMeshProUGUI CrystalCounterText => m_crystalCounterText;
		public GameObject BpRewardElementObject => m_bpRewardElementObject;
		public TextMeshProUGUI BpCounterText => m_bpCounterText;
		public GameObject TreasureRewardElementObject => m_treasureRewardElementObject;
		public TextMeshProUGUI TreasureCounterText => m_treasureCounterText;
	}
}
