/*
 * Keeps texture-name lists and level data models in a ScriptableObject asset that is edited in the
 * Unity inspector. It registers each group with Zenject as one shared instance. Each group is its
 * own nested serializable class, so the container tells groups apart by type even when two have
 * the same shape. Consumers get these objects by injection and read their lists.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Models;
using UnityEngine;
using Zenject;

/// <summary>
/// CreateAssetMenu lets this asset be created from the editor's Create menu under the given menu
/// path.
/// </summary>
[CreateAssetMenu(fileName = "DataModelsCoreGameInstaller", menuName = "Installers/DataModelsCoreGameInstaller")]
public class DataModelsCoreGameInstaller : ScriptableObjectInstaller<DataModelsCoreGameInstaller>
{
    [Serializable]
    public class NameTexturesModel
    {
        public List<string> NameTextures => m_nameTexture;

        /// <summary>
        /// Unity serializes the private list. The property above returns that same list, so changes
        /// made through it change this object's data.
        /// </summary>
        [SerializeField]
        private List<string> m_nameTexture = new List<string>();
    }

    [Serializable]
    public class NameTexturesSiluetModel
    {
        public List<string> NameTextures => m_nameTexture;

        [SerializeField]
        private List<string> m_nameTexture = new List<string>();
    }

    [Serializable]
    public class AssociationDataModel
    {
        public List<AssociationItemDataModel> AssociationItemDataModels => m_associationDataModel;
        
        [SerializeField]
        private List<AssociationItemDataModel> m_associationDataModel = new List<AssociationItemDataModel>();
    }

    [Serializable]
    public class TransformationTexturesModel
    {
        /// <summary>
        /// Three name lists are grouped by shape. The next two classes repeat this layout, but as
        /// distinct types their bindings stay separate.
        /// </summary>
        public List<string> LongTextures;
        public List<string> QudreTextures;
        public List<string> CircleTextures;
    }
    
    [Serializable]
    public class TransformationColorTexturesModel
    {
        public List<string> LongTextures;
        public List<string> QudreTextures;
        public List<string> CircleTextures;
    }
    
    [Serializable]
    public class TransformationHalvesTexturesModel
    {
        public List<string> LongTextures;
        public List<string> QudreTextures;
        public List<string> CircleTextures;
    }

    [Serializable]
    public class AssociativeSeriesDataModel
    {
        public List<AssociativeSeriesItemDataModel> AssociativeSeriesItemDataModels => m_associativeSeriesItemDataModel;
        
        [SerializeField]
        private List<AssociativeSeriesItemDataModel> m_associativeSeriesItemDataModel = new List<AssociativeSeriesItemDataModel>();
    }
    
    public NameTexturesModel DataWords;
    public NameTexturesSiluetModel DataSiluets;
    public TransformationTexturesModel DtatTransform;
    public TransformationColorTexturesModel DtatTransformColored;
    public TransformationHalvesTexturesModel DtatTransformHalves;
    public AssociationDataModel AssociationNameTextures;
    public AssociativeSeriesDataModel AssociativeSeriesData;

    /// <summary>
    /// Each inspector-set object is bound under its own type. BindInstance hands out this exact
    /// object, so every consumer of a type shares it.
    /// </summary>
    public override void InstallBindings()
    {
        Container.BindInstance(DataWords).AsSingle();
        Container.BindInstance(DataSiluets).AsSingle();
        Container.BindInstance(DtatTransform).AsSingle();
        Container.BindInstance(AssociationNameTextures).AsSingle();
        Container.BindInstance(AssociativeSeriesData).AsSingle();
        Container.BindInstance(DtatTransformColored).AsSingle();
        Container.BindInstance(DtatTransformHalves).AsSingle();
    }
}
