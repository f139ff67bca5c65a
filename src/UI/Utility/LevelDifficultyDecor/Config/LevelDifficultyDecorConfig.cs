/*
 * ScriptableObject asset listing the level difficulty decor models; LevelDifficultyDecorService
 * loads it from Resources and indexes the models by their Type.
 */
using System.Collections.Generic;
using UI.Utility.LevelDifficultyDecor.Model;
using UnityEngine;

namespace UI.Utility.LevelDifficultyDecor.Config
{
    [CreateAssetMenu(
        fileName = "LevelDifficultyDecorConfig",
        menuName = "Configurations/Decorations/Level/Level Related Window Decors",
        order = 54)]
    public sealed class LevelDifficultyDecorConfig : ScriptableObject
    {
        /// <summary>
        /// Each model's Type must be unique in this list, because the service adds them to a
        /// dictionary keyed by Type.
        /// </summary>
        [Header("Level Decoration Models")]
        [SerializeField] private List<LevelDifficultyDecorModel> m_models;

        public List<LevelDifficultyDecorModel> Models => m_models;
    }
}
