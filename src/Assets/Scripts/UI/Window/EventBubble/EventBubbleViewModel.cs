/*
 * A serializable set of Inspector references that the event bubble controller reads: the bubble
 * rect and content root, the single holder and two double holders, the plus image and the label.
 * It also holds one prefab per event kind that has a bubble element, and two marker rects that
 * give the one-shot and regular bubble positions.
 */
using System;
using Assets.Scripts.Core.NewLevels.Models;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.EventBubble
{
    [Serializable]
    public class EventBubbleViewModel
    {
        [Header("Content")]
        [SerializeField] private RectTransform m_eventBubbleRect;
        [SerializeField] private GameObject m_eventBubbleContent;
        [SerializeField] private GameObject m_singleElementHolder;
        [SerializeField] private GameObject m_doubleElementHolderFirst;
        [SerializeField] private GameObject m_doubleElementHolderSecond;
        [SerializeField] private GameObject m_plusImageObject;
        [SerializeField] private TextMeshProUGUI m_loseText;

        [Header("Elements Prefab")]
        [SerializeField] private GameObject m_flowersElementPrefab;
        [SerializeField] private GameObject m_bagsElementPrefab;
        [SerializeField] private GameObject m_battlePassElementPrefab;
        [SerializeField] private GameObject m_treasurePathElementPrefab;
        [SerializeField] private GameObject m_cupsEventElementPrefab;

        [Header("Event Bubble Positions")]
        [SerializeField] private RectTransform m_regularEventBubblePosition;
        [SerializeField] private RectTransform m_oneShotEventBubblePosition;
        
        public RectTransform EventBubbleRect => m_eventBubbleRect;
        public GameObject EventBubbleContent => m_eventBubbleContent;
        public GameObject SingleElementHolder => m_singleElementHolder;
        public GameObject DoubleElementHolderFirst => m_doubleElementHolderFirst;
        public GameObject DoubleElementHolderSecond => m_doubleElementHolderSecond;
        public GameObject PlusImageObject => m_plusImageObject;
        public TextMeshProUGUI LoseText => m_loseText;
        public GameObject FlowersElementPrefab => m_flowersElementPrefab;
        public GameObject BagsElementPrefab => m_bagsElementPrefab;
        public GameObject BattlePassElementPrefab => m_battlePassElementPrefab;
        public GameObject TreasurePathElementPrefab => m_treasurePathElementPrefab;
        public GameObject CupsEventElementPrefab => m_cupsEventElementPrefab;
        public RectTransform RegularEventBubblePosition => m_regularEventBubblePosition;
        public RectTransform OneShotEventBubblePosition => m_oneShotEventBubblePosition;
        
        /// <summary>
        /// Unity does not serialize readonly fields, so these sizes can only change in code: 82 by
        /// 82 for a lone element and 68 by 68 for each of two.
        /// </summary>
        public readonly Vector2 DOUBLE_ELEMENT_SIZE = new Vector2(68, 68);
        public readonly Vector2 SINGLE_ELEMENT_SIZE = new Vector2(82, 82);
    }
}
