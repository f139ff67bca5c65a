/*
 * Runs the odd-one-out panel of the associative series level. Initialize subscribes to EventHolder
 * events, places and scales the panel for iPad or other screens, and moves disabled level items
 * into the holder slots, highest ID first. Later events drive everything else. Position queries
 * read the slot positions. A wrong answer flips one plate twice with DOScaleY. A correct answer
 * flips every plate, refills the slots while the plates are collapsed and resets the data model
 * state to NOP. When the associative series tutorial is running, it also fires the next tutorial
 * step. Dispose removes the same handlers.
 */
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    public class AssociativeSeriesService : MonoBehaviour, IInitializable, IDisposable
    {
        [SerializeField] private GameObject m_panel;
        [SerializeField] private List<GameObject> m_plateObjects;
        [SerializeField] private List<GameObject> m_levelItemsHolder;

        [Header("Tutorial Elements")]
        [SerializeField] private List<SpriteRenderer> m_backgroundTutorialElements;
        [SerializeField] private List<SpriteRenderer> m_foregroundTutorialElements;

        /// <summary>
        /// Panel y position in world space, chosen in SetUpPanelSize by whether the device is an
        /// iPad.
        /// </summary>
        private readonly float IPAD_HEIGHT_VALUE = -5.33f;
        private readonly float REGULAR_HEIGHT_VALUE = -5.27f;

        private readonly Vector3 IPAD_SIZE_VALUE = new Vector3(0.75f, 0.75f, 0.75f);
        private readonly Vector3 REGULAR_SIZE_VALUE = new Vector3(1.2173913f, 1.2173913f, 1.2173913f);

        /// <summary>
        /// During the tutorial each group is raised one sorting order above its regular value:
        /// background goes from 0 to 1 and foreground from 1 to 2.
        /// </summary>
        private readonly int BACKGROUND_TUTORIAL_SORT_ORDER = 1;
        private readonly int FOREGROUND_TUTORIAL_SORT_ORDER = 2;
        private readonly int BACKGROUND_REGULAR_SORT_ORDER = 0;
        private readonly int FOREGROUND_REGULAR_SORT_ORDER = 1;

        private Vector3 m_tempScale;
        /// <summary>
        /// Replaced by (0.2, 0.2, 1) in Initialize before any item is placed, so the slots never
        /// use the default of one.
        /// </summary>
        private Vector3 m_scale = Vector3.one;
        /// <summary>
        /// Only y is used. It holds a plate's y scale, read before the plate collapses to 0, so the
        /// plate can grow back to its own height.
        /// </summary>
        private Vector3 m_lastPlateSize = Vector3.one;
        /// <summary>
        /// Items now shown in the panel, in slot order. Index i pairs with m_levelItemsHolder[i],
        /// and SetToolImageActivity relies on that pairing.
        /// </summary>
        private List<LevelItem> m_enableItems = new List<LevelItem>();
        private LevelDataModel m_levelDataModel;
        private AssociativSeriesDataModel m_associativSeriesDataModel;
        private EventHolder m_eventHolder;
        private GlobalConst m_globalConstants;

        [Inject]
        public void Construct(EventHolder eventHolder, LevelDataModel levelDataModel,
            AssociativSeriesDataModel associativSeriesDataModel, GlobalConst globalConst)
        {
            m_eventHolder = eventHolder;
            m_globalConstants = globalConst;
            m_levelDataModel = levelDataModel;
            m_associativSeriesDataModel = associativSeriesDataModel;
        }

        public void Initialize()
        {
            InitializeEvents();
            // Must be set before FillOneOddPanelImages, because SetLevelItemToPanel scales every
            // placed item by m_scale.
            m_scale = new Vector3(0.2f, 0.2f, 1);
            SetUpPanelSize();
            FillOneOddPanelImages();
        }

        public void Dispose()
        {
            DisposeEvents();
        }

        private void SetUpPanelSize()
        {
            Vector3 pos = m_panel.transform.position;
            Vector3 newPos;
            if (ApplicationContainer.Instance.IsIpad)
            {
                newPos = new Vector3(pos.x, IPAD_HEIGHT_VALUE, pos.z);
                m_tempScale = IPAD_SIZE_VALUE;
            }
            else
            {
                newPos = new Vector3(pos.x, REGULAR_HEIGHT_VALUE, pos.z);
                m_tempScale = REGULAR_SIZE_VALUE;
            }

            m_panel.transform.position = newPos;
            // Scale follows the aspect ratio divided by 1.254902. At that exact ratio the scale is
            // 1. A 1920x1080 screen gives 1.778 / 1.255 ≈ 1.42, and 1080x1920 gives ≈ 0.45.
            m_panel.transform.localScale = Vector3.one * ((float)Screen.width / (float)Screen.height / 1.254902f);
        }

        private void InitializeEvents()
        {
            m_eventHolder.OnGetOneOddItemPositionsEvent += GetOneOddItemPositionByIndex;
            m_eventHolder.OnPlayIncorrectOneOddPlateAnimationEvent += PlayIncorrectOneOddPlateAnimation;
            m_eventHolder.OnPlayCorrectOneOddPlateAnimationEvent += PlayCorrectOneOddPlatesAnimation;
            m_eventHolder.OnDisdoseAssociativeSerieEvent += DisposeItems;
            m_eventHolder.OnActivateAssociativeSeriesTutorialViewEvent += ActivateElementsForTutorial;
        }

        /// <summary>
        /// Only items with IsTrue leave the panel. They lose InPanel and move under this service's
        /// parent. Other items stay under their holder slots.
        /// </summary>
        private void DisposeItems()
        {
            foreach (var item in m_enableItems)
            {
                if (item.IsTrue)
                {
                    item.InPanel = false;
                    item.transform.parent = transform.parent;
                }
            }
        }

        private void DisposeEvents()
        {
            // Guards a Dispose that runs before Construct has injected the event holder.
            if (m_eventHolder == null) return;

            m_eventHolder.OnGetOneOddItemPositionsEvent -= GetOneOddItemPositionByIndex;
            m_eventHolder.OnPlayIncorrectOneOddPlateAnimationEvent -= PlayIncorrectOneOddPlateAnimation;
            m_eventHolder.OnPlayCorrectOneOddPlateAnimationEvent -= PlayCorrectOneOddPlatesAnimation;
            m_eventHolder.OnActivateAssociativeSeriesTutorialViewEvent -= ActivateElementsForTutorial;
            m_eventHolder.OnDisdoseAssociativeSerieEvent -= DisposeItems;
        }

        /// <summary>
        /// Takes inactive level items in descending ID order, one per holder slot. For example,
        /// disabled IDs 3, 7 and 5 with two slots fill them with 7, then 5. There must be at least
        /// as many disabled items as slots, or the indexer throws.
        /// </summary>
        private void FillOneOddPanelImages()
        {
            // Cleared so that the rebuilt list starts again at slot 0.
            m_enableItems.Clear();
            var disabledItems = m_levelDataModel.LevelItems.FindAll(it => it.isActiveAndEnabled == false);
            disabledItems = disabledItems.OrderBy(it => it.ID).ToList();
            disabledItems.Reverse();

            for (int i = 0; i < m_levelItemsHolder.Count; i++)
            {
                SetLevelItemToPanel(m_levelItemsHolder[i].transform, disabledItems[i]);
            }
        }

        private void SetLevelItemToPanel(Transform parent, LevelItem item)
        {
            item.transform.parent = parent;

            // Every item sits at the same spot relative to its slot, pulled slightly toward the
            // camera on z. SetToolImageActivity restores this same position.
            var pos = new Vector3(0, 0, -0.5f);
            item.SetRotate(Vector3.zero);
            item.SetPosition(pos);
            item.SetSortingOrder(2);
            item.InPanel = true;

            item.SetScale(m_scale, item.Scale);
            item.gameObject.SetActive(true);
            m_enableItems.Add(item);
        }

        /// <summary>
        /// Hides the items shown now, refills the slots and then returns the series state to NOP.
        /// </summary>
        private void SetNewOneOddSprites()
        {
            foreach (var item in m_enableItems)
            {
                item.gameObject.SetActive(false);
            }

            FillOneOddPanelImages();
            m_associativSeriesDataModel.CurrentState = AssociativSeriesDataModel.State.NOP;
        }

        private void PlayIncorrectOneOddPlateAnimation(int plateIndex)
        {
            // Four steps of a quarter each, so the whole wrong-answer animation lasts
            // ONE_ODD_PLATE_ANIM_TIME. The plate collapses, its slot hides, it reopens, collapses
            // again, the slot shows, and it reopens.
            var time = ApplicationContainer.Instance.GlobalConst.ONE_ODD_PLATE_ANIM_TIME / 4;
            m_lastPlateSize.y = m_plateObjects[plateIndex].transform.localScale.y;
            var sequence = DOTween.Sequence();

            sequence.Append(m_plateObjects[plateIndex].transform.DOScaleY(0, time));
            sequence.AppendCallback(() => SetToolImageActivity(plateIndex, false));
            sequence.Append(m_plateObjects[plateIndex].transform.DOScaleY(m_lastPlateSize.y, time));
            sequence.Append(m_plateObjects[plateIndex].transform.DOScaleY(0, time));
            sequence.AppendCallback(() => SetToolImageActivity(plateIndex, true));
            sequence.Append(m_plateObjects[plateIndex].transform.DOScaleY(m_lastPlateSize.y, time));
        }

        /// <summary>
        /// Each plate's sequence takes two quarters and all of them start together. The outer
        /// sequence waits one quarter, which is the moment every plate reaches scale 0, and only
        /// then swaps in new items. The new images therefore appear while the plates reopen.
        /// </summary>
        private void PlayCorrectOneOddPlatesAnimation()
        {
            var time = ApplicationContainer.Instance.GlobalConst.ONE_ODD_PLATE_ANIM_TIME / 4;
            var wholeSeq = DOTween.Sequence();
            wholeSeq.AppendInterval(time);
            wholeSeq.AppendCallback(SetNewOneOddSprites);

            for (int i = 0; i < m_plateObjects.Count; i++)
            {
                var currentItemIndex = i;
                // The shared field is overwritten on each loop pass. DOScaleY reads the value when
                // the tween is appended, so each plate still returns to its own height.
                m_lastPlateSize.y = m_plateObjects[currentItemIndex].transform.localScale.y;
                var sequence = DOTween.Sequence();
                // Both callbacks pass true, so the slots stay visible for the whole flip.
                sequence.AppendCallback(() => SetToolImageActivity(currentItemIndex, true));
                sequence.Append(m_plateObjects[i].transform.DOScaleY(0, time));
                sequence.AppendCallback(() => SetToolImageActivity(currentItemIndex, true));
                sequence.Append(m_plateObjects[i].transform.DOScaleY(m_lastPlateSize.y, time));
            }

            // Any tutorial callback is appended after SetNewOneOddSprites, so it runs after the
            // refill.
            TriggerTutorialStepAfterAnimationIfNeeded(wholeSeq);
        }

        private Vector3 GetOneOddItemPositionByIndex(int index)
        {
            return m_levelItemsHolder[index].transform.position;
        }

        /// <summary>
        /// Puts the slot's item back at its resting local position and shows or hides the slot. The
        /// index must be valid for both lists.
        /// </summary>
        private void SetToolImageActivity(int index, bool value)
        {
            m_enableItems[index].transform.localPosition = new Vector3(0, 0, -0.5f);
            m_levelItemsHolder[index].gameObject.SetActive(value);
        }

        private void ActivateElementsForTutorial()
        {
            foreach (var element in m_backgroundTutorialElements)
            {
                element.sortingOrder = BACKGROUND_TUTORIAL_SORT_ORDER;
            }

            foreach (var element in m_foregroundTutorialElements)
            {
                element.sortingOrder = FOREGROUND_TUTORIAL_SORT_ORDER;
            }
        }

        private void DeactivateElementsAfterTutorial()
        {
            foreach (var element in m_backgroundTutorialElements)
            {
                element.sortingOrder = BACKGROUND_REGULAR_SORT_ORDER;
            }

            foreach (var element in m_foregroundTutorialElements)
            {
                element.sortingOrder = FOREGROUND_REGULAR_SORT_ORDER;
            }
        }

        private void TriggerTutorialStepAfterAnimationIfNeeded(Sequence animationSequence)
        {
            TutorialController tutorialController = ApplicationContainer.Instance.TutorialController;
            // Returns early unless the running tutorial is the associative series one.
            if (!tutorialController.IsActive) return;
            if (tutorialController.CurrentTutorialName != m_globalConstants.TUTORIAL_KEY_ASSOCIATIVE_SERIAS) return;

            // Appended to the sequence, so the next-step trigger fires only once the refill
            // callback has run.
            animationSequence.AppendCallback(() => m_eventHolder.TutorialTriggered(
                TutorialTriggerType.NextStep,
                m_globalConstants.TUTORIAL_KEY_ASSOCIATIVE_SERIAS));

            // Runs at once, not at the end of the sequence, so the regular sorting orders return
            // before the animation finishes.
            DeactivateElementsAfterTutorial();
        }

        public class FactoryAssociativeSeriesService : PlaceholderFactory<AssociativeSeriesService>
        {
        }
    }
}
