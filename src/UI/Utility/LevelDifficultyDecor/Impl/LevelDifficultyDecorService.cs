/*
 * Supplies the header and body decor for a level based on its difficulty. When Zenject calls
 * Initialize, it loads the decor config from Resources, copies each model into a dictionary keyed
 * by decor type, and unloads the asset. Lookups then pick the one-shot entry or convert the
 * difficulty into a decor type.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using UI.Utility.LevelDifficultyDecor.Config;
using UI.Utility.LevelDifficultyDecor.Data;
using UI.Utility.LevelDifficultyDecor.Model;
using UnityEngine;
using Zenject;

namespace UI.Utility.LevelDifficultyDecor.Impl
{
    public sealed class LevelDifficultyDecorService : ILevelDifficultyDecorService, IInitializable
    {
        /// <summary>
        /// Resources-relative path without extension; the asset must sit under a Resources folder
        /// at this path for Load to find it.
        /// </summary>
        private const string CONFIG_PATH = "Configs/Decoration/Level/LevelDifficultyDecorConfig";

        private readonly Dictionary<LevelDifficultyDecorType, LevelDifficultyDecorModel> m_availableConfigs = new Dictionary<LevelDifficultyDecorType, LevelDifficultyDecorModel>();
        
        public void Initialize()
        {
            var decorationConfig = Resources.Load<LevelDifficultyDecorConfig>(CONFIG_PATH);
            
            // With no asset, the dictionary stays empty and every later lookup throws
            // KeyNotFoundException.
            if (decorationConfig == null)
            {
                Debug.LogWarning($"[LevelDifficultyDecorService] model config is NULL");
                return;
            }

            foreach (var model in decorationConfig.Models)
            {
                // Dictionary.Add throws ArgumentException if two models share a Type, which stops
                // the rest of the models from being added.
                m_availableConfigs.Add(model.Type, model);
            }
            
            Resources.UnloadAsset(decorationConfig);
        }

        /// <summary>
        /// The one-shot flag overrides difficulty: VeryHard with isOneShot true returns the
        /// OneShotLevel model, with false the VeryHardLevel model. A type with no model in the
        /// config throws KeyNotFoundException.
        /// </summary>
        public LevelDifficultyDecorModel GetLevelDifficultyModel(LevelDifficulty levelDifficulty, bool isOneShot)
        {
            if (isOneShot)
            {
                return m_availableConfigs[LevelDifficultyDecorType.OneShotLevel];
            }
            
            var type = ConvertLevelType(levelDifficulty);

            return m_availableConfigs[type];
        }

        /// <summary>
        /// Easy, Hard and VeryHard map to their decor types; any other difficulty falls back to
        /// EasyLevel.
        /// </summary>
        private LevelDifficultyDecorType ConvertLevelType(LevelDifficulty levelDifficulty)
        {
            switch (levelDifficulty)
            {
                case LevelDifficulty.Easy:
                    return LevelDifficultyDecorType.EasyLevel;
                case LevelDifficulty.Hard:
                    return LevelDifficultyDecorType.HardLevel;
                case LevelDifficulty.VeryHard:
                    return LevelDifficultyDecorType.VeryHardLevel;
                default:
                    return LevelDifficultyDecorType.EasyLevel;
            }
        }
    }
}
