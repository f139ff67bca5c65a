/*
 * A train carriage that holds one LevelItem. SetLevelItem parents the item to the carriage, places
 * it slightly in front on z, scales it uniformly in x and y, marks it IsCarriage and activates it.
 * DisposeItem hands the item to another parent, clears IsLeft and IsVisible and drops the
 * reference. CarriageLength is serialized with a default of 2.4 and can be changed at runtime.
 */
using Assets.Scripts.Core.NewLevels.Items;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.Items
{
    internal class TrainCarriage : MonoBehaviour
    {

        [SerializeField] private float m_carriageLength = 2.4f;
        
        public float CarriageLength { get => m_carriageLength; set => m_carriageLength = value; }
        public LevelItem LevelItem => m_levelItem;

        private LevelItem m_levelItem;

        public void SetPosition(Vector3 pos)
        {
            transform.localPosition = pos;
        }

        public void SetLevelItem(LevelItem levelItem , float scale)
        {
            m_levelItem = levelItem;
            levelItem.transform.parent = transform;
            
            var pos = new Vector3(0, 0 , -0.5f);
            levelItem.SetPosition(pos);
            // The scale is applied to x and y only, and z stays 1.
            levelItem.SetScale(new Vector3(scale, scale , 1), levelItem.Scale);

            m_levelItem.IsCarriage = true;
            levelItem.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Valid only after SetLevelItem. Once this runs, m_levelItem is null until a new item is
        /// set.
        /// </summary>
        public void DisposeItem(Transform parent)
        {
            m_levelItem.transform.parent = parent;
            m_levelItem.IsLeft = false;
            m_levelItem.IsVisible = false;
            m_levelItem = null;
        }

        public class FactoryTrainCarriage : PlaceholderFactory<TrainCarriage>
        {
        }
    }
}
