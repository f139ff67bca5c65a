/*
 * Mediator contract for wild card animations. It covers controller reset, position setup, and
 * animator initialization. It plays the add, creation, match and default animations, some taking
 * an Action callback, toggles the shaking routine, and handles creation end and clicks.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.UIAnimations.WildCardAnimation
{
    public interface IWildCardAnimationMediator
    {
        void ResetWildCardController();
        void InitWildCardPositionsForAnim();
        void InitializeWildCardAnimator();
        void PlayWildCardAddAnimation(int arg1, bool arg2);
        void PlayWildCardEventCreationAnimation();
        void SetShakingRoutineActivity(bool obj);
        void PlayWildcardMatchAnimation(Vector3 arg1, Action arg2);
        void TriggerWildCardDefaultAnimation(Action obj);
        void OnCreationAnimationEnd();
        void OnWildcardClick();
    }
}
