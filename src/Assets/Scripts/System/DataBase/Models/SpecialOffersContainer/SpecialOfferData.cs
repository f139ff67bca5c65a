/*
 * Inspector-editable settings for one special offer type: badge and ribbon materials, materials
 * for their text, a badge localization key, and a ribbon cover sprite with a text material for the
 * X3 offer. Fields are private and serialized, so the editor can set them while code can only read
 * them through getters.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.SpecialOffersContainer
{
	[global::System.Serializable]
	public class SpecialOfferData
	{
		/// <summary>
		/// Header attributes only group these fields under captions in the Inspector; they do not
		/// affect the data.
		/// </summary>
		[Header("Offer Type")]
		[SerializeField] private SpecialOfferType  m_offerType;
		[Header("Offer Sprites Material")]
		[SerializeField] private Material          m_offerBadgeMaterial;
		[SerializeField] private Material          m_offerRibbonMaterial;
		[Header("Text Materials")]
		[SerializeField] private Material          m_badgeFondMaterial;
		[SerializeField] private Material          m_ribbonFondMaterial;
		[Header("Localization Key")]
		[SerializeField] private string            m_offerBadgeLocalizationKey;
		[Header("X3 Offer")] 
		[SerializeField] private Sprite            m_x3TextCoverRibbon;
		[SerializeField] private Material          m_x3TextMaterial; 
		
		/// <summary>
		/// OfferType is the key SpecialOffersContainer matches on.
		/// </summary>
		public SpecialOfferType OfferType => m_offerType;
		public Material         OfferBadgeMaterial => m_offerBadgeMaterial;
		public Material         OfferRibbonMaterial => m_offerRibbonMaterial;
		public Material         BadgeFondMaterial => m_badgeFondMaterial;
		public Material         RibbonFondMaterial => m_ribbonFondMaterial;
		public string           OfferBadgeLocalizationKey => m_offerBadgeLocalizationKey;

		public Sprite   X3TextCoverRibbon => m_x3TextCoverRibbon;
		public Material X3TextMaterial    => m_x3TextMaterial;
	}
}
