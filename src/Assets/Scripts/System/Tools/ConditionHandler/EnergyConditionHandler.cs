/*
 * Energy link of the condition chain. For IsEnergyPopupAvailable it passes only when energy is not
 * unlimited and the count is below five times the level price. It then lets the next handler
 * decide.
 */
using System;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools.ConditionHandler
{
    public class EnergyConditionHandler : ConditionRequestHandler
    {
        public override bool Handle(ConditionRequest request)
        {
            var valid = false;
            switch (request)
            {
                case ConditionRequest.IsEnergyPopupAvailable:
                    var energyController = Singleton<ApplicationContainer>.Instance.EnergyController;
                    // Example: with LevelPrice 10, the popup is allowed at 49 energy but not at
                    // 50.
                    valid = !energyController.IsEnergyUnlimit() &&
                            energyController.EnergyCount < energyController.LevelPrice * 5f;
                    break;
                default:
                    // Any request other than IsEnergyPopupAvailable throws instead of passing through the chain.
                    throw new ArgumentException($"[{GetType()}] Unsupported condition for this handler: {request}");
            }
            
            // A failed check returns false at once, so later handlers in the chain are never
            // asked.
            return !valid ? false : base.Handle(request);
        }
    }
}
