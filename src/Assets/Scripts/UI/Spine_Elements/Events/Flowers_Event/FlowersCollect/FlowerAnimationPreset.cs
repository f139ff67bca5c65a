/*
 * Serializable inspector settings for one reward flight, read by AnimatedFlowerReward. The spawn
 * transform supplies the starting local position, scale and, for WildCard rewards, rotation. The
 * end transform supplies the flight target and final rotation. CollectSpeed is used as a duration
 * in seconds, and CollectDelay precedes the flight. ActionTriggerDelay, counted from the flight's
 * start, is when the WildCard completion callback fires.
 */
using System;
using Assets.Scripts.System.Tools.DoTweenHelper.Models;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersCollect
{
    [Serializable]
    public class FlowerAnimationPreset
    {
        [HideInInspector]
        [SerializeField]
        private string m_presetName;
        
        [Header("TransformSettings")]
        [SerializeField]
        private Transform m_spawnPositionPos;
        [SerializeField]
        private Transform m_endPositionPos;
        [SerializeField]
        protected Ease m_collectEasing;

        [Header("Fly Bezier Settings")]
        [SerializeField]
        private TweenBezierModel m_tweenBezierModel;

        [Header("Time Settings")] 
        [SerializeField] 
        protected float m_collectDelay;
        [SerializeField]
        protected float m_actionTriggerDelay;
        
        [Header("Speed Settings")]
        [SerializeField]
        protected float m_collectSpeed;

        public Transform SpawnPositionPos => m_spawnPositionPos;
        public Transform EndPositionPos => m_endPositionPos;
        public Ease CollectEasing => m_collectEasing;
        public TweenBezierModel TweenBezierModel => m_tweenBezierModel;
        public float CollectDelay => m_collectDelay;
        public float ActionTriggerDelay => m_actionTriggerDelay;
        public float CollectSpeed => m_collectSpeed;
    }
}
