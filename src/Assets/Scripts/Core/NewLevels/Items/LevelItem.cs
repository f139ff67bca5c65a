/*
 * A hidden-object level item. It shows a sprite, owns a 2D collider, and passes clicks and drags
 * to the injected ClickItemService. ID, type, group, true and drag flags live in the injected
 * LevelItemDataModel, while positions, scale and collider extents are kept here. A press on a
 * draggable item starts a drag. On release, a move of more than 0.3 units from the start position
 * becomes the new rest position, and a shorter one counts as selecting the item. The start
 * position set by SetPosition is the reference for drag offsets, release distance, shaking and
 * InActiveItem.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.Items
{
    public class LevelItem : MonoBehaviour
    {
        public bool IsClickable { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        [SerializeField] protected SpriteRenderer m_spriteRender;
        /// <summary>
        /// Mirrors the ID written by SetID; the ID property itself reads from the data model.
        /// </summary>
        [SerializeField] private int m_id;
        [SerializeField] private bool m_isLeft;

        public bool IsStaying { get => m_isStaying; set => m_isStaying = value; }

        private Vector3 m_startPos = Vector3.zero;
        private Vector3 m_initialSpawnPos = Vector3.zero;

        /// <summary>
        /// Direction state for ShakeItem's up-and-down bob.
        /// </summary>
        private bool m_dirUp = true;
        private float m_dir = 1;

        protected Collider2D m_collider;
        /// <summary>
        /// Offset from the grab point to the start position, set on mouse down.
        /// </summary>
        private Vector3 m_offset = Vector3.zero;
        private bool m_lokByBot;

        protected LevelItemDataModel m_levelData;
        protected Assets.Scripts.Core.NewLevels.GameLogicTools.ClickItemService m_clickItemService;

        private TutorialLevelHandler m_tutorialLevelHandler;
        private Vector3 m_originalScale = Vector3.one;
        private bool m_isDrugedByTutor = false;
        private Vector2 m_shapeCentr = Vector2.zero;
        private bool m_isStaying = false;
        private bool m_isBW = false;
        /// <summary>
        /// Collider bounds extents cached by SetScale and SetSprite.
        /// </summary>
        private Vector3 m_extents = Vector3.zero;

        public int ID => m_levelData.IDItem;
        public bool IsMove { get; set; }
        public bool IsBW => m_isBW;
        public bool IsHalves { get; set; }
        public Vector3 Scale => m_originalScale;
        public Vector2 ShapeCentr => m_shapeCentr;
        public bool IsHide { get; set; } = false;
        public bool LockByHint { get; set; }
        public bool IsLeft { get => m_isLeft; set => m_isLeft = value; }
        public bool InPanel { get; set; } = false;
        public bool IsCarriage { get; set; }
        public Vector3 Offset => m_offset;

        /// <summary>
        /// Looks up an existing Collider2D when none is cached, but returns the extents last stored
        /// by SetScale or SetSprite.
        /// </summary>
        public Vector3 ColliderOffset
        {
            get
            {
                if (m_collider == null)
                {
                    m_collider = m_spriteRender.gameObject.GetComponent<Collider2D>();
                }
                return m_extents;
            }
        }

        public bool IsDrugeble { get => m_levelData.IsDrugeble; set => m_levelData.IsDrugeble = value; }
        public int Type => m_levelData.Type;
        public Vector3 StartPos => m_startPos;
        public Vector3 InitialSpawnPos => m_initialSpawnPos;
        public string NameTexture => m_spriteRender.sprite.name.Replace("(Clone)", "");
        public string LocalizedName { get; set; }
        public Sprite Sprite => m_spriteRender.sprite;
        public int SortingOrder => m_spriteRender.sortingOrder;
        public bool IsHintMoving { get; set; } = false;
        public int Group => m_levelData.Group;
        public bool IsTrue => m_levelData.IsTrue;

        [Inject]
        private void Construct(
            LevelItemDataModel levelItemDataModel,
            Assets.Scripts.Core.NewLevels.GameLogicTools.ClickItemService clickItemService,
            TutorialLevelHandler tutorialLevelHandler)
        {
            m_levelData = levelItemDataModel;
            m_clickItemService = clickItemService;
            m_tutorialLevelHandler = tutorialLevelHandler;
        }

        /// <summary>
        /// Writes the data model, which backs ID, and the serialized field.
        /// </summary>
        public void SetID(int Id)
        {
            m_levelData.IDItem = Id;
            m_id = Id;
        }
        public void SetCardID(int Id)
        {
            m_levelData.CardID = Id;
        }
        public void SetType(int type)
        {
            m_levelData.Type = type;
        }
        public void SetSortingOrder(int sortingOrder)
        {
            m_spriteRender.sortingOrder = sortingOrder;
        }
        /// <summary>
        /// Records the scale as the original scale and refreshes the cached extents when a collider
        /// exists.
        /// </summary>
        public void SetScale(Vector3 scale)
        {
            transform.localScale = scale;
            m_originalScale = scale;

            if (m_collider != null)
            {
                m_extents = m_collider.bounds.extents;
            }
        }
        /// <summary>
        /// Lets the displayed scale differ from the value Scale reports; cached extents are not
        /// refreshed.
        /// </summary>
        public void SetScale(Vector3 scale, Vector3 originalScale)
        {
            transform.localScale = scale;
            m_originalScale = originalScale;
        }
        /// <summary>
        /// Also sets the rest position used by dragging, shaking and InActiveItem.
        /// </summary>
        public void SetPosition(Vector3 pos)
        {
            transform.localPosition = pos;
            m_startPos = pos;
        }
        public void SetTutorialPosition(Vector2 tutorialPosition)
        {
            // Keeps the current z, so only x and y move.
            var tutorialPosition3D = new Vector3(tutorialPosition.x, tutorialPosition.y, transform.localPosition.z);
            transform.localPosition = tutorialPosition3D;
            m_startPos = tutorialPosition3D;
        }
        public void SetInitialSpawnPosition(Vector3 pos)
        {
            m_initialSpawnPos = pos;
        }
        public void SetRotate(Vector3 rotate)
        {
            transform.localRotation = Quaternion.Euler(rotate);
        }
        public void SetOrder(int order)
        {
            m_spriteRender.sortingOrder = order;
        }
        public void SetGroup(int Group)
        {
            m_levelData.Group = Group;
        }
        public void SetIsTrue(bool isTrue)
        {
            m_levelData.IsTrue = isTrue;
        }

        /// <summary>
        /// Presses are ignored when the item is not clickable or is locked by the bot. Leaf items
        /// skip the sounds by exact type check but still register drags.
        /// </summary>
        public virtual void OnItemMouseDown()
        {
            if (!IsClickable)
            {
                return;
            }

            if (m_lokByBot)
            {
                return;
            }

            if (GetType() != typeof(LevelItemLeaf))
            {
                // The integer Range picks 1, 2 or 3.
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/activate_" + UnityEngine.Random.Range(1, 4).ToString());
            }

            if (m_levelData.IsDrugeble)
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Measured from StartPos rather than the current position, so the drag keeps the
                // grab point relative to the rest position.
                m_offset = new Vector3(StartPos.x - mousePos.x, StartPos.y - mousePos.y, 0);
                m_clickItemService.AddInToDrugItem(this);

                if (GetType() != typeof(LevelItemLeaf))
                {
                    Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/heap_pick");
                }
            }
        }

        /// <summary>
        /// Ends any drag. Then, judged by x/y distance from the start position, the release is
        /// treated either as a drop or as a click that makes the item active.
        /// </summary>
        public virtual void OnItemMouseUp()
        {
            if (!IsClickable)
            {
                return;
            }

            if (m_lokByBot)
            {
                return;
            }

            m_clickItemService.RemoveDrugItems(this);

            // Vector2 conversion drops z, so only horizontal and vertical movement counts toward
            // the 0.3 threshold.
            if (Vector2.Distance(transform.localPosition, StartPos) > 0.3f)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, m_startPos.z);
                // The dropped spot becomes the new rest position, with the original z restored.
                m_startPos = new Vector3(transform.localPosition.x, transform.localPosition.y, m_startPos.z);

                if (GetType() != typeof(LevelItemLeaf))
                {
                    Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/heap_put");
                }
            }
            else
            {
                m_clickItemService.AddInToActiveItem(this);
            }

            if (m_tutorialLevelHandler.IsTutorActive)
            {
                m_tutorialLevelHandler.TutorialClickStep();
            }
        }

        /// <summary>
        /// Shifts the sprite child by the negative shape centre, with z -0.1. Each call shifts it
        /// again.
        /// </summary>
        public void AlignSpriteToCenter()
        {
            var newPos = new Vector3(
                m_spriteRender.transform.localPosition.x - m_shapeCentr.x,
                m_spriteRender.transform.localPosition.y - m_shapeCentr.y,
                -0.1f);
            m_spriteRender.transform.localPosition = newPos;
        }

        /// <summary>
        /// With usePolygonCollider a PolygonCollider2D is added; otherwise a BoxCollider2D is added
        /// only when no collider is cached. After that the extents and shape centre are recomputed
        /// for the new sprite.
        /// </summary>
        public void SetSprite(Sprite sprite, bool usePolygonCollider = true)
        {
            m_spriteRender.sprite = sprite;
            if (usePolygonCollider)
            {
                m_collider = m_spriteRender.gameObject.AddComponent<PolygonCollider2D>();
            }
            else
            {
                if (m_collider == null)
                    m_collider = m_spriteRender.gameObject.AddComponent<BoxCollider2D>();
            }
            m_extents = m_collider.bounds.extents;
            m_shapeCentr = Singleton<ApplicationContainer>.Instance.Utility.GeometricAnalysis.FindShapeCenter(m_spriteRender.sprite);
        }

        /// <summary>
        /// Also flags the item as black-and-white through IsBW.
        /// </summary>
        public void SetSprite(Sprite sprite, Material material, bool usePolygonCollider = true)
        {
            SetSprite(sprite, usePolygonCollider);
            m_spriteRender.material = material;
            m_isBW = true;
        }

        /// <summary>
        /// Meant to be called every frame. It moves y by deltaTime per call and reverses beyond
        /// ±0.15 of the start y. Inside the panel both range and speed are divided by three, so the
        /// range becomes ±0.05.
        /// </summary>
        public void ShakeItem()
        {
            float inc = 0.15f;
            float time = Time.deltaTime;

            if (this.InPanel)
            {
                inc /= 3;
                time /= 3;
            }

            if (transform.localPosition.y > m_startPos.y + inc && m_dirUp)
            {
                m_dir = -1;
                m_dirUp = false;
            }

            if (transform.localPosition.y < m_startPos.y - inc && m_dirUp == false)
            {
                m_dir = 1;
                m_dirUp = true;
            }
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + m_dir * time, transform.localPosition.z);
        }

        /// <summary>
        /// Snaps back to the rest position, ending any shake offset.
        /// </summary>
        public void InActiveItem()
        {
            transform.localPosition = m_startPos;
        }

        public void DisableCollider()
        {
            m_collider.enabled = false;
        }
        /// <summary>
        /// Fetches an existing collider from the sprite object if none is cached before toggling
        /// it.
        /// </summary>
        public virtual void ActiveColider(bool flag)
        {
            if (m_collider == null)
            {
                m_collider = m_spriteRender.GetComponent<Collider2D>();
            }
            m_collider.enabled = flag;
        }

        public void LockByBot(bool flag)
        {
            m_lokByBot = flag;
        }

        public void SetMaterial(Material material)
        {
            m_spriteRender.material = material;
        }

        public Material GetMaterial()
        {
            return m_spriteRender.sharedMaterial;
        }

        public void DestroyItem()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Casts to PolygonCollider2D, so the collider must be one. It returns the lowest local y
        /// among the points, or float.MaxValue when there are none.
        /// </summary>
        public float GetMinY()
        {
            var array = ((PolygonCollider2D)m_collider).points;
            var minimum = float.MaxValue;

            foreach (var element in array)
            {
                if (element.y < minimum)
                {
                    minimum = element.y;
                }
            }

            return minimum;
        }

        public void PivotoCentr()
        {
            // Sprite pivot and rect are in pixels; dividing by 100 converts them at 100 pixels per
            // unit.
            m_spriteRender.transform.localPosition = (Vector3)(m_spriteRender.sprite.pivot / 100 - m_spriteRender.sprite.rect.center / 100);
        }

        public class FactoryItem : PlaceholderFactory<LevelItem>
        {
        }
    }
}
