/*
 * Serializable set of booster refund window widgets, assigned in the Inspector: close and confirm
 * buttons, header and body texts, the removed booster's icon and count, and the crystal total.
 * Properties expose them read-only. ThisWindow alone is not serialized; the window sets it in
 * Construct so the mediator can close it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.BoosterRemove.ViewModel
{
	[Serializable]
	public class BoosterRemoveViewModel : IBoosterRemoveViewModel
	{
		[Header("Window Control")]
		[SerializeField]
		private Button m_closeWindowButton;
		[SerializeField]
		private Button m_confirmButton;

		[Header("Window Content")]
		[SerializeField]
		private TextMeshProUGUI m_headerText;
		
		[SerializeField]
		private TextMeshProUGUI m_bodyText;
		
		[SerializeField]
		private Image m_removedBoosterImage;
		
		[SerializeField]
		private TextMeshProUGUI m_removedBoosterCountText;
		
		[SerializeField]
		private TextMeshProUGUI m_crystalCountText;

		public Button CloseWindowButton => m_closeWindowButton;
		
		public Button ConfirmButton => m_confirmButton;
		
		public TextMeshProUGUI HeaderText => m_headerText;
		
		public TextMeshProUGUI BodyText => m_bodyText;
		
		public Image RemovedBoosterImage => m_removedBoosterImage;
		
		public TextMeshProUGUI RemovedBoosterCountText => m_removedBoosterCountText;
		
		public TextMeshProUGUI CrystalCountText => m_crystalCountText;

		public BaseWindow ThisWindow { get; set; }
	}
}
