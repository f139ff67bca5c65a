/*
 * A serializable holder for one ticket's Inspector-assigned references: a background image, a
 * reward image and a tick object, all exposed read-only so other code cannot reassign them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LoseLevelAdPlacement.Model
{
    [Serializable]
    public class LoseLevelAdPlacementTicketModel
    {
        [SerializeField] private Image m_ticketBackgroundImage;
        [SerializeField] private Image m_ticketRewardImage;
        [SerializeField] private GameObject m_ticketTickObject;
        
        public Image TicketBackgroundImage => m_ticketBackgroundImage;
        public Image TicketRewardImage => m_ticketRewardImage;
        public GameObject TicketTickObject => m_ticketTickObject;
    }
}
