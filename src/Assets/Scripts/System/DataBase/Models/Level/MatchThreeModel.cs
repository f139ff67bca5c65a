/*
 * Level data object with attributes, tasks, factory settings, fields keyed by integer with their
 * cells, and field sizes as Vector2. Every member starts non-null and empty, and the class holds
 * only get and set properties.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.Level
{
	public class MatchThreeModel : IMatchThreeModel
	{
		private Atributes m_atributes = new Atributes();
		private List<Task> m_tasks = new List<Task>();
		private List<FactorySeting> m_factorySetinngs = new List<FactorySeting>();
		private int m_id;
		private bool _isAnchorGeneratorLevel;
		/// <summary>
		/// Each key maps to one field's list of cells. SizeFields is a separate list, and nothing
		/// in this class ties its entries to these keys.
		/// </summary>
		private Dictionary<int, List<Cell>> m_fields = new Dictionary<int, List<Cell>>();
		private List<Vector2> m_sizeFields = new List<Vector2>();

		public Atributes Atributes
		{
			get { return m_atributes; }
			set { m_atributes = value; }
		}

		public List<Task> Tasks
		{
			get { return m_tasks; }
			set { m_tasks = value; }
		}

		public List<FactorySeting> FactorySetinngs
		{
			get { return m_factorySetinngs; }
			set { m_factorySetinngs = value; }
		}

		public Dictionary<int, List<Cell>> Fields
		{
			get { return m_fields; }
			set { m_fields = value; }
		}

		public List<Vector2> SizeFields
		{
			get { return m_sizeFields; }
			set { m_sizeFields = value; }
		}

		public int Id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public bool IsAnchorGenratorLevel
		{
			get { return _isAnchorGeneratorLevel; }
			set { _isAnchorGeneratorLevel = value; }
		}
	}
}
