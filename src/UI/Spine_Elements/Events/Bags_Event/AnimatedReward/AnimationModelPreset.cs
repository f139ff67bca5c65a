/*
 * Serializable settings block, edited in the Unity inspector, that AnimatedBagReward reads through
 * getters to drive its reward flights. It holds the spawn, preview and end transforms, per-phase
 * easings, a list of Bezier path shapes, and delays and durations in seconds.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Tools.DoTweenHelper.Models;
using DG.Tweening;
using UnityEngine;

namespace UI.Spine_Elements.Events.Bags_Event.AnimatedReward
{
    [Serializable]
    public class AnimationModelPreset
    {
        [HideInInspector]
        [SerializeField] private string m_presetName;
        
        [Header("TransformSettings")]
        [SerializeField] private Transform m_spawnPositionPos;
        [SerializeField] private Transform m_previewPosition;
        [SerializeField] private Transform m_endPositionPos;

        [Header("Easing Settings")]
        [SerializeField] protected Ease m_previewMoveEasing;
        [SerializeField] protected Ease m_previewScaleEasing;
        [SerializeField] protected Ease m_endMoveEasing;
        [SerializeField] protected Ease m_endScaleEasing;
        [SerializeField] protected Ease m_collectEasing;

        [Header("Fly Bezier Settings")] 
        [SerializeField] private List<TweenBezierModel> m_tweenBezierModels;

        [Header("Time Settings")]
        [SerializeField] protected float m_startDelay;
        [SerializeField] protected float m_previewDelay;
        [SerializeField] protected float m_collectDelay;
        /// <summary>
        /// Seconds into the wild card collect flight at which the completion callback fires; the
        /// reward is destroyed once CollectSpeed has elapsed.
        /// </summary>
        [SerializeField] protected float m_actionTriggerDelay;

        [Header("Speed Settings")]
        [SerializeField] protected float m_previewStartSpeed;
        [SerializeField] protected float m_previewEndSpeed;
        [SerializeField] protected float m_collectSpeed;

        public Transform SpawnPositionPos => m_spawnPositionPos;
        public Transform PreviewPosition => m_previewPosition;
        public Transform EndPositionPos => m_endPositionPos;

        public Ease PreviewMoveEasing => m_previewMoveEasing;
        public Ease PreviewScaleEasing => m_previewScaleEasing;
        public Ease EndMoveEasing => m_endMoveEasing;
        public Ease EndScaleEasing => m_endScaleEasing;
        public Ease CollectEasing => m_collectEasing;

        public float StartDelay => m_startDelay;
        public float PreviewDelay => m_previewDelay;
        public float CollectDelay => m_collectDelay;
        public float PreviewStartSpeed => m_previewStartSpeed;
        public float PreviewEndSpeed => m_previewEndSpeed;
        public float CollectSpeed => m_collectSpeed;
        public float ActionTriggerDelay => m_actionTriggerDelay;

        public List<TweenBezierModel> TweenBezierModels => m_tweenBezierModels;
    }
}
