/*
 * Recharge contract: take the configuration at initialization, start recharging a given balloon
 * type, and report whether that type is still recharging. OnScheduleFinished is a parameterless
 * Action event.
 */
using System;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Abstraction
{
    public interface IMysteryBalloonRechargeController
    {
        event Action OnScheduleFinished;

        void Initialize(MysteryBalloonConfigurationData configuration);
        void StartRecharging(MysteryBalloonType balloonType);
        bool IsCurrentBalloonRecharging(MysteryBalloonType balloonType);
    }
}
