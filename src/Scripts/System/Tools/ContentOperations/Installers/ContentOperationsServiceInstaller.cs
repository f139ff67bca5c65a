/*
 * Registers the content-operation pieces with the Zenject container. The two providers are bound
 * as single concrete instances and the service under its interfaces, so every injection site
 * shares one instance of each.
 */
using Scripts.System.Tools.ContentOperations.Implementations;
using Scripts.System.Tools.ContentOperations.Internal.Providers.Implementations;
using Zenject;

namespace Scripts.System.Tools.ContentOperations.Installers
{
    public sealed class ContentOperationsServiceInstaller : Installer<ContentOperationsServiceInstaller>
    {
        #region Public methods

        public override void InstallBindings()
        {
            Container.Bind<SBContentOperationsProvider>().AsSingle();
            Container.Bind<PuzzleContentOperationsProvider>().AsSingle();

            Container.BindInterfacesTo<ContentOperationsService>().AsSingle();
        }

        #endregion
    }
}
