/*
 * Holds the build info record and the close callback that the mediator reads; both are plain
 * settable values with no checks, so either may be null until assigned.
 */
namespace Assets.Scripts.UI.Window.BuildInfoWindow.Models
{
    using Assets.Scripts.System.DataBase.Model.BuildInfo;
    using global::System;

    public class BuildInfoWindowDataModel : IBuildInfoWindowDataModel, IDataModel
    {
        // Fields
        private BuildInfoModel m_buildInfo;
        private Action m_onWindowClosed;

        // Properties
        public BuildInfoModel BuildInfo
        {
            get => 
                this.m_buildInfo;
            set => 
                this.m_buildInfo = value;
        }

        public Action OnWindowClosed
        {
            get => 
                this.m_onWindowClosed;
            set => 
                this.m_onWindowClosed = value;
        }
    }
}
