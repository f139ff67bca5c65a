/*
 * A memory-game card that holds a LevelItem, a card ID, a layer ID and active and face-up flags. A
 * click reaches OnItemMouseUp, which checks the ClickCardService input gate, then whether the card
 * is fake or inactive. It then turns the card face up and hands it to the service when the turn
 * ends. Turn counts turns in ActiveCardDataModel and runs a two-half flip. FadeToColor and FadeOut
 * tween all sprite renderers of the card together. FadeOut blocks input until the card is hidden.
 */
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Assets.Scripts.Core.NewLevels.Models;
using DG.Tweening;
using System;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.Items
{
    public class MemoriesCard : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer m_Face;
        [SerializeField] private SpriteRenderer m_Backround;
        [SerializeField] private Transform m_rotatedParent;

        public LevelItem Item => m_item;
        public int CardID => m_ID;
        /// <summary>
        /// Returns -1 when no item is attached.
        /// </summary>
        public int ItemID => m_item == null ? -1 : m_item.ID;
        public int LayerID => m_layerID;
        public bool IsActive => m_isActive;
        /// <summary>
        /// A card stays fake until SetID gives it an ID other than -1. Fake cards ignore clicks.
        /// </summary>
        public bool IsFake => m_ID == -1;
        public bool IsFaceUp
        {
            get => m_isFaceUp;
            set => m_isFaceUp = value;
        }
        public bool IsMove { get; set; }
        public bool IsTurned { get; set; }
        public Transform RotatedParent => m_rotatedParent;

        private int m_ID = -1;
        private int m_layerID = -1;
        private LevelItem m_item;
        private bool m_isActive;
        private bool m_isFaceUp;
        private ClickCardService m_clickCardService;
        private ActiveCardDataModel m_activeCardDataModel;

        [Inject]
        private void Construct(
            ClickCardService clickCardService,
            ActiveCardDataModel activeCardDataModel)
        {
            m_clickCardService = clickCardService;
            m_activeCardDataModel = activeCardDataModel;
        }

        public void SetActive(bool value)
        {
            m_isActive = value;
        }

        /// <summary>
        /// Only clears the active flag, so OnItemMouseUp then ignores the card.
        /// </summary>
        public void SetFalseCart()
        {
            SetActive(false);
        }

        public void SetItem(LevelItem item)
        {
            m_item = item;
        }

        public void SetID(int id)
        {
            m_ID = id;
        }

        public void SetLayerID(int id)
        {
            m_layerID = id;
        }

        public void SetPosition(Vector3 pos)
        {
            transform.localPosition = new Vector3(pos.x, pos.y, pos.z);
        }

        public void SetRotation(Quaternion rot)
        {
            m_rotatedParent.localRotation = new Quaternion(rot.x, rot.y, rot.z, rot.w);
        }

        /// <summary>
        /// Uses this object's sprite renderers, or its children's renderers if it has none. Join
        /// runs all the colour tweens in parallel over 1 s, and the action runs after all of them.
        /// If no renderer exists, the method returns without calling the action.
        /// </summary>
        public void FadeToColor(Color color, Action action = null)
        {
            var spriteRenderers = GetComponents<SpriteRenderer>();
            if (spriteRenderers.Length == 0)
            {
                spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
                if (spriteRenderers.Length == 0) return;
            }

            var sequence = DOTween.Sequence();
            sequence.Append(spriteRenderers[0].DOColor(color, 1.0f));

            for (int i = 1; i < spriteRenderers.Length; i++)
            {
                SpriteRenderer renderer = spriteRenderers[i];
                sequence.Join(renderer.DOColor(color, 1.0f));
            }

            sequence.AppendCallback(() => action?.Invoke());
            sequence.Play();
        }

        public void FadeOut()
        {
            var spriteRenderers = GetComponents<SpriteRenderer>();
            if (spriteRenderers.Length == 0)
            {
                spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
                if (spriteRenderers.Length == 0) return;
            }

            var sequence = DOTween.Sequence();
            sequence.Append(spriteRenderers[0].DOFade(0.0f, 0.5f));

            for (int i = 1; i < spriteRenderers.Length; i++)
            {
                SpriteRenderer renderer = spriteRenderers[i];
                sequence.Join(renderer.DOFade(0.0f, 0.5f));
            }

            // Input stays off until every renderer has faded. The callback then turns input back
            // on and deactivates the card.
            m_clickCardService.IsInputEnabled = false;
            sequence.AppendCallback(() =>
            {
                m_clickCardService.IsInputEnabled = true;
                gameObject.SetActive(false);
            });
            sequence.Play();
        }

        /// <summary>
        /// The first half turns the card edge-on (90° on X). Sorting orders are swapped while the
        /// card is edge-on and cannot be seen. The second half finishes at 0° for the front or 180°
        /// for the back. With the default 0.5 s, each half takes 0.25 s. Only the first tween is
        /// returned, so use onFinish to learn when the whole turn ends.
        /// </summary>
        public Tween TurnTween(bool toFront = true, float tweenTime = 0.5f, Action onFinish = null)
        {
            Quaternion quaternion = Quaternion.Euler(90, 0, 0);
            Quaternion tatgetRotation = Quaternion.Euler(toFront ? 0 : 180, 0, 0);
            var tweenOne = m_rotatedParent.DOLocalRotateQuaternion(quaternion, tweenTime / 2);
            tweenOne.onComplete += () =>
            {
                if (toFront)
                {
                    // Face up: the face (4) is drawn over the background (3), and the item (5) is
                    // drawn over both. Face down: the background (2) covers the face (1) and the
                    // item (0).
                    m_Backround.sortingOrder = 3;
                    m_Face.sortingOrder = 4;
                    if (m_item != null) m_item.SetSortingOrder(5);
                }
                else
                {
                    m_Backround.sortingOrder = 2;
                    m_Face.sortingOrder = 1;
                    if (m_item != null) m_item.SetSortingOrder(0);
                }

                m_rotatedParent.DOLocalRotateQuaternion(tatgetRotation, tweenTime / 2).onComplete += () =>
                {
                    // IsTurned stays true from Turn until the second half completes.
                    IsTurned = false;
                    onFinish?.Invoke();
                };
            };

            return tweenOne;
        }

        public void Turn(bool toFront = true, Action onFinish = null)
        {
            // Does nothing until Construct has injected the services.
            if (m_clickCardService == null) return;
            // Counts every turn as it starts, whether the card turns to the front or to the back.
            m_activeCardDataModel.TurnedCards++;
            IsTurned = true;
            m_isFaceUp = toFront;
            TurnTween(toFront, 0.5f, onFinish);
        }

        public void OnItemMouseUp()
        {
            if (m_clickCardService.IsInputEnabled == false) return;

            if (IsFake) return;

            if (!IsActive) return;

            // Only a face-down card can be turned by a click, and only when the service accepts it
            // into the active set.
            if (m_isFaceUp == false && m_clickCardService.CanAddToActive(this))
            {
                Turn(true, () => m_clickCardService.AddCardToActive(this));
            }
        }

        public class FactoryItemMemoriesCard : PlaceholderFactory<MemoriesCard>
        {
        }
    }
}
