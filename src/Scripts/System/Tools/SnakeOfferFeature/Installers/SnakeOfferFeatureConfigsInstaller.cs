/*
 * Zenject installer kept as a ScriptableObject asset, made from the Installers menu, that puts the
 * popup prefabs config set in the Inspector into the container.
 */
using Scripts.System.Tools.SnakeOfferFeature.Internal.Configuration;
using UnityEngine;
using Zenject;

namespace Scripts.System.Tools.SnakeOfferFeature.Installers
{
    [CreateAssetMenu(fileName = nameof(SnakeOfferFeatureConfigsInstaller),
        menuName = "Installers/" + nameof(SnakeOfferFeatureConfigsInstaller))]
    public sealed class SnakeOfferFeatureConfigsInstaller : ScriptableObjectInstaller<SnakeOfferFeatureConfigsInstaller>
    {
        [SerializeField] private SnakeOfferPopupPrefabsConfig m_configuration;

        public override void InstallBindings()
        {
            // BindInstance registers the assigned asset itself, so every consumer receives that
            // same config object.
            Container.BindInstance(m_configuration).AsSingle();
        }
    }
}
