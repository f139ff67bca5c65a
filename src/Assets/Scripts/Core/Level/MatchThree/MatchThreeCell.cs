/*
 * Board cell component holding its MatchThreeCellModel, grid position and swap flag, plus
 * renderers for four quarters and four corners. Initialize fills those renderers from a sprite
 * list, or, for a generator cell, sets only the inherited SpriteRenderer. Non-generator cells then
 * listen for OnDestroyItemEvent, destroy their own GameObject when it fires, and unsubscribe again
 * in OnDestroy. Calc_Gener_Incr cycles the model's generator index through its pattern.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree
{
    public class MatchThreeCell : MatchThreeElement
    {
        #region PublicField

        /// <summary>
        /// Per-cell data the analyzer reads: cell type, item, tiles and portal, plus the factory
        /// link and generator state used here.
        /// </summary>
        [SerializeField] private MatchThreeCellModel m_cellModel = new MatchThreeCellModel();

        [SerializeField] private SpriteRenderer m_quarter1;

        [SerializeField] private SpriteRenderer m_quarter2;

        [SerializeField] private SpriteRenderer m_quarter3;

        [SerializeField] private SpriteRenderer m_quarter4;

        [SerializeField] private SpriteRenderer m_angle1;

        [SerializeField] private SpriteRenderer m_angle2;

        [SerializeField] private SpriteRenderer m_angle3;

        [SerializeField] private SpriteRenderer m_angle4;

        [SerializeField] private GameObject _generatorObject;

        [SerializeField] private SpriteRenderer _generatorTarget;

        public bool DestroyWithBomb;

        /// <summary>
        /// Grid indices; the analyzer indexes its array as [Row, Column].
        /// </summary>
        public int Row { get; set; }

        public int Column { get; set; }

        /// <summary>
        /// While set, the analyzer neither adds this cell's item to a run nor starts a fall from
        /// it.
        /// </summary>
        public bool IsSwap;

        public MatchThreeCellModel CellModel
        {
            get => m_cellModel;
            set => m_cellModel = value;
        }

        #endregion

        /// <summary>
        /// Must be set before Initialize, which branches on it.
        /// </summary>
        private bool _isGenereator;
        public bool IsGenereator { get => _isGenereator; set => _isGenereator = value; }

        public SpriteRenderer GeneratorTarget
        {
            get => _generatorTarget;
            set => _generatorTarget = value;
        }

        public GameObject GeneratorObject
        {
            get => _generatorObject;
            set => _generatorObject = value;
        }
        
        /// <summary>
        /// The input overrides are empty, so the cell does nothing on click or mouse press.
        /// </summary>
        public override void OnClick()
        {
            
        }

        public override void OnMouseDown()
        {
            
        }

        public override void OnMouseUp()
        {

          
        }
        
        /// <summary>
        /// Non-generator cells need at least eight sprites: even indices 0 to 6 go to the quarters
        /// and odd indices 1 to 7 to the corners. Generator cells use index 0 only and return
        /// before subscribing, so OnDestroyItemEvent never removes them.
        /// </summary>
        public void Initialize(List<Sprite> spriteList)
        {
            if (_isGenereator)
            {
                SpriteRenderer.sprite = spriteList[0];
                return;
            }

            m_quarter1.sprite = spriteList[0];
            m_quarter2.sprite = spriteList[2];
            m_quarter3.sprite = spriteList[4];
            m_quarter4.sprite = spriteList[6];

            m_angle1.sprite = spriteList[1];
            m_angle2.sprite = spriteList[3];
            m_angle3.sprite = spriteList[5];
            m_angle4.sprite = spriteList[7];

            InitEvent();
        }

        private void InitEvent()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItemEvent += Destroy;
        }
        
        private void UnInitEvent()
        {
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItemEvent -= Destroy;
        }
        
        /// <summary>
        /// Removing a handler that was never added, as for generator cells, has no effect.
        /// </summary>
        private void OnDestroy()
        {
            UnInitEvent();
        }
        

        /// <summary>
        /// Every subscribed cell runs this when OnDestroyItemEvent fires, so a single raise removes
        /// all of them.
        /// </summary>
        private void Destroy()
        {
           DestroyObject(gameObject); 
        }

        public bool IsFactoryConnect()
        {
            return m_cellModel.IsFactoryConnect;
        }

        public void SetFactoryConnect(bool isCourentConnect)
        {
            m_cellModel.IsFactoryConnect = isCourentConnect;
        }
        
     /// <summary>
     /// Advances GeneratorIncrement and wraps it to 0 after the last pattern index. Example: a
     /// three-entry pattern gives 0, 1, 2, 0.
     /// </summary>
     public void Calc_Gener_Incr ()
     {
         if (m_cellModel.GeneratorIncrement == m_cellModel.GeneratorPatern.Count - 1)
            {
                m_cellModel.GeneratorIncrement = 0;
            }
            else
            {
                m_cellModel.GeneratorIncrement += 1;
            } 
     }
    }
}
