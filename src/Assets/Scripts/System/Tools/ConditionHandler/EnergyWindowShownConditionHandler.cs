/*
 * Chain link that allows the energy popup only while the game state lacks the
 * ENERGY_POPUP_TRIGGERED key. Once that key is stored, this check fails for good. Any other
 * request throws ArgumentException.
 */
using System;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools.ConditionHandler
{
    public class EnergyWindowShownConditionHandler : ConditionRequestHandler
    {
        public override bool Handle(ConditionRequest request)
        {
            var valid = false;
            switch (request)
            {
                case ConditionRequest.IsEnergyPopupAvailable:
                    valid = !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                        Singleton<ApplicationContainer>.Instance.GlobalConst.ENERGY_POPUP_TRIGGERED);
                    break;
                default:
                    throw new ArgumentException($"[{GetType()}] Unsupported condition for this handler: {request}");
            }
            
            // On success the next handler decides; at the end of the chain the base returns true.
            return !valid ? false : base.Handle(request);
        }
    }
}
