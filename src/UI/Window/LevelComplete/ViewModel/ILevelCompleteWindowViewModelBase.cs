/*
 * Base view model for the level-complete window, extended by the cycled variant. It groups the
 * content rects, the OK button, and the leaderboard scroll view with its viewport, event trigger
 * and font size equalizer. It also holds score text fields for base, combo and time with their
 * doubled values and sum, the star and progress bar visuals, the event label and timer, and
 * progress models for bags and flowers. Particle systems for glows, blows and flying objects, with
 * their delays and durations, complete the set.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Spine_Elements.Events.CommonEventsProgress.Model;
using Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersUpgrade.Model;
using Assets.Scripts.UI.Window;
using TMPro;
using UI.Spine_Elements.Events.Bags_Event.BagsUpgrade.Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Window.LevelComplete.ViewModel
{
    public interface ILevelCompleteWindowViewModelBase : IViewModel
    {
        Transform CommonWindowTransform { get; }
        RectTransform MainContentRect { get; }
        GameObject ObjectPlayers { get; }
        GameObject PlayerObject { get; }
        Button ButtonOk { get; }
        /// <summary>
        /// The only property here with a setter, so the scroll rect can be reassigned after the
        /// view model is built.
        /// </summary>
        ScrollRect LeaderBord { get; set; }
        RectTransform LeaderboardViewPort { get; }
        TextMeshProUGUI LevelNumber { get; }
        TextMeshProUGUI BaseScore { get; }
        TextMeshProUGUI ComboScore { get; }
        TextMeshProUGUI TimeScore { get; }
        TextMeshProUGUI TtcText { get; }
        TextMeshProUGUI HighcoreLable { get; }
        TextMeshProUGUI BaseDouble { get; }
        TextMeshProUGUI ComboDouble { get; }
        TextMeshProUGUI TimeDouble { get; }
        TextMeshProUGUI ScoreSumm { get; }
        TextMeshProUGUI CristalFound { get; }
        GameObject StarsHolder { get; }
        List<GameObject> Starts { get; }
        RectTransform PlayersContent { get; }
        Image ProgressBar { get; }
        CanvasGroup TtcGroup { get; }
        TextFontSizeEqualizer LeaderboardTextSizeEqualizer { get; }
        Transform ScrollView { get; }
        EventTrigger ScrollEventTrigger { get; }
        GameObject EventLabelHolder { get; }
        RectTransform EventFirstItemHolder { get; }
        RectTransform EventFirstCellRect { get; }
        TextMeshProUGUI EventTimerHolder { get; }
        /// <summary>
        /// Punch force for the event label, followed by its punch duration and its start and show
        /// timings.
        /// </summary>
        Vector3 EventLabelPunchForce { get; }
        float EventLabelPunchDuration { get; }
        float EvenLabelStartDelay { get; }
        float EvenLabelShowDuration { get; }
        float FlyingExtraStarDelay { get; }
        float FlyingExtraStarDuration { get; }
        EventProgressBarModel EventProgressBarModel { get; }
        BagUpgradeModel BagEventModel { get; }
        FlowerUpgradeModel FlowersEventModel { get; }
        TextMeshProUGUI CrystalsCounter { get; }
        ParticleSystem CrystalCounterBlow { get; }
        ParticleSystem BaseScoreGlow { get; }
        ParticleSystem ComboScoreGlow { get; }
        ParticleSystem TimeScoreGlow { get; }
        ParticleSystem ComboScoreBlueBlow { get; }
        ParticleSystem TotalScoreBlow { get; }
        ParticleSystem CrystalFoundBlow { get; }
        ParticleSystem StarGlow1 { get; }
        ParticleSystem StarGlow2 { get; }
        ParticleSystem StarGlow3 { get; }
        ParticleSystem CrystalFlyingObject { get; }
        ParticleSystem TotalscoreFlyingObject { get; }
        ParticleSystem CombobonusFlyingObject { get; }
        RectTransform StarFlyingObject { get; }
        ParticleSystem ProgressParticleObject { get; }
        /// <summary>
        /// Left and right anchors bounding the progress bar.
        /// </summary>
        Transform BarLeftAnchor { get; }
        Transform BarRightAnchor { get; }
        bool Lose { get; }
        /// <summary>
        /// Start and end rects for the flying doubled score, with the crystal delay that follows
        /// them.
        /// </summary>
        RectTransform FlyingDoubleScoreStartRect { get; }
        RectTransform FlyingDoubleScoreEndRect { get; }
        float FlyingDoubleCrystalDelay { get; }
    }
}
