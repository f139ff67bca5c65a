/*
 * Builds the LevelResult event for a finished level attempt. A sentinel marks a value as absent
 * and omits its key: -1 for most numbers, "-" for time left, 0 for stars income and -1f for the
 * time score. The level, status, total time, try number, first-win flag, level type and task count
 * are always sent, together with the shared player-state fields.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    public class EventLevelResult : AnalyticsEvent
    {
        public void Init(int currentLevel, int score, int stars, string timeLeft, string status, string timeTotal,
                                int starsCount, int tryNumber, int isFirst, int scorbasic, int scorCombo, float scorTime,
                                int scorNoBoost, string leveltype, int taskCount, int taskResoult)
        {
            name = "LevelResult";

            AddParameter("LevelCurrent", currentLevel);
            // A score or star result of -1 means not available, so a score of 1500 is sent but -1
            // is skipped.
            if (score != -1)
                AddParameter("Score", score);
            if (stars != -1)
                AddParameter("StarsResult", stars);
            if (timeLeft != "-")
                AddParameter("TimeLeft", timeLeft);
            AddParameter("Status", status);
            AddParameter("TimeTotal", timeTotal);
            // Zero stars income is omitted rather than sent as 0.
            if (starsCount != 0)
                AddParameter("StarsIncome", starsCount);
            AddParameter("TryNumber", tryNumber);
            AddParameter("IsFirstWin", isFirst);
            if (scorbasic != -1)
                AddParameter("ScoreBasic", scorbasic);
            if (scorCombo != -1)
                AddParameter("ScoreCombo", scorCombo);
            // The float time score is rounded with Mathf.RoundToInt, which sends 12.6 as 13 and
            // 12.5 as 12, because halves go to the even integer.
            if (scorTime != -1f)
                AddParameter("ScoreTime", Mathf.RoundToInt(scorTime));
            AddParameter("LevelType", leveltype);
            AddParameter("TaskCount", taskCount);
            if (taskResoult != -1)
                AddParameter("TaskResult", taskResoult);
            AddParameter("LevelMaxComplete", Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete());
            AddParameter("CrystalsCount", Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount);
            AddParameter("PayerStatus", Singleton<ApplicationContainer>.Instance.PersonalOfferController.BuyerClass.ToString().ToLower());
            AddParameter("UserStatus", Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart ? "Paying" : "NotPaying");
        }
    }
}
