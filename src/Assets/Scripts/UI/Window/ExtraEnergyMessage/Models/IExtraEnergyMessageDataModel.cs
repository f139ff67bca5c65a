/*
 * Holds only one settable no-argument callback as a window's IDataModel.
 */
using System;

namespace Assets.Scripts.UI.Window.ExtraEnergyMessage.Models
{
    public interface IExtraEnergyMessageDataModel : IDataModel
    {
        Action OnClose { get; set; }
    }
}
