/*
 * Drives the player-versus-bot score panel, which has two fill bars, a label showing how many
 * points the current leader still needs, and a lamp image that replaces the label once one side
 * reaches the goal. Initialize subscribes handlers to the global event holder and Dispose removes
 * them. Dispose skips this when the application container no longer exists. SetBotUI has to run
 * for a match before the per-score handlers, because it stores the aim score they divide by and
 * compare against. The two stored scores are shared state: each handler compares its new value
 * with the other side's last value. Enter shows the panel and refreshes the player portrait; Exit
 * and the bot-stop event hide it.
 */
namespace UI.Panel.InGamePanel.Controllers.CommonPanels.LevelPanels
{
    using UI.Panel.InGamePanel.Models.LevelModels;
    using UnityEngine;
    using Assets.Scripts.System.Tools;
    using Assets.Scripts.System.Application;
    using UI.Panel.InGamePanel.Models;


    public class BotPanelController : InGamePanelState
    {
        private BotModeViewModel m_botViewModel;
        protected CommonLevelViewModel m_commonLevelModel;

        /// <summary>
        /// Last scores received for each side. ChangePlayerScore and ChangeBotScore each compare
        /// their new value against the other side's stored one to decide who owns the label.
        /// </summary>
        private int m_currentPlayerScore;
        private int m_currentBotScore;
        /// <summary>
        /// Goal score set by SetBotUI and used as the divisor for both fill amounts and as the base
        /// of the remaining-count label.
        /// </summary>
        private int m_aimScoreForBot;

        public BotPanelController(BotModeViewModel botModeViewModel, CommonLevelViewModel commonLevelViewModel)
        {
            m_botViewModel = botModeViewModel;
            m_commonLevelModel = commonLevelViewModel;
        }

        public override void Initialize()
        {
            InitializeEvents();
        }

        public override void Enter()
        {
            m_botViewModel.PlayerBotScorePanel.gameObject.SetActive(true);
            SetPlayerAvatar();
        }

        public override void Exit()
        {
            m_botViewModel.PlayerBotScorePanel.gameObject.SetActive(false);
        }

        public override void Dispose()
        {
            DisposeEvents();
        }

        private void InitializeEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnChangePlayerScoreEvent += ChangePlayerScore;
            ApplicationContainer.Instance.EventHolder.OnChangeBotScoreEvent += ChangeBotScore;
            ApplicationContainer.Instance.EventHolder.OnSetBotUIEvent += SetBotUI;
            ApplicationContainer.Instance.EventHolder.OnBotStopEvent += DeactivateBotPanel;

            ApplicationContainer.Instance.EventHolder.OnPlayerAvatarChangedEvent += SetPlayerAvatar;
            ApplicationContainer.Instance.EventHolder.OnSetBotAvatarEvent += SetBotAvatar;
        }

        private void DisposeEvents()
        {
            if (ApplicationContainer.Instance == null)
            {
                return;
            }

            ApplicationContainer.Instance.EventHolder.OnChangePlayerScoreEvent -= ChangePlayerScore;
            ApplicationContainer.Instance.EventHolder.OnChangeBotScoreEvent -= ChangeBotScore;
            ApplicationContainer.Instance.EventHolder.OnSetBotUIEvent -= SetBotUI;
            ApplicationContainer.Instance.EventHolder.OnBotStopEvent -= DeactivateBotPanel;

            ApplicationContainer.Instance.EventHolder.OnPlayerAvatarChangedEvent -= SetPlayerAvatar;
            ApplicationContainer.Instance.EventHolder.OnSetBotAvatarEvent -= SetBotAvatar;
        }

        private void DeactivateBotPanel()
        {
            m_botViewModel.PlayerBotScorePanel.gameObject.SetActive(false);
        }

        private void SetPlayerAvatar()
        {
            int avatarIndex = ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.AvatarIndex;
            m_botViewModel.PlayerPortrait.sprite = ApplicationContainer.Instance.DataBaseHolder.AvatarContainer.GetAvatarByIndex(avatarIndex);
        }

        private void SetBotAvatar(int index)
        {
            m_botViewModel.BotPortrait.sprite = ApplicationContainer.Instance.DataBaseHolder.AvatarContainer.GetAvatarByIndex(index);
        }

        private void SetBotUI(int playerScore, int botScore, int aimScore)
        {
            m_aimScoreForBot = aimScore;
            m_botViewModel.PlayerBotScorePanel.gameObject.SetActive(true);
            // Fill is score over goal: with aimScore 10, playerScore 3 and botScore 5, the player
            // bar is 0.3 and the bot bar 0.5.
            m_botViewModel.PlayerScore.fillAmount = (float)playerScore / aimScore;
            m_botViewModel.BotScore.fillAmount = (float)botScore / aimScore;

            m_currentPlayerScore = playerScore;
            m_currentBotScore = botScore;

            // At setup a tie goes to the player. In the 3 vs 5 example the bot leads, so the label
            // shows 10 - 5 = 5 in the bot colour.
            if (botScore > playerScore)
            {
                m_botViewModel.VSModePairsCount.color = m_botViewModel.BotColor;
                m_botViewModel.VSModePairsCount.text = (m_aimScoreForBot - botScore).ToString();
            }
            else
            {
                m_botViewModel.VSModePairsCount.color = m_botViewModel.PlayerColor;
                m_botViewModel.VSModePairsCount.text = (m_aimScoreForBot - playerScore).ToString();
            }

            // Hides the lamp and shows the label again, so a win state left over from an earlier
            // match does not carry into this one.
            m_botViewModel.LampImage.enabled = false;
            m_botViewModel.VSModePairsCount.enabled = true;
            m_commonLevelModel.AllMatchesCount.text = m_aimScoreForBot.ToString();
        }

        private void ChangePlayerScore(int playerScore)
        {
            m_currentPlayerScore = playerScore;
            m_botViewModel.PlayerScore.fillAmount = (float)m_currentPlayerScore / m_aimScoreForBot;

            // The player takes the label only when strictly ahead; on a tie the label keeps
            // whatever the bot handler last set.
            if (m_currentPlayerScore > m_currentBotScore)
            {
                m_botViewModel.VSModePairsCount.text = (m_aimScoreForBot - m_currentPlayerScore).ToString();
                m_botViewModel.VSModePairsCount.color = m_botViewModel.PlayerColor;
            }

            // Reaching the goal swaps the label for the player's lamp sprite. This happens
            // regardless of the bot's score.
            if (m_currentPlayerScore >= m_aimScoreForBot)
            {
                m_botViewModel.LampImage.enabled = true;
                m_botViewModel.VSModePairsCount.enabled = false;
                m_botViewModel.LampImage.sprite = m_botViewModel.PlayerLamp;
            }
        }

        private void ChangeBotScore(int botScore)
        {
            m_currentBotScore = botScore;
            m_botViewModel.BotScore.fillAmount = (float)botScore / m_aimScoreForBot;

            // Unlike the player handler, the bot takes the label on a tie as well as when ahead.
            if (m_currentBotScore >= m_currentPlayerScore)
            {
                m_botViewModel.VSModePairsCount.text = (m_aimScoreForBot - m_currentBotScore).ToString();
                m_botViewModel.VSModePairsCount.color = m_botViewModel.BotColor;
            }

            // Reaching the goal swaps the label for the bot's lamp sprite, mirroring the player
            // case.
            if (m_currentBotScore >= m_aimScoreForBot)
            {
                m_botViewModel.LampImage.enabled = true;
                m_botViewModel.VSModePairsCount.enabled = false;
                m_botViewModel.LampImage.sprite = m_botViewModel.BotLamp;
            }
        }
    }
}
