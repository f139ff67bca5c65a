/*
 * Chain link that allows the energy popup only for users whom the purchase controller does not
 * mark as paying. Any other request throws ArgumentException.
 */
using System;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools.ConditionHandler
{
    public class PayingUserConditionHandler : ConditionRequestHandler
    {
        public override bool Handle(ConditionRequest request)
        {
            var valid = false;
            // The paying flag is read before the switch, so it is read even for requests that then
            // throw.
            var isPayingUser = Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUser;
            switch (request)
            {
                case ConditionRequest.IsEnergyPopupAvailable:
                    valid = !isPayingUser;
                    break;
                default:
                    throw new ArgumentException($"[{GetType()}] Unsupported condition for this handler: {request}");
            }
            
            return !valid ? false : base.Handle(request);
        }
    }
}
