/*
 * Serializable pair of an offer image and its text label, assigned in the Inspector and exposed
 * read-only.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.BeginnerOffer
{
	[Serializable]
	public class BeginnerOfferDataModel
	{
		[SerializeField] 
		private Image m_offerImage;
		
		[SerializeField] 
		private TextMeshProUGUI m_offerText;

		public Image OfferImage => m_offerImage;

		public TextMeshProUGUI OfferText => m_offerText;
	}
}
