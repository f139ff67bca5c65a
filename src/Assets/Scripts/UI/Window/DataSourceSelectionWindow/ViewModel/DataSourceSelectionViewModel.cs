/*
 * A serializable set of Inspector-assigned references for a data source selection window: two text
 * labels and two buttons, stored in private serialized fields and exposed read-only.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

namespace Assets.Scripts.UI.Window.DataSourceSelectionWindow.ViewModel
{
	[Serializable]
	public class DataSourceSelectionViewModel : IDataSourceSelectionViewModel
	{
		[SerializeField] private TextMeshProUGUI m_headerText;
		[SerializeField] private TextMeshProUGUI m_messageText;
		[SerializeField] private Button m_localSourceButton;
		[SerializeField] private Button m_cloudSourceButton;
		
		public TextMeshProUGUI HeaderText => m_headerText;
		public TextMeshProUGUI MessageText => m_messageText;
		public Button LocalSourceButton => m_localSourceButton;
		public Button CloudSourceButton => m_cloudSourceButton;
		/// <summary>
		/// Unity does not serialize an auto-property, so the owner must assign the host window at
		/// runtime.
		/// </summary>
		public BaseWindow ThisWindow { get; set; }
	}
}
