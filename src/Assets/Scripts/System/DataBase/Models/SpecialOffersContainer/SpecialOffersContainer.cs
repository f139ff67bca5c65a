/*
 * A Unity asset holding the list of special offer settings, looked up by offer type.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.SpecialOffersContainer
{
	[CreateAssetMenu(
		menuName = "Configurations/Monetization/Special Offers/Crystal Shop Offers Container",
		fileName = "SpecialSpecialOffersContainer", order = 54)]
	public class SpecialOffersContainer : ScriptableObject
	{
		[SerializeField] private List<SpecialOfferData> m_monetizationOffersData 
			= new List<SpecialOfferData>();

		public SpecialOfferData GetCurrentOfferData(SpecialOfferType monetizationOfferType)
		{
			// Returns the first entry whose OfferType matches, or null if none does. List order
			// decides between duplicates.
			return m_monetizationOffersData.Find(it => it.OfferType == monetizationOfferType);
		}
	}
}
