/*
 * Keeps a persistent count of royal crowns in GameState. Initialize loads it, and every change
 * saves it and raises a Royal Club button refresh event. DebitCrown spends one crown per call,
 * unless the subscription flag set through UpdateSubscriptionStatus is on, in which case it
 * reports success without spending.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Zenject;

namespace Assets.Scripts.System.Tools.RoyalClub
{
    public class RoyalCrownsController : IRoyalCrownsController, global::System.IDisposable
    {
        [Inject] private readonly EventHolder m_eventHolder;

        private GlobalConst m_globalConst;
        private DataBaseHolder m_dataBaseHolder;

        private int m_crownsCount;
        private bool m_isSubscriptionActive;

        public int CrownsCount => m_crownsCount;
        
        /// <summary>
        /// The constructor is private, so only the container builds this class; the [Inject] event
        /// field is also assigned here.
        /// </summary>
        [Inject]
        private RoyalCrownsController([Inject] DataBaseHolder dataBaseHolder,
                                     [Inject] GlobalConst globalConst,
                                     [Inject] EventHolder eventHolder)
        {
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
            m_eventHolder = eventHolder;
        }
        
        public void Initialize()
        {
            LoadCrownsCount();
        }

        public void AddCrowns(int amount)
        {
            // There is no range check: the amount is added as given and saved immediately.
            m_crownsCount += amount;
            SaveCrownsCount();
        }

        public bool DebitCrown()
        {
            if (m_isSubscriptionActive)
            {
                return true;
            }

            // The count never goes below zero: with zero crowns nothing is saved and the method
            // returns false.
            if (HaveCrowns())
            {
                m_crownsCount -= 1;
                SaveCrownsCount();
                return true;
            }

            return false;
        }

        public bool HaveCrowns()
        {
            return m_crownsCount > 0;
        }

        public void UpdateSubscriptionStatus(bool isSubscribed)
        {
            m_isSubscriptionActive = isSubscribed;
        }

        private void LoadCrownsCount()
        {
            // Until this runs, the count starts at 0 whatever is stored.
            m_crownsCount = m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.ROYAL_CLUB_CROWNS_COUNT_KEY);
        }

        private void SaveCrownsCount()
        {
            m_dataBaseHolder.GameState.SetState(m_globalConst.ROYAL_CLUB_CROWNS_COUNT_KEY, m_crownsCount);
            m_eventHolder.SwitchRoyalClubButton();
        }

        public void Dispose()
        {
        }
    }
}
