/*
 * A Unity asset, created from the editor's Create menu, that maps each level difficulty to window
 * frame, header background and button frame sprites plus a font material. Lookup scans the
 * serialized list for an entry with the requested difficulty.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty
{
	[CreateAssetMenu(menuName = "Data Containers/Sprite/Level Difficulty", fileName = "Level_Difficulty_Decor_Container")] 
	public class LevelDifficultyDecorContainer : ScriptableObject
	{
		[SerializeField] private List<LevelDifficultyDecorModel> m_levelDecorModels
			= new List<LevelDifficultyDecorModel>();

		public LevelDifficultyDecorModel GetCurrentLevelDecor(LevelDifficulty currentDifficulty)
		{
			// Returns null when no entry has that difficulty. If the list holds duplicates, the
			// earliest entry wins.
			return m_levelDecorModels.Find(it => it.DifficultyLevel == currentDifficulty);
		}
	}
	
	[global::System.Serializable]
	public class LevelDifficultyDecorModel
	{
		/// <summary>
		/// The difficulty is the key GetCurrentLevelDecor matches on; the other fields are only
		/// read through getters.
		/// </summary>
		[SerializeField] private LevelDifficulty m_difficultyLevel;
		[SerializeField] private Sprite          m_windowFrameSprite;
		[SerializeField] private Sprite          m_headerBackgroundSprite;
		[SerializeField] private Sprite          m_buttonFrameSprite;
		[SerializeField] private Material m_fontMaterial;

		public LevelDifficulty DifficultyLevel => m_difficultyLevel;

		public Sprite WindowFrameSprite => m_windowFrameSprite;

		public Sprite HeaderBackgroundSprite => m_headerBackgroundSprite;

		public Sprite ButtonFrameSprite => m_buttonFrameSprite;

		public Material FontMaterial => m_fontMaterial;
	}
}
