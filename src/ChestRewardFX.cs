/*
 * Plays a reward animation. For each reward group present in the list (crystal, energy, booster),
 * it spawns a particle under the in-game panel root and flies it to the matching counter. It then
 * calls a finish callback once, after the wait in PlayAnimation or earlier when the application
 * regains focus. InitEvents attaches the focus path and UnInitEvents detaches it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Tools.CoroutineHandler;
using Assets.Scripts.System.Application;
using UI.Panel.InGamePanel.Models;
using UnityEngine;
using Assets.Scripts.UI.Tools;
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;

public class ChestRewardFX
{
    private readonly CoroutineRunner m_coroutineRunner;
    private readonly List<AchievementRewardModel> m_reward;
    private readonly CommonMenuViewModel m_commonViewModel;

    /// <summary>
    /// This is set only after the particles are spawned. Whichever path clears it first, the end of
    /// the wait or focus regained, invokes m_onFinish, so the other path does nothing.
    /// </summary>
    private bool m_isWaitingForAnimTriggered;
    /// <summary>
    /// The wait and both particle animations use this value, so the callback lines up with the
    /// particles reaching the counters.
    /// </summary>
    private readonly float m_animationDuration = 1f;
    private Action m_onFinish;

    public ChestRewardFX(CoroutineRunner coroutineRunner, List<AchievementRewardModel> reward, CommonMenuViewModel commonViewModel)
    {
        m_coroutineRunner = coroutineRunner;
        m_reward = reward;
        m_commonViewModel = commonViewModel;
    }

    public void InitEvents()
    {
        ApplicationContainer.Instance.EventHolder.OnApplicationFocusEvent += CheckWaitingTrigger;
    }

    public void UnInitEvents()
    {
        ApplicationContainer.Instance.EventHolder.OnApplicationFocusEvent -= CheckWaitingTrigger;
    }


    public IEnumerator PlayAnimation(Action onFinish)
    {
        m_onFinish = onFinish;

        if (HasCrystalGift())
        {
            SpawnAndMoveParticle(m_commonViewModel.AnimatedCrystalRewardPrefab, m_commonViewModel.CrystalCounterPosition);
        }
        if (HasEnergyGift())
        {
            SpawnAndMoveParticle(m_commonViewModel.AnimatedEnergyPrefab, m_commonViewModel.EnergyCounterPosition);
        }
        if (HasBoosterGift())
        {
            SpawnAndMoveParticle(m_commonViewModel.AnimatedBoosterPrefab, m_commonViewModel.BoosterPosition);
        }

        m_isWaitingForAnimTriggered = true;

        yield return new WaitForSeconds(m_animationDuration);

        if (m_isWaitingForAnimTriggered)
        {
            m_isWaitingForAnimTriggered = false;
            m_onFinish.Invoke();
        }
    }


    /// <summary>
    /// A focus loss is ignored. Regaining focus during the wait finishes early, while the particles
    /// are still moving.
    /// </summary>
    public void CheckWaitingTrigger(bool hasFocus)
    {
        if (hasFocus && m_isWaitingForAnimTriggered)
        {
            m_isWaitingForAnimTriggered = false;
            m_onFinish.Invoke();
        }
    }

    private bool HasCrystalGift()
    {
        return RewardHasType(new AchievementRewardType[] { AchievementRewardType.Crystal });
    }

    private bool HasEnergyGift()
    {
        return RewardHasType(new AchievementRewardType[] { AchievementRewardType.Energy12, AchievementRewardType.UnlimitedEnergy });
    }

    private bool HasBoosterGift()
    {
        return RewardHasType(new AchievementRewardType[] { AchievementRewardType.Hint, AchievementRewardType.DoubleScore,
            AchievementRewardType.FreezeTime, AchievementRewardType.AddTime, AchievementRewardType.TripleHint,
            AchievementRewardType.WildCard });
    }

    /// <summary>
    /// This returns true at the first reward whose type is in the set, and false for an empty
    /// reward list. For example, rewards [Hint, Crystal] make both HasCrystalGift and
    /// HasBoosterGift true, so two particles spawn.
    /// </summary>
    private bool RewardHasType(AchievementRewardType[] achievementTypes)
    {
        bool hasCrystalGift = false;
        foreach (AchievementRewardModel reward in m_reward)
        {
            if (achievementTypes.Contains(reward.AchievementRewardType))
            {
                hasCrystalGift = true;
                break;
            }
        }
        return hasCrystalGift;
    }

    /// <summary>
    /// The target position is captured now, so later counter movement is not followed. The particle
    /// starts at world origin and spins 720 degrees while it moves along a curve to the target.
    /// When the move ends, it stops, and its object is destroyed half a second later.
    /// </summary>
    private void SpawnAndMoveParticle(GameObject prefab, Transform endTransform)
    {
        Vector3 endPosition = endTransform.position;
        BaseTransformAnimation transformAnimation = ApplicationContainer.Instance.Utility.TransformAnimation;
        Transform rootTransform = m_commonViewModel.InGamePanelRootTransform.gameObject.transform;
        // The prefab must carry a ParticleSystem on its root. Otherwise particle is null and the
        // next lines throw.
        ParticleSystem particle = ApplicationContainer.Instance.EventHolder.OnCreateInGamePanelNewObject(prefab, Vector3.zero, Quaternion.identity, rootTransform).GetComponent<ParticleSystem>();
        Vector3 spawnPosition = Vector3.zero;
        particle.transform.position = spawnPosition;
        particle.Play();
        m_coroutineRunner.StartCoroutine(
            transformAnimation.Rotate(particle.transform, Vector3.forward, 720f, m_animationDuration));
        m_coroutineRunner.StartCoroutine(
            transformAnimation.SinusBezierMoveWorld(particle.transform, spawnPosition, Vector3.left, endPosition, m_animationDuration, () =>
            {
                particle.Stop();
                UnityEngine.Object.Destroy(particle.gameObject, 0.5f);
            }));
    }
}
