/*
 * Grid description of a match-three level: parallel 2D arrays for cell values, items, tile
 * strings, object lists and gnomes, plus level colors, moves, two tasks and level counters. Field
 * initializers size the arrays from the global row and column constants. The constructor then
 * replaces four of them at the requested size, so with default arguments those four are 0 by 0.
 * The objects array is not replaced and keeps the global size. All scalar counts and types start
 * at -1.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.DataBase.Models.Level
{
	public class MatchThreeMarckUpModel
	{
		/// <summary>
		/// Initializers run before the constructor body, so every construction reads the global
		/// constants through the application container even when the arrays are replaced. The
		/// container must be available at that point.
		/// </summary>
		private int[,] m_cellsMarkup = new int [Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_ROWS_COUNT,
			                               Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_COLUMNS_COUNT];

		private int[,] m_itemsMarkup = new int [Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_ROWS_COUNT,
			                               Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_COLUMNS_COUNT];

		private string[,] m_tilesOnCellMarkup = new string[Singleton<ApplicationContainer>.Instance.GlobalConst
			                                        .MATCHTHREE_ROWS_COUNT,
			                                        Singleton<ApplicationContainer>.Instance.GlobalConst
				                                        .MATCHTHREE_COLUMNS_COUNT];

		/// <summary>
		/// The only array the constructor does not resize. Its slots hold null until lists are
		/// assigned.
		/// </summary>
		private List<ElementInCell>[,] m_objectsOnCellMarkup = new List<ElementInCell>[Singleton<ApplicationContainer>
			                                                       .Instance.GlobalConst.MATCHTHREE_ROWS_COUNT,
			                                                       Singleton<ApplicationContainer>.Instance.GlobalConst
				                                                       .MATCHTHREE_COLUMNS_COUNT];

		private ElementInCell[,] m_gnomesMarkup = new ElementInCell[Singleton<ApplicationContainer>.Instance.GlobalConst
			                                        .MATCHTHREE_ROWS_COUNT,
			                                        Singleton<ApplicationContainer>.Instance.GlobalConst
				                                        .MATCHTHREE_COLUMNS_COUNT];

		private List<int> m_levelColors = new List<int>();
		/// <summary>
		/// This and the counts, types, sizes and level number below all start at -1 rather than 0.
		/// </summary>
		private int m_movesCount = -1;
		private int m_taskOneCount = -1;
		private int m_taskTwoCount = -1;
		private int m_taskOneType = -1;
		private int m_taskTwoType = -1;
		private int m_rowsCount = -1;
		private int m_colsCount = -1;
		private int m_levelNumber = -1;
		private int m_anchorsOnMoment = -1;
		private bool _isAnchorGenratorLevel;
		private int m_balloonsOnField = -1;

		/// <summary>
		/// Example: new MatchThreeMarckUpModel(9, 8) gives 9 by 8 cell, item, tile and gnome arrays
		/// indexed by row, then column. RowsCount and ColumnsCount still read -1 until set
		/// separately.
		/// </summary>
		public MatchThreeMarckUpModel(int rowsCount = 0, int colsCount = 0)
		{
			m_cellsMarkup = new int [rowsCount, colsCount];
			m_itemsMarkup = new int [rowsCount, colsCount];
			m_tilesOnCellMarkup = new string[rowsCount, colsCount];
			m_gnomesMarkup = new ElementInCell[rowsCount, colsCount];
		}

		/// <summary>
		/// Array setters replace the whole array, so its size need not match RowsCount and
		/// ColumnsCount.
		/// </summary>
		public int[,] CellsMarkup
		{
			get { return m_cellsMarkup; }
			set { m_cellsMarkup = value; }
		}

		public int LevelNumber
		{
			get { return m_levelNumber; }
			set { m_levelNumber = value; }
		}

		public int[,] ItemsMarkup
		{
			get { return m_itemsMarkup; }
			set { m_itemsMarkup = value; }
		}

		public string[,] TilesOnCellMarkup
		{
			get { return m_tilesOnCellMarkup; }
			set { m_tilesOnCellMarkup = value; }
		}

		public ElementInCell[,] GnomesMarkup
		{
			get { return m_gnomesMarkup; }
			set { m_gnomesMarkup = value; }
		}

		public List<int> LevelColors
		{
			get { return m_levelColors; }
			set { m_levelColors = value; }
		}

		public int MovesCount
		{
			get { return m_movesCount; }
			set { m_movesCount = value; }
		}

		public int TaskOneCount
		{
			get { return m_taskOneCount; }
			set { m_taskOneCount = value; }
		}

		public int TaskTwoCount
		{
			get { return m_taskTwoCount; }
			set { m_taskTwoCount = value; }
		}

		public int TaskOneType
		{
			get { return m_taskOneType; }
			set { m_taskOneType = value; }
		}

		public int TaskTwoType
		{
			get { return m_taskTwoType; }
			set { m_taskTwoType = value; }
		}

		public int AnchorsOnMoment
		{
			get { return m_anchorsOnMoment; }
			set { m_anchorsOnMoment = value; }
		}

		public int RowsCount
		{
			get { return m_rowsCount; }
			set { m_rowsCount = value; }
		}

		public int ColumnsCount
		{
			get { return m_colsCount; }
			set { m_colsCount = value; }
		}

		public List<ElementInCell>[,] ObjectsOnCellMarkup
		{
			get { return m_objectsOnCellMarkup; }
			set { m_objectsOnCellMarkup = value; }
		}

		public bool IsAnchorGeneratorLevel
		{
			get { return _isAnchorGenratorLevel; }
			set { _isAnchorGenratorLevel = value; }
		}

		public int BalloonsOnField
		{
			get { return m_balloonsOnField; }
			set { m_balloonsOnField = value; }
		}
	}
}
