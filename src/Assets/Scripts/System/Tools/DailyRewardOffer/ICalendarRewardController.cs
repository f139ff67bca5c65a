/*
 * Daily calendar rewards: tracks day progress against a maximum, holds reward bundles, picks
 * today's bundle and its current reward, marks bundles collected, checks for a new day and exposes
 * a date offset in minutes.
 */
using Assets.Scripts.System.Application;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.System.Tools.DailyRewardOffer
{
    public interface ICalendarRewardController
    {
        int DayProgress { get; }
        int MaxDayProgress { get; }

        List<Model.CalendarBundleModel> RewardBundles { get; }

        int DateOffsetMins { get; }

        void Initialize();

        void InitializeLastEnteredDayFromSave();

        void SetRewardCollected(Model.CalendarBundleModel bundle);

        Model.CalendarRewardModel GetCurrentReward(Model.CalendarBundleModel bundle);

        Model.CalendarBundleModel GetBundleForTodayProgress();

        void UpdateUserProgress();

        bool IsNewDay();

        DateTime GetActualDate();
    }
}
