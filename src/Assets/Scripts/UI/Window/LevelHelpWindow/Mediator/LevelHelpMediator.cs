/*
 * Fills the level help window from the level model in LevelHelpRuntimeData, working through the
 * view model that SetModel receives. DisplayWindow does the whole pass in order: it applies
 * difficulty decor, picks a localized header, builds the body from one main-mode paragraph and one
 * paragraph per active modifier, shows up to three modifier icons, sets the main-mode icons, and
 * then pauses the game through EventHolder. Localization keys are built by joining path fragments
 * from the view model with mode strings, and GetSprite maps those same strings to fixed slots in
 * the view model's image list. OnContinueButtonClick unpauses the game and asks EventHolder to
 * close the window.
 */
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Window.LevelHelpWindow.RuntimeData;
using Assets.Scripts.UI.Window.LevelHelpWindow.ViewModel;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Window.LevelHelpWindow.Mediator
{
    public class LevelHelpMediator : ILevelHelpMediator
    {
        /// <summary>
        /// Mode strings are compared against LevelModel.Type and are also used as localization key
        /// suffixes and as GetSprite keys, so changing a value changes both the text and the icon a
        /// level gets.
        /// </summary>
        private const string ODD_ONE_TYPE = "associativeSeries";
        private const string ODD_ONE_TRIPPLE_TYPE = "associativeSeriesTriple";
        private const string RIVER_FLOW_TYPE = "train";
        private const string RIVER_FLOW_HALF_TYPE = "trainHalf";
        private const string MEMORIES_TYPE = "memories";
        private const string TRANSFORMATION_TRIPPLES_TYPE = "transformationTripples";
        private const string TRANSFORMATION_TRIPPLES_PAIRS_TYPE = "transformationTripplesPairs";
        private const string TRANSFORMATION_HALVES_TYPE = "transformationHalves";
        private const string TRANSFORMATION_BIG_SMALL_TYPE = "transformationBigSmol";
        private const string PAIRS_TYPE = "pairs";
        private const string TRIPPLES_TYPE = "tripples";
        private const string TRIPPLES_PAIRS_TYPE = "tripplespairs";
        private const string BIG_SMALL_TYPE = "bigsmall";
        private const string TRANSFORMATION_TYPE = "transformation";
        private const string CARDSPOT_TYPE = "cardspot";
        private const string HALVES_TYPE = "halves";
        private const string IS_BW_TYPE = "isBW";
        private const string IS_DOUBLE_TYPE = "isDouble";
        private const string IS_BOMB_TYPE = "isBomb";
        private const string IS_LEAVES_TYPE = "isLeaves";
        private const string IS_COLOR_TYPE = "isColor";
        private const string IS_HEAP_TYPE = "isHeap";
        private const string IS_MOVING_TYPE = "isMoving";
        private const string IS_STAYING_TYPE = "isStaying";
        private const string IS_SILUET_TYPE = "isSiluet";
        private const string IS_WORD_TYPE = "isWord";
        private const string IS_BOT_TYPE = "isBot";
        private const string ASSOCIATIONS_TYPE = "associations";
        private const string IS_CARD_TYPE = "isCard";
        private const string IS_BOXES_TYPE = "isBoxes";
        private const string IS_FOG_TYPE = "isFog";
        private const string OUTSIDER_TYPE = "outsider";
        private const string OUTSIDER_HARD_TYPE = "outsiderHard";

        /// <summary>
        /// LevelModel is read again on every DisplayWindow call, so each display reflects whatever
        /// level the runtime data holds at that moment.
        /// </summary>
        private readonly LevelHelpRuntimeData m_runtimeData;
        private readonly EventHolder m_eventHolder;

        /// <summary>
        /// Set only by SetModel, and dereferenced by every display and click path with no null
        /// check, so SetModel has to run first.
        /// </summary>
        private ILevelHelpViewModel m_viewModel;

        /// <summary>
        /// Captured at the start of DisplayWindow and read by SetMainMode at the end of the same
        /// call.
        /// </summary>
        private string m_currentMainModel = string.Empty;
        /// <summary>
        /// Reused buffer of icon keys for the main mode; SetMainMode clears it on each call, so
        /// entries never carry over between displays.
        /// </summary>
        private List<string> m_mainModelsList = new List<string>();
        private string m_headerText = string.Empty;

        public LevelHelpMediator(
            LevelHelpRuntimeData runtimeData,
            EventHolder eventHolder
        )
        {
            m_runtimeData = runtimeData;
            m_eventHolder = eventHolder;
        }

        public void SetModel(IViewModel viewModel)
        {
            // The as cast yields null when the argument does not implement ILevelHelpViewModel;
            // nothing throws here, and the failure shows up later when DisplayWindow dereferences
            // the field.
            m_viewModel = viewModel as ILevelHelpViewModel;
        }

        public void DisplayWindow()
        {
            // Stored before anything else, so SetMainMode at the end sees the same type that chose
            // the header and text.
            m_currentMainModel = m_runtimeData.LevelModel.Type;

            // Decor sprites are applied before any text, and the difficulty comes straight from
            // the level model.
            UpdateSpritesDifficultyColor();

            m_headerText = HeaderText();
            m_viewModel.Header.text = m_headerText;
            // Translations are appended back to back with no separators; the spacing after periods
            // is fixed once all parts are in.
            var message = new StringBuilder();

            // Exactly one main-mode paragraph is chosen, in this priority: a card-spot level wins
            // over every type check; then each combined transformation type adds its component
            // text followed by the transformation text; then the odd-one types share one key, the
            // river types share one key, and any other type uses its own name as the key suffix.
            // Example: type pairs with CardSpot 0 reads HelpLocatizationPath + HelpModelPath +
            // pairs.
            if (m_runtimeData.LevelModel.CardSpot > 0)
            {
                message.Append(LocalizationManager.GetTranslation(m_viewModel.HelpLocatizationPath + m_viewModel.HelpCardspotPath));
                // The skip paragraph is added only when a card-spot level also has false cards.
                if (m_runtimeData.LevelModel.FalseCard > 0)
                {
                    message.Append(LocalizationManager.GetTranslation(
                        m_viewModel.HelpLocatizationPath + m_viewModel.HelpCardspotSkipPath));
                }
            }
            else if (m_runtimeData.LevelModel.Type == TRANSFORMATION_BIG_SMALL_TYPE)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpModelPath + m_viewModel.HelpBigSmall));
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpModelPath + m_viewModel.HelpTransformation));
            }
            else if (m_runtimeData.LevelModel.Type == TRANSFORMATION_HALVES_TYPE)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpModelPath + m_viewModel.HelpHalves));
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpModelPath + m_viewModel.HelpTransformation));
            }
            else if (m_runtimeData.LevelModel.Type == TRANSFORMATION_TRIPPLES_PAIRS_TYPE)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpModelPath + m_viewModel.HelpTripples));
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpModelPath + m_viewModel.HelpTransformation));
            }
            else if (m_runtimeData.LevelModel.Type == ODD_ONE_TYPE || m_runtimeData.LevelModel.Type == ODD_ONE_TRIPPLE_TYPE)
            {
                // Both odd-one types read the triple key, built with LevelModePrefix and TipsText
                // instead of HelpModelPath, so the plain and triple variants show the same tips
                // text.
                message.Append(LocalizationManager.GetTranslation(m_viewModel.HelpLocatizationPath +
                                                                m_viewModel.LevelModePrefix +
                                                                ODD_ONE_TRIPPLE_TYPE +
                                                                m_viewModel.TipsText));
            }
            else if (m_runtimeData.LevelModel.Type == RIVER_FLOW_TYPE || m_runtimeData.LevelModel.Type == RIVER_FLOW_HALF_TYPE)
            {
                // The half variant gets the base river text here; its halves paragraph comes from
                // the halves check further down.
                message.Append(LocalizationManager.GetTranslation(
                m_viewModel.HelpLocatizationPath + m_viewModel.HelpModelPath + RIVER_FLOW_TYPE));
            }
            else
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpModelPath + m_runtimeData.LevelModel.Type));
            }

            // Modifier paragraphs follow in a fixed order, and each check is independent, so a
            // level with several modifiers gets all of their texts joined in this sequence.
            if (m_runtimeData.LevelModel.BotSpeed > 0)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpVSBotPath));
            }

            if (m_runtimeData.LevelModel.CountOfBombs > 0)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpBombsPath));
            }

            if (m_runtimeData.LevelModel.CountOfLeaves > 0)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpLeavesPath));
            }

            if (m_runtimeData.LevelModel.Word > 0)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpWordsPath));
            }

            // Silhouette text is left out for outsider, associations and both odd-one types even
            // when Siluet is above zero.
            if (m_runtimeData.LevelModel.Siluet > 0 &&
                m_runtimeData.LevelModel.Type != OUTSIDER_TYPE &&
                m_runtimeData.LevelModel.Type != OUTSIDER_HARD_TYPE &&
                m_runtimeData.LevelModel.Type != ASSOCIATIONS_TYPE &&
                m_runtimeData.LevelModel.Type != ODD_ONE_TYPE &&
                m_runtimeData.LevelModel.Type != ODD_ONE_TRIPPLE_TYPE)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpSiluetPath));
            }

            if (m_runtimeData.LevelModel.IsStaying)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpStayPath));
            }

            if (m_runtimeData.LevelModel.IsMoving)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpMovingPath));
            }

            if (m_runtimeData.LevelModel.IsBlackWhite)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpBWPath));
            }

            if (m_runtimeData.LevelModel.IsColor)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpColorPath));
            }

            if (m_runtimeData.LevelModel.IsHeap)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpHeapPath));
            }

            // The double flag appends the heap-oriented double text, which sits next to the heap
            // paragraph when both flags are set.
            if (m_runtimeData.LevelModel.IsDouble)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpDoubleForHeapPath));
            }

            if (m_runtimeData.LevelModel.IsFog)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpFogPath));
            }

            // The halves paragraph is added for the IsHalves flag and also, whatever the flag
            // says, for the odd-one triple and river half types.
            if (m_runtimeData.LevelModel.IsHalves || m_runtimeData.LevelModel.Type == ODD_ONE_TRIPPLE_TYPE || m_runtimeData.LevelModel.Type == RIVER_FLOW_HALF_TYPE)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpModelPath + m_viewModel.HelpHalves));
            }

            // Boxes is read with no null check, so the level model has to supply a list, possibly
            // empty.
            if (m_runtimeData.LevelModel.Boxes.Count > 0)
            {
                message.Append(LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HelpSortingPath));
            }

            // The two replacements normalize spacing. First every period followed by a space
            // collapses to a bare period, then every period gains one space. Example: Find pairs.
            // Avoid bombs. becomes Find pairs.Avoid bombs. and then Find pairs. Avoid bombs. with
            // a trailing space, so the joined paragraphs end up one space apart whether or not
            // their translations ended with a space.
            message.Replace(". ", ".");
            message.Replace(".", ". ");
            m_viewModel.Message.text = message.ToString();

            // Icon keys for the active modifiers, collected in an order that differs from the
            // paragraph order above; the number collected decides how many sub-images are filled
            // below.
            List<string> spriteNames = new List<string>();

            if (m_runtimeData.LevelModel.BotSpeed > 0)
            {
                spriteNames.Add(IS_BOT_TYPE);
            }

            if (m_runtimeData.LevelModel.IsBlackWhite)
            {
                spriteNames.Add(IS_BW_TYPE);
            }

            if (m_runtimeData.LevelModel.IsDouble)
            {
                spriteNames.Add(IS_DOUBLE_TYPE);
            }

            if (m_runtimeData.LevelModel.CountOfBombs > 0)
            {
                spriteNames.Add(IS_BOMB_TYPE);
            }

            if (m_runtimeData.LevelModel.CountOfLeaves > 0)
            {
                spriteNames.Add(IS_LEAVES_TYPE);
            }

            if (m_runtimeData.LevelModel.IsColor)
            {
                spriteNames.Add(IS_COLOR_TYPE);
            }

            if (m_runtimeData.LevelModel.IsHeap)
            {
                spriteNames.Add(IS_HEAP_TYPE);
            }

            if (m_runtimeData.LevelModel.IsMoving)
            {
                spriteNames.Add(IS_MOVING_TYPE);
            }

            if (m_runtimeData.LevelModel.IsStaying)
            {
                spriteNames.Add(IS_STAYING_TYPE);
            }

            if (m_runtimeData.LevelModel.CardSpot > 0)
            {
                spriteNames.Add(IS_CARD_TYPE);
            }

            if (m_runtimeData.LevelModel.Boxes.Count > 0)
            {
                spriteNames.Add(IS_BOXES_TYPE);
            }
            
            // Unlike the silhouette text check, this one does not exclude the outsider types, so
            // an outsider level with Siluet above zero gets the silhouette icon but not the
            // silhouette text.
            if (m_runtimeData.LevelModel.Siluet > 0 &&
                m_runtimeData.LevelModel.Type != ASSOCIATIONS_TYPE &&
                m_runtimeData.LevelModel.Type != ODD_ONE_TYPE &&
                m_runtimeData.LevelModel.Type != ODD_ONE_TRIPPLE_TYPE)
            {
                spriteNames.Add(IS_SILUET_TYPE);
            }

            if (m_runtimeData.LevelModel.Word > 0)
            {
                spriteNames.Add(IS_WORD_TYPE);
            }

            if (m_runtimeData.LevelModel.IsFog)
            {
                spriteNames.Add(IS_FOG_TYPE);
            }

            // The halves flag uses HALVES_TYPE, which GetSprite maps to the same slot as the
            // halves main-mode icon.
            if (m_runtimeData.LevelModel.IsHalves)
            {
                spriteNames.Add(HALVES_TYPE);
            }

            // With no modifiers, all three sub-images are hidden. Otherwise all are switched on
            // first and then the slots past the count are hidden again; for example, two keys fill
            // slots 0 and 1 and hide slot 2. Indices 0 to 2 are used directly, so SubMods must
            // hold at least three images.
            if (spriteNames.Count <= 0)
            {
                m_viewModel.SubMods[0].gameObject.SetActive(false);
                m_viewModel.SubMods[1].gameObject.SetActive(false);
                m_viewModel.SubMods[2].gameObject.SetActive(false);
            }
            else
            {
                ShowAllSubImages();
                if (spriteNames.Count == 1)
                {
                    m_viewModel.SubMods[0].sprite = GetSprite(spriteNames[0]);
                    m_viewModel.SubMods[0].preserveAspect = true;
                    m_viewModel.SubMods[1].gameObject.SetActive(false);
                    m_viewModel.SubMods[2].gameObject.SetActive(false);
                }
                else if (spriteNames.Count == 2)
                {
                    m_viewModel.SubMods[0].sprite = GetSprite(spriteNames[0]);
                    m_viewModel.SubMods[0].preserveAspect = true;
                    m_viewModel.SubMods[1].sprite = GetSprite(spriteNames[1]);
                    m_viewModel.SubMods[1].preserveAspect = true;
                    m_viewModel.SubMods[2].gameObject.SetActive(false);
                }
                else if (spriteNames.Count == 3)
                {
                    // The loop runs over SubMods.Count but indexes spriteNames with the same i, so
                    // it depends on SubMods holding exactly the three images that match the three
                    // names.
                    for (int i = 0; i < m_viewModel.SubMods.Count; i++)
                    {
                        m_viewModel.SubMods[i].sprite = GetSprite(spriteNames[i]);
                        m_viewModel.SubMods[i].preserveAspect = true;
                    }
                }
            }
            // Runs after the sub-icons and works from m_currentMainModel, which was captured at
            // the top.
            SetMainMode();
            // Pausing is the final step, after every view update; OnContinueButtonClick makes the
            // matching call with false.
            m_eventHolder.OnSetGamePaused(true, false);
        }

        public void OnContinueButtonClick()
        {
            // The game is unpaused before the close is requested, and the window passed to
            // EventHolder is the one stored in the view model's ThisWindow.
            m_eventHolder.OnSetGamePaused(false, false);
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        /// <summary>
        /// Maps a mode or modifier key to a fixed index in ListImage, so the list's order in the
        /// view model must match these 22 indices, 0 through 21. CARDSPOT_TYPE and IS_CARD_TYPE
        /// share slot 5. Keys not listed here, such as OUTSIDER_TYPE when it reaches SetMainMode's
        /// default case, return null, and that null is assigned as the image's sprite.
        /// </summary>
        private Sprite GetSprite(string type)
        {
            switch (type)
            {
                case PAIRS_TYPE:
                    return m_viewModel.ListImage[0];
                case TRIPPLES_TYPE:
                    return m_viewModel.ListImage[1];
                case TRIPPLES_PAIRS_TYPE:
                    return m_viewModel.ListImage[2];
                case BIG_SMALL_TYPE:
                    return m_viewModel.ListImage[3];
                case TRANSFORMATION_TYPE:
                    return m_viewModel.ListImage[4];
                case CARDSPOT_TYPE:
                case IS_CARD_TYPE:
                    return m_viewModel.ListImage[5];
                case HALVES_TYPE:
                    return m_viewModel.ListImage[6];
                case IS_BW_TYPE:
                    return m_viewModel.ListImage[7];
                case IS_DOUBLE_TYPE:
                    return m_viewModel.ListImage[8];
                case IS_BOMB_TYPE:
                    return m_viewModel.ListImage[9];
                case IS_LEAVES_TYPE:
                    return m_viewModel.ListImage[10];
                case IS_COLOR_TYPE:
                    return m_viewModel.ListImage[11];
                case IS_HEAP_TYPE:
                    return m_viewModel.ListImage[12];
                case IS_MOVING_TYPE:
                    return m_viewModel.ListImage[13];
                case IS_STAYING_TYPE:
                    return m_viewModel.ListImage[14];
                case IS_SILUET_TYPE:
                    return m_viewModel.ListImage[15];
                case IS_WORD_TYPE:
                    return m_viewModel.ListImage[16];
                case IS_BOT_TYPE:
                    return m_viewModel.ListImage[17];
                case ASSOCIATIONS_TYPE:
                    return m_viewModel.ListImage[18];
                case MEMORIES_TYPE:
                    return m_viewModel.ListImage[19];
                case ODD_ONE_TYPE:
                    return m_viewModel.ListImage[20];
                case RIVER_FLOW_TYPE:
                    return m_viewModel.ListImage[21];
                default:
                    return null;
            }
        }

        /// <summary>
        /// Header priority: each transformation variant has its own key, then odd-one types, then
        /// river types, then for pairs levels a modifier-specific header. Any other case, including
        /// pairs with no matching modifier, falls through to the type name as the key suffix.
        /// </summary>
        private string HeaderText()
        {
            if (m_runtimeData.LevelModel.Type == TRANSFORMATION_HALVES_TYPE)
            {
                return LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HeaderLocalizationPath + m_viewModel.HelpHalves);
            }

            if (m_runtimeData.LevelModel.Type == TRANSFORMATION_BIG_SMALL_TYPE)
            {
                return LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HeaderLocalizationPath + m_viewModel.HelpBigSmall);
            }

            if (m_runtimeData.LevelModel.Type == TRANSFORMATION_TRIPPLES_TYPE ||
                m_runtimeData.LevelModel.Type == TRANSFORMATION_TRIPPLES_PAIRS_TYPE)
            {
                // Both triple transformation types share the tripplespairs header key.
                return LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HeaderLocalizationPath + TRIPPLES_PAIRS_TYPE);
            }

            if (m_runtimeData.LevelModel.Type == ODD_ONE_TYPE || m_runtimeData.LevelModel.Type == ODD_ONE_TRIPPLE_TYPE)
            {
                // Both odd-one types read the same triple header, built from LevelModePrefix and
                // TipHeader, which mirrors how their body text is built.
                return LocalizationManager.GetTranslation(m_viewModel.HelpLocatizationPath +
                                                          m_viewModel.LevelModePrefix +
                                                          ODD_ONE_TRIPPLE_TYPE +
                                                          m_viewModel.TipHeader);
            }

            if (m_runtimeData.LevelModel.Type == RIVER_FLOW_TYPE || m_runtimeData.LevelModel.Type == RIVER_FLOW_HALF_TYPE)
            {
                return LocalizationManager.GetTranslation(
                    m_viewModel.HelpLocatizationPath + m_viewModel.HeaderLocalizationPath + RIVER_FLOW_TYPE);
            }

            // For pairs levels, the first matching modifier wins: silhouette, then word, then heap
            // or double, then black and white. With Type already equal to pairs, the silhouette
            // branch is taken whenever Siluet is above zero; for example, Siluet 1 and Word 2 give
            // the silhouette header.
            if (m_runtimeData.LevelModel.Type == PAIRS_TYPE)
            {
                if (m_runtimeData.LevelModel.Siluet > 0 &&
                    m_runtimeData.LevelModel.Type != OUTSIDER_TYPE &&
                    m_runtimeData.LevelModel.Type != OUTSIDER_HARD_TYPE &&
                    m_runtimeData.LevelModel.Type != ASSOCIATIONS_TYPE &&
                    m_runtimeData.LevelModel.Type != ODD_ONE_TYPE &&
                    m_runtimeData.LevelModel.Type != ODD_ONE_TRIPPLE_TYPE)
                {
                    return LocalizationManager.GetTranslation(m_viewModel.HelpLocatizationPath +
                                                              m_viewModel.HeaderLocalizationPath +
                                                              m_viewModel.HelpSiluetPath);
                }

                if (m_runtimeData.LevelModel.Word > 0)
                {
                    return LocalizationManager.GetTranslation(m_viewModel.HelpLocatizationPath +
                                                              m_viewModel.HeaderLocalizationPath +
                                                              m_viewModel.HelpWordsPath);
                }

                if (m_runtimeData.LevelModel.IsHeap || m_runtimeData.LevelModel.IsDouble)
                {
                    return LocalizationManager.GetTranslation(m_viewModel.HelpLocatizationPath +
                                                              m_viewModel.HeaderLocalizationPath +
                                                              m_viewModel.HelpHeapPath);
                }

                if (m_runtimeData.LevelModel.IsBlackWhite)
                {
                    return LocalizationManager.GetTranslation(m_viewModel.HelpLocatizationPath +
                                                              m_viewModel.HeaderLocalizationPath +
                                                              m_viewModel.HelpBWPath);
                }
            }
            // Reached by every type not matched above and by pairs levels with none of the four
            // modifiers, for example HeaderLocalizationPath + memories.
            return LocalizationManager.GetTranslation(
                m_viewModel.HelpLocatizationPath + m_viewModel.HeaderLocalizationPath + m_runtimeData.LevelModel.Type);
        }

        /// <summary>
        /// Sets the main mode icons: combined modes show two icons and others show one. The second
        /// image is turned on for combined modes and turned off in the default case.
        /// </summary>
        private void SetMainMode()
        {
            // Each combined type is split into two component keys, with the first shown in image 0
            // and the second in image 1, so the order matters. For example, transformationTripples
            // shows transformation first, while transformationTripplesPairs shows tripplespairs
            // first.
            m_mainModelsList.Clear();
            switch (m_currentMainModel)
            {
                case TRANSFORMATION_TRIPPLES_PAIRS_TYPE:
                    m_mainModelsList.Add(TRIPPLES_PAIRS_TYPE);
                    m_mainModelsList.Add(TRANSFORMATION_TYPE);
                    m_viewModel.MainModesImages[0].sprite = GetSprite(m_mainModelsList[0]);
                    m_viewModel.MainModesImages[1].gameObject.SetActive(true);
                    m_viewModel.MainModesImages[1].sprite = GetSprite(m_mainModelsList[1]);
                    break;
                case TRANSFORMATION_TRIPPLES_TYPE:
                    m_mainModelsList.Add(TRANSFORMATION_TYPE);
                    m_mainModelsList.Add(TRIPPLES_TYPE);
                    m_viewModel.MainModesImages[0].sprite = GetSprite(m_mainModelsList[0]);
                    m_viewModel.MainModesImages[1].gameObject.SetActive(true);
                    m_viewModel.MainModesImages[1].sprite = GetSprite(m_mainModelsList[1]);
                    break;
                case TRANSFORMATION_BIG_SMALL_TYPE:
                    m_mainModelsList.Add(BIG_SMALL_TYPE);
                    m_mainModelsList.Add(TRANSFORMATION_TYPE);
                    m_viewModel.MainModesImages[0].sprite = GetSprite(m_mainModelsList[0]);
                    m_viewModel.MainModesImages[1].gameObject.SetActive(true);
                    m_viewModel.MainModesImages[1].sprite = GetSprite(m_mainModelsList[1]);
                    break;
                case TRANSFORMATION_HALVES_TYPE:
                    m_mainModelsList.Add(HALVES_TYPE);
                    m_mainModelsList.Add(TRANSFORMATION_TYPE);
                    m_viewModel.MainModesImages[0].sprite = GetSprite(m_mainModelsList[0]);
                    m_viewModel.MainModesImages[1].gameObject.SetActive(true);
                    m_viewModel.MainModesImages[1].sprite = GetSprite(m_mainModelsList[1]);
                    break;
                case ODD_ONE_TRIPPLE_TYPE:
                    m_mainModelsList.Add(ODD_ONE_TYPE);
                    m_mainModelsList.Add(TRIPPLES_TYPE);
                    m_viewModel.MainModesImages[0].sprite = GetSprite(m_mainModelsList[0]);
                    m_viewModel.MainModesImages[1].gameObject.SetActive(true);
                    m_viewModel.MainModesImages[1].sprite = GetSprite(m_mainModelsList[1]);
                    break;
                case RIVER_FLOW_HALF_TYPE:
                    m_mainModelsList.Add(RIVER_FLOW_TYPE);
                    m_mainModelsList.Add(HALVES_TYPE);
                    m_viewModel.MainModesImages[0].sprite = GetSprite(m_mainModelsList[0]);
                    m_viewModel.MainModesImages[1].gameObject.SetActive(true);
                    m_viewModel.MainModesImages[1].sprite = GetSprite(m_mainModelsList[1]);
                    break;

                default:
                    // Any other type uses its own name as the key, so types that GetSprite does
                    // not list give image 0 a null sprite.
                    m_mainModelsList.Add(m_currentMainModel);
                    m_viewModel.MainModesImages[0].sprite = GetSprite(m_mainModelsList[0]);
                    m_viewModel.MainModesImages[1].gameObject.SetActive(false);
                    break;
            }
            // Only image 0 gets preserveAspect here; image 1 keeps whatever setting it already
            // has.
            m_viewModel.MainModesImages[0].preserveAspect = true;
        }

        private void ShowAllSubImages()
        {
            // Every sub-image is activated so that the count branches in DisplayWindow only have
            // to hide the unused ones.
            foreach (var subImage in m_viewModel.SubMods)
            {
                subImage.gameObject.SetActive(true);
            }
        }

        private void UpdateSpritesDifficultyColor()
        {
            var difficulty = m_runtimeData.LevelModel.CurrentLevelDifficulty;
            UpdateWindowDecorView(difficulty);
        }

        private void UpdateWindowDecorView(LevelDifficulty currentDifficulty)
        {
            // When the container has no decor for this difficulty, the method returns early and
            // the frame, header and button images keep the sprites they showed before.
            var decorModel = m_viewModel.DecorContainer.GetCurrentLevelDecor(currentDifficulty);
            if (decorModel == null)
                return;
            
            m_viewModel.WindowFrameImage.sprite = decorModel.WindowFrameSprite;
            m_viewModel.WindowHeaderImage.sprite = decorModel.HeaderBackgroundSprite;
            m_viewModel.ButtonFrameImage.sprite = decorModel.ButtonFrameSprite;
        }
    }
}
