/*
 * Holds the game's shared data services and builds them in stages. The Zenject-injected
 * constructor stores the injected containers and creates the game state, the session data and two
 * service GameObjects. Separate Initialize methods finish the setup later. Callers reach
 * everything through the read-only properties, and several services receive this holder itself so
 * they can read its other members. The stages depend on each other: the bot manager must exist
 * before the local leaderboard is built, and Dispose releases only the leaderboard and the
 * inventory storage.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.System.DataBase
{
    using DataBase.Tools;
    using Scripts.Core.Inventory;
    using Scripts.System.Application;
    using Scripts.System.DataBase.Model.Profile;
    using Scripts.System.DataBase.Models.Level;
    using Scripts.System.DataBase.Networck;
    using Scripts.System.Tools;
    using Scripts.UI.Tools;

    public class DataBaseHolder
    {
        private IGameState m_gameState;
        private ProfilesContainer m_profilesContainer;

        private LevelDataController m_levelDataController;
        private FileManager        m_fileManager;

        private SessionDataContainer m_sessionData;
        private NetworkFTP           m_networkFTP;

        private PlayFabService         m_playFabService;
        private BotManager             m_botManager;
        private AvatarContainer        m_avatarsContainer;
        private GlobalConst            m_globalConst;
        private LocalLeaderboardContainer m_localLeaderboardContainer;
        private InventoryStorage m_inventoryStorage;
        private ProfilInventory m_profilInventory;

        public IGameState         GameState   => m_gameState;
        public ProfilesContainer  Profiles    => m_profilesContainer;
        public LevelDataController LevelDataController => m_levelDataController;
        public SessionDataContainer SessionData => m_sessionData;
        public NetworkFTP           NetworkFTP  => m_networkFTP;
        public PlayFabService       PlayFabService => m_playFabService;
        public BotManager          BotManager => m_botManager;
        public LocalLeaderboardContainer LocalLeaderboardContainer => m_localLeaderboardContainer;
        public InventoryStorage InventoryStorage => m_inventoryStorage;

        private List<Sprite>       m_avatarsCommon;
        public AvatarContainer     AvatarContainer => m_avatarsContainer;

        [Inject]
        public DataBaseHolder(LevelDataController levelDataController, ProfilesContainer profilesContainer, AvatarContainer avatarContainer, EventHolder eventHolder, GlobalConst globalConst, InventoryStorage inventoryStorage, ProfilInventory profilInventory)
        {
            m_profilesContainer   = profilesContainer;
            m_gameState = new GameState();
            // Creates a new scene GameObject carrying a NetworkFTP component and keeps that
            // component. PlayFabService below is built the same way and gets the event holder
            // straight away.
            m_networkFTP = new GameObject("NetworkFTP", typeof(NetworkFTP)).GetComponent<NetworkFTP>();
            m_levelDataController = levelDataController;
            m_avatarsContainer = avatarContainer;
            m_globalConst = globalConst;

            m_playFabService = new GameObject("PlayFabService", typeof(PlayFabService)).GetComponent<PlayFabService>();
            m_playFabService.InitPlayFabService(eventHolder);

            m_sessionData = new SessionDataContainer();

            m_inventoryStorage = inventoryStorage;
            m_profilInventory = profilInventory;
        }

        public void InitializeLevelProgres()
        {
            // Passes this holder into the level controller and the inventory so they can reach the
            // other services. The inventory is bound to whichever profile is current at this
            // moment.
            m_levelDataController.InitializeLevelProgres(this);
            m_profilInventory.Initializ(m_profilesContainer.CurrentProfile, this);
            // Reads the stored threshold from the game state, using 0 when the key is absent, and
            // copies it into the session container.
            m_sessionData.MinimumStarsNeededToBuildSB = GameState.GetStateIntValue(m_globalConst.SB_MIN_STARST_TASK_KEY, 0);
        }

        public void InitializeAvatarsContainer()
        {
            m_avatarsContainer.Initialize();
        }

        public void InitializeBotManager()
        {
            m_botManager = new BotManager(m_globalConst, m_levelDataController, this);
        }

        public void InitializeLocalLeaderboardContainer()
        {
            // Takes m_botManager as it is at this moment, so InitializeBotManager must run first
            // or the leaderboard receives null.
            m_localLeaderboardContainer = new LocalLeaderboardContainer(m_botManager, m_sessionData, m_levelDataController);
            m_localLeaderboardContainer.Initialize();
        }

        public void Initialize()
        {
            // Each call to Initialize adds another subscription, so the window request is then
            // raised once per call.
            ApplicationContainer.Instance.EventHolder.OnShowStarMenuEvent += OnShowStarMenu;

            // Replaces the game state, FTP object and session container made in the constructor
            // with fresh instances. The earlier FTP GameObject stays in the scene. A value written
            // into the previous session container, such as the one InitializeLevelProgres sets,
            // does not carry over.
            m_gameState = new GameState();
            m_networkFTP = new GameObject("NetworkFTP", typeof(NetworkFTP)).GetComponent<NetworkFTP>();
            m_fileManager = new FileManager();
            m_sessionData = new SessionDataContainer();
            
            m_levelDataController.Initialize();

            // Raised only after the level controller is initialized, so listeners that reload
            // progress see initialized level data.
            ApplicationContainer.Instance.EventHolder.OnReloadProgres();
        }

        public void Dispose()
        {
            // Null-conditional because the leaderboard exists only once
            // InitializeLocalLeaderboardContainer has run.
            m_localLeaderboardContainer?.Dispose();
            m_inventoryStorage?.Dispose();
        }

        /// <summary>
        /// Relays the show-star-menu event to the event that opens the star menu window.
        /// </summary>
        private void OnShowStarMenu()
        {
            ApplicationContainer.Instance.EventHolder.OnShowStarMenuWindow();
        }
    }
}
