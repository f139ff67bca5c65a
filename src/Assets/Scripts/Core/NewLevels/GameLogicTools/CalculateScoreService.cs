/*
 * Awards match score once per new turn. Tick compares a cached turn count with the level's and,
 * when the level's is higher, adds BASE_MATCH_SCORE to BaseScore and BASE_MATCH_SCORE ×
 * (ScoreFactor - 1) to ComboScore.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    public class CalculateScoreService : ITickable
    {
        private LevelDataModel m_levelDataModel;

        private int m_turnCount;

        public CalculateScoreService(LevelDataModel levelDataModel)
        {
            m_levelDataModel = levelDataModel;
        }

        public void Tick()
        {
            // Base 10 with factor 3 adds 10 and 20. Several turns gained between two ticks earn
            // only one award.
            if (m_turnCount < m_levelDataModel.TurnCount)
            {
                m_turnCount = m_levelDataModel.TurnCount;

                m_levelDataModel.BaseScore +=
                    Singleton<ApplicationContainer>.Instance.GlobalConst.BASE_MATCH_SCORE;
                m_levelDataModel.ComboScore +=
                    Singleton<ApplicationContainer>.Instance.GlobalConst.BASE_MATCH_SCORE * (m_levelDataModel.ScoreFactor - 1);
            }
        }
    }
}
