/*
 * Carries a BuildInfoModel and a settable no-argument callback for the window that receives it.
 */
namespace Assets.Scripts.UI.Window.BuildInfoWindow.Models
{
    using Assets.Scripts.System.DataBase.Model.BuildInfo;
    using global::System;

    public interface IBuildInfoWindowDataModel : IDataModel
    {
        BuildInfoModel BuildInfo { get; set; }

        Action OnWindowClosed { get; set; }
    }
}
