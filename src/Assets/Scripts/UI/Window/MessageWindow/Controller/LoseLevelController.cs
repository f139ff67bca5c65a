/*
 * Fills the lose-level window's widgets from its view model: the level-mode icon, the pairs
 * counter, the localized header, the window frame for the current difficulty and a bubble of event
 * icons. Mediators call its public methods while the window is shown. It reads the shared runtime
 * data for the bot flag, the event holder for the level's difficulty and the application's events
 * hub for active timed events.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.MessageWindow.RuntimeData;
using Assets.Scripts.UI.Window.MessageWindow.ViewModel;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.MessageWindow.Controller
{
    public class LoseLevelController : ILoseLevelController
    {
        const string BOT_HEADER_LOC_KEY = "common/level_lost_header";
        const string REGULAR_HEADER_LOC_KEY = "common/time_is_up_header";

        readonly ILoseLevelViewModel m_viewModel;

        readonly LoseLevelRuntimeData m_runtimeData;
        readonly EventHolder m_eventHolder;

        public LoseLevelController(ILoseLevelViewModel viewModel, LoseLevelRuntimeData runtimeData, EventHolder eventHolder)
        {
            m_viewModel = viewModel;
            m_runtimeData = runtimeData;
            m_eventHolder = eventHolder;
        }

        public void InitializeCurrentModeView(string levelModificationType)
        {
            // Every mode image gets the same sprite, resolved again on each pass from the one mode
            // string.
            foreach (var levelModeTypeImage in m_viewModel.LeveltypeImages)
            {
                levelModeTypeImage.sprite = GetSprite(levelModificationType);
            }
        }

        public void InitializePairsCount(int currentPairsCount, int maxPairsCount)
        {
            // Bot levels show half the pair total, using integer division, so a PairCount of 21
            // with 7 turns reads "7/10"; regular levels show "7/21".
            var denominator = m_runtimeData.IsBot ? maxPairsCount / 2 : maxPairsCount;
            m_viewModel.CurrentPairsCountText.text = $"{currentPairsCount}/{denominator}";
        }

        public void SetHeaderText(bool isBot)
        {
            if (isBot)
            {
                m_viewModel.HeaderText.text =
                    I2.Loc.LocalizationManager.GetTranslation(BOT_HEADER_LOC_KEY);
            }
            else
            {
                m_viewModel.HeaderText.text =
                    I2.Loc.LocalizationManager.GetTranslation(REGULAR_HEADER_LOC_KEY);
            }
        }

        public void ResolveEventBubble()
        {
            // With no events hub the bubble stays hidden and no event is inspected.
            GameEventsHub hub = Singleton<ApplicationContainer>.Instance.GameEventsHub;
            if (hub == null)
            {
                m_viewModel.EventBubbleHolder.SetActive(false);
                return;
            }
            // Only active events are kept, lowest Priority first, so the first two icons collected
            // come from the lowest priority values.
            var events = hub.AvailableTimedEvents
                .Where(evt => evt.IsActive())
                .OrderBy(evt => evt.Priority);
            var bubbleItems = new List<Sprite>();
            foreach (var gameEvent in events)
            {
                if (!gameEvent.HasCustomWarning)
                {
                    continue;
                }

                // Events the selector has no sprite for are skipped and do not count toward the
                // bubble.
                var itemSprite = m_viewModel.LevelExitBubbleSpriteSelector.GetSprite(gameEvent);
                if (itemSprite == null)
                {
                    continue;
                }

                bubbleItems.Add(itemSprite);
            }

            if (bubbleItems.Count <= 0)
            {
                m_viewModel.EventBubbleHolder.SetActive(false);
                return;
            }

            // One icon uses the single-image slot; two or more use the paired slots, and
            // ShowTwoItemBubble reads only the first two, so a third event's icon is never
            // displayed.
            if (bubbleItems.Count == 1)
            {
                ShowOneItemBubble(bubbleItems[0]);
            }
            else
            {
                ShowTwoItemBubble(bubbleItems, new int[2]);
            }
            m_viewModel.EventBubbleHolder.SetActive(true);
        }

        public void UpdateSpritesDifficultyColor()
        {
            SetCurrentDifficultyMaterial();
        }

        /// <summary>
        /// The single slot is shown and both paired slots are hidden, so the layout switches
        /// cleanly after an earlier two-icon bubble.
        /// </summary>
        void ShowOneItemBubble(Sprite sprite, int count = 0)
        {
            m_viewModel.EventBubbleImage.sprite = sprite;
            m_viewModel.EventBubbleImage.gameObject.SetActive(true);
            m_viewModel.EventBubbleImageSecond.gameObject.SetActive(false);
            m_viewModel.EventBubbleImageThird.gameObject.SetActive(false);
        }

        /// <summary>
        /// Requires at least two sprites, since indexes 0 and 1 are read without a length check.
        /// </summary>
        void ShowTwoItemBubble(IReadOnlyList<Sprite> sprites, int[] counts)
        {
            m_viewModel.EventBubbleImageSecond.sprite = sprites[0];
            m_viewModel.EventBubbleImageThird.sprite = sprites[1];
            m_viewModel.EventBubbleImage.gameObject.SetActive(false);
            m_viewModel.EventBubbleImageSecond.gameObject.SetActive(true);
            m_viewModel.EventBubbleImageThird.gameObject.SetActive(true);
        }

        /// <summary>
        /// Maps the level-mode string to a fixed index in LeveltypeSprites, so that list must hold
        /// at least 15 sprites in this order. Paired variants share an icon, for example "train"
        /// and "trainHalf" both give index 14, and any unknown or null mode falls back to the
        /// "pairs" sprite at index 0.
        /// </summary>
        Sprite GetSprite(string type)
        {
            switch (type)
            {
                case "pairs":
                    return m_viewModel.LeveltypeSprites[0];
                case "tripples":
                    return m_viewModel.LeveltypeSprites[1];
                case "tripplespairs":
                    return m_viewModel.LeveltypeSprites[2];
                case "bigsmall":
                    return m_viewModel.LeveltypeSprites[3];
                case "transformation":
                case "transformationTripples":
                    return m_viewModel.LeveltypeSprites[4];
                case "cardspot":
                    return m_viewModel.LeveltypeSprites[5];
                case "halves":
                    return m_viewModel.LeveltypeSprites[6];
                case "blackwhite":
                    return m_viewModel.LeveltypeSprites[7];
                case "color":
                    return m_viewModel.LeveltypeSprites[8];
                case "silhuet":
                    return m_viewModel.LeveltypeSprites[9];
                case "word":
                    return m_viewModel.LeveltypeSprites[10];
                case "associations":
                    return m_viewModel.LeveltypeSprites[11];
                case "memories":
                    return m_viewModel.LeveltypeSprites[12];
                case "associativeSeries":
                case "associativeSeriesTriple":
                    return m_viewModel.LeveltypeSprites[13];
                case "train":
                case "trainHalf":
                    return m_viewModel.LeveltypeSprites[14];
                default:
                    return m_viewModel.LeveltypeSprites[0];
            }
        }

        void SetCurrentDifficultyMaterial()
        {
            // Reads the difficulty from the current level data at call time, so the frame matches
            // the level being played when the window is shown.
            LevelDifficulty currentDifficultyMode = m_eventHolder.OnGetLevelDataModel().CurrentLevelDifficulty;
            UpdateWindowDecorView(currentDifficultyMode);
        }

        void UpdateWindowDecorView(LevelDifficulty currentDifficulty)
        {
            var currentWindowDecor = m_viewModel.DecorContainer.GetCurrentLevelDecor(currentDifficulty);
            // When the container has no decor for this difficulty, the frame keeps whatever sprite
            // it already had.
            if (currentWindowDecor == null)
            {
                return;
            }

            m_viewModel.WindowFrameImage.sprite = currentWindowDecor.WindowFrameSprite;
        }
    }
}
