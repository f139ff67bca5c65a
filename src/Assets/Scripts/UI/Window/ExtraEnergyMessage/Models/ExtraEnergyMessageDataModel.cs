/*
 * Holds the callback the extra-energy mediator invokes when the window closes.
 */
using System;

namespace Assets.Scripts.UI.Window.ExtraEnergyMessage.Models
{
    public class ExtraEnergyMessageDataModel : IExtraEnergyMessageDataModel
    {
        public Action OnClose { get; set; }
    }
}
