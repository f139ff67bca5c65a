/*
 * Runs the silhouette panel, whose slots show a level's objectives as tinted sprites with an
 * overlay image that can be partly filled. Initialize and Dispose hook and unhook seven
 * event-holder events, and Enter stores the level model, resizes and straightens every slot and
 * clears its sprites. Event handlers then fill slots at once, swap them with a coroutine flip
 * about the X axis, close them by shrinking their width, or scale them through DOTween sequences
 * kept one per slot in m_animSiluets. The level type string decides whether slot images are tinted
 * white or black, and OnConstraintClose is raised once every slot has closed.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Tools.CoroutineHandler;
using UI.Panel.InGamePanel.Models.LevelModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Panel.InGamePanel.Controllers.CommonPanels.LevelPanels
{
    public class SiluetsLevelPanelController : InGamePanelState
    {
        /// <summary>
        /// Durations in seconds. A swap flip runs CARD_ROTATE_DURATION twice, to edge-on and back,
        /// for 0.2 s in all. A highlight pulse cycle takes two SILUET_HIGHLIGHT_DURATION legs, 0.26
        /// s.
        /// </summary>
        private const float SILUET_HIGHLIGHT_DURATION = .13f;
        private const float CARD_ROTATE_DURATION = .1f;
        private const float IMAGE_PANEL_DISABLE_DURATION = .1f;
        private const float IMAGE_PANEL_OPEN_DURATION = .13f;
        private const float IMAGE_PANEL_CLOSE_DURATION = .26f;

        private SiluetsModeViewModel m_siluetViewModel;
        private float m_rectWidth;
        private float m_rectHeight;
        /// <summary>
        /// Sprite list from the latest swap, read by OnChangeSiluetComplete when a flip reaches
        /// edge-on. A newer swap call replaces it before older callbacks run, so those callbacks
        /// read the newer list.
        /// </summary>
        private List<Sprite> m_siluetSprites;
        /// <summary>
        /// Running scale sequence per slot index, so a new open or close on a slot kills the
        /// previous one instead of competing with it.
        /// </summary>
        private Dictionary<int, Sequence> m_animSiluets;

        /// <summary>
        /// Loop flag for SiluetHighliteRoutine. Clearing it ends the pulse loop after its current
        /// cycle.
        /// </summary>
        private bool m_siluetHighliteRoutineActive;
        private Coroutine m_siluetHighliteRoutine;
        /// <summary>
        /// Number of slots in play. It is set from the sprite count on the first-time call of
        /// OnChangeSiluetItems and used as the loop bound on every later call.
        /// </summary>
        private int m_contrainsTotal;
        private LevelModel m_currentLevelModel;
        private CoroutineRunner m_coroutineRunner;

        public SiluetsLevelPanelController(SiluetsModeViewModel viewModel)
        {
            m_siluetViewModel = viewModel;
            m_coroutineRunner = Singleton<ApplicationContainer>.Instance.CoroutineRunner;
            m_animSiluets = new Dictionary<int, Sequence>();
        }

        public override void Initialize()
        {
            InitializeEvents();
        }

        public override void Enter(LevelModel levelModel)
        {
            m_currentLevelModel = levelModel;

            // Resizes before clearing sprites, so slots that an earlier flip or close left rotated
            // or narrowed start square and upright.
            InitializeRects();

            foreach (Image item in m_siluetViewModel.SiluetImages)
            {
                item.sprite = null;
            }

            // Overlay images start hidden. SetSiluetSubimage or a big-small match in
            // OnChangeSiluetItems shows them again.
            foreach (Image item in m_siluetViewModel.SiluetImagesBigSmall)
            {
                item.gameObject.SetActive(false);
                item.sprite = null;
            }

            m_siluetViewModel.SiluetPanel.SetActive(true);
        }

        public override void Exit()
        {
            m_siluetViewModel.SiluetPanel.SetActive(false);
        }

        public override void Dispose()
        {
            DisposeEvents();
        }

        private void InitializeEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeSiluetItemsEvent += OnChangeSiluetItems;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnFillSiluetPanelsEvent += SiluetFillPanels;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeSiluetPanelEvent += SiluetChangePanel;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetSiluetPanelSubimageEvent += SetSiluetSubimage;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnGetSiluetItemPositionsEvent += GetSiluetItemPositions;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnHighliteSiluelByHintEvent += HighliteSiluelByHint;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnGetFirstAssociationObjectiveEvent += GetFirstAssociationObjective;
        }

        private void DisposeEvents()
        {
            // Returns early when the container instance is null, so Dispose can run after the
            // container is gone.
            if (Singleton<ApplicationContainer>.Instance == null) return;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeSiluetItemsEvent -= OnChangeSiluetItems;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnFillSiluetPanelsEvent -= SiluetFillPanels;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeSiluetPanelEvent -= SiluetChangePanel;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetSiluetPanelSubimageEvent -= SetSiluetSubimage;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnGetSiluetItemPositionsEvent -= GetSiluetItemPositions;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnHighliteSiluelByHintEvent -= HighliteSiluelByHint;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnGetFirstAssociationObjectiveEvent -= GetFirstAssociationObjective;
        }

        private void InitializeRects()
        {
            // Side length scales with screen height from 100 units at a 1080-pixel reference. A
            // 720-pixel screen gives 720 * 100 / 1080 = 66.67, and both sides use the same value,
            // so slots stay square.
            m_rectWidth = (Screen.height * 100 / 1080.0f);
            m_rectHeight = (Screen.height * 100 / 1080.0f);

            foreach (RectTransform item in m_siluetViewModel.SiluetRects)
            {
                item.sizeDelta = new Vector2(m_rectWidth, m_rectHeight);
                item.transform.eulerAngles = Vector3.zero;
            }
        }

        /// <summary>
        /// Compares the new sprite list with what each slot shows and picks one action per slot:
        /// show the big-small overlay on a match, flip-swap a changed sprite, flip-close a slot
        /// whose sprite left a shorter list, or assign directly. The first-time call must come
        /// first, since it fixes m_contrainsTotal and which rects are active. After that, a
        /// full-length list must hold at least that many sprites for the swap and direct branches
        /// to index safely.
        /// </summary>
        private void OnChangeSiluetItems(List<Sprite> sprites, bool isFirstTime, int firstBigSmallPair)
        {
            if (isFirstTime)
            {
                m_contrainsTotal = sprites.Count;
                for (int i = 0; i < m_siluetViewModel.SiluetRects.Count; i++)
                {
                    m_siluetViewModel.SiluetRects[i].gameObject.SetActive(i < m_contrainsTotal);

                    // Association level types keep images white, showing the sprite's own colours.
                    // Other types tint black, which turns each sprite into a solid dark
                    // silhouette.
                    if (m_currentLevelModel.Type == "associations" || m_currentLevelModel.Type == "associativeSeries")
                    {
                        m_siluetViewModel.SiluetImages[i].color = Color.white;
                    }
                    else
                    {
                        m_siluetViewModel.SiluetImages[i].color = Color.black;
                    }
                }
            }

            for (int i = 0; i < m_contrainsTotal; i++)
            {
                // A firstBigSmallPair below 0 disables this match. On the first call after Enter
                // the slot sprites are null, so the match fails and the slot falls through to
                // direct assignment.
                if (firstBigSmallPair >= 0 &&
                    m_siluetViewModel.SiluetImages[i].sprite != null &&
                    m_siluetViewModel.SiluetImages[i].sprite.name == sprites[firstBigSmallPair].name)
                {
                    m_siluetViewModel.SiluetImagesBigSmall[i].gameObject.SetActive(true);
                    m_siluetViewModel.SiluetImagesBigSmall[i].sprite = sprites[firstBigSmallPair];
                    m_siluetViewModel.SiluetImagesBigSmall[i].preserveAspect = true;
                }
                else if (!isFirstTime &&
                        sprites.Count >= m_contrainsTotal &&
                        m_siluetViewModel.SiluetImages[i].sprite.name != sprites[i].name)
                {
                    // Index copied for the callbacks, so each flip keeps its own slot.
                    int changeSiluetIndex = i;
                    m_siluetSprites = sprites;

                    m_siluetViewModel.SiluetImages[i].color = Color.white;
                    m_siluetViewModel.SiluetImagesBigSmall[i].gameObject.SetActive(false);
                    m_siluetViewModel.SiluetImagesBigSmall[i].sprite = null;
                    // Rotates the card to 90 degrees on X, where it is edge-on, swaps the sprite
                    // there and rotates back, so the change happens out of sight. Total time is 2
                    // * 0.1 s.
                    StartRotateCardRoutine(
                        changeSiluetIndex,
                        Vector3.zero,
                        new Vector3(90, 0, 0),
                        CARD_ROTATE_DURATION,
                        () =>
                        {
                            OnChangeSiluetComplete(changeSiluetIndex);
                            StartRotateCardRoutine(
                                changeSiluetIndex,
                                new Vector3(90, 0, 0),
                                Vector3.zero,
                                CARD_ROTATE_DURATION);
                        });
                    Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/Silhouette Swap");
                }
                else if (!isFirstTime &&
                        sprites.Count < m_contrainsTotal &&
                        m_siluetViewModel.SiluetRects[i].gameObject.activeSelf &&
                        !sprites.Contains(m_siluetViewModel.SiluetImages[i].sprite))
                {
                    int closeSiluetIndex = i;

                    m_siluetViewModel.SiluetImages[i].color = Color.white;
                    m_siluetViewModel.SiluetImagesBigSmall[i].gameObject.SetActive(false);
                    m_siluetViewModel.SiluetImagesBigSmall[i].sprite = null;
                    StartRotateCardRoutine(
                        closeSiluetIndex,
                        Vector3.zero,
                        new Vector3(90, 0, 0),
                        CARD_ROTATE_DURATION,
                        () =>
                        {
                            OnCloseSiluetComplete(closeSiluetIndex);
                        });
                    Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/Silhouette Swap");
                }
                else if (sprites.Count >= m_contrainsTotal)
                {
                    m_siluetViewModel.SiluetRects[i].gameObject.SetActive(true);
                    m_siluetViewModel.SiluetImages[i].sprite = sprites[i];
                    m_siluetViewModel.SiluetImages[i].preserveAspect = true;
                }
            }
        }

        /// <summary>
        /// Runs at the edge-on point of a swap flip. It reactivates the image's parent and, if the
        /// stored list still reaches this index, applies the type tint and the new sprite.
        /// </summary>
        private void OnChangeSiluetComplete(int index)
        {
            m_siluetViewModel.SiluetImages[index].transform.parent.gameObject.SetActive(true);

            if (index < m_siluetSprites.Count)
            {
                if (m_currentLevelModel.Type == "associations" || m_currentLevelModel.Type == "associativeSeries")
                {
                    m_siluetViewModel.SiluetImages[index].color = Color.white;
                }
                else
                {
                    m_siluetViewModel.SiluetImages[index].color = Color.black;
                }
                m_siluetViewModel.SiluetImages[index].sprite = m_siluetSprites[index];
                m_siluetViewModel.SiluetImages[index].preserveAspect = true;
            }
        }

        /// <summary>
        /// Second stage of a close. Once the card is edge-on its sprite is cleared, then its width
        /// shrinks to zero over CARD_ROTATE_DURATION and OnCloseCard hides it.
        /// </summary>
        private void OnCloseSiluetComplete(int index)
        {
            if (m_currentLevelModel.Type == "associations" || m_currentLevelModel.Type == "associativeSeries")
            {
                m_siluetViewModel.SiluetImages[index].color = Color.white;
            }
            else
            {
                m_siluetViewModel.SiluetImages[index].color = Color.black;
            }

            m_siluetViewModel.SiluetImages[index].sprite = null;
            StartCloseCardRoutine(
                    m_siluetViewModel.SiluetRects[index],
                    CARD_ROTATE_DURATION,
                    () => { OnCloseCard(index); });
        }

        private void OnCloseCard(int index)
        {
            m_siluetViewModel.SiluetRects[index].gameObject.SetActive(false);
            // Raises OnConstraintClose only when this was the last active slot. The check runs
            // across all rects, not just the first m_contrainsTotal.
            bool check = true;

            for (int i = 0; i < m_siluetViewModel.SiluetRects.Count; i++)
            {
                if (m_siluetViewModel.SiluetRects[i].gameObject.activeSelf)
                {
                    check = false;
                    break;
                }
            }

            if (check)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintClose();
            }
        }

        /// <summary>
        /// Shrinks the rect's width to zero, hides it, then restores the saved size, so a later
        /// SetActive(true) shows it at full width. CloseCard starts from the standard slot width,
        /// not from the saved size.
        /// </summary>
        private void ImagePanelDisable(RectTransform transform, float duration)
        {
            Vector2 delta = transform.sizeDelta;

            StartCloseCardRoutine(
                    transform,
                    duration,
                    () =>
                    {
                        transform.gameObject.SetActive(false);
                        transform.sizeDelta = delta;
                    });
        }

        /// <summary>
        /// Shows one slot per objective at full scale, with its sprite set instantly and the
        /// overlay at fill 0, and hides every remaining slot. objectives must not outnumber
        /// SiluetRects.
        /// </summary>
        private void SiluetFillPanels(List<Sprite> objectives)
        {
            int index = 0;
            for (; index < objectives.Count; index++)
            {
                m_siluetViewModel.SiluetRects[index].gameObject.SetActive(true);
                m_siluetViewModel.SiluetRects[index].localScale = Vector3.one;
                SiluetChangePanelInstantly(objectives[index], index, 0);
            }

            for (; index < m_siluetViewModel.SiluetRects.Count; index++)
            {
                m_siluetViewModel.SiluetRects[index].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Updates one slot, animated only when fill is exactly 1. A visible slot scales to 0,
        /// takes the new sprite and scales back to 1, a hidden slot is activated, filled and scaled
        /// up, and a null objective scales the slot down and disables it. For other fill values, a
        /// visible slot changes at once and a hidden one is activated and scaled up. A null
        /// objective with a fill other than 1 changes only the tint and never calls onFinish.
        /// </summary>
        private void SiluetChangePanel(Sprite objective, int index, Action onFinish, float fill = 1)
        {
            m_siluetViewModel.SiluetImages[index].color = Color.white;

            if (fill == 1)
            {
                if (objective != null)
                {
                    if (m_siluetViewModel.SiluetRects[index].gameObject.activeSelf)
                    {
                        ImagePanelOpenClose(
                            index,
                            0,
                            IMAGE_PANEL_OPEN_DURATION,
                            () =>
                            {
                                SiluetChangePanelInstantly(objective, index, fill);
                                ImagePanelOpenClose(
                                    index,
                                    1,
                                    IMAGE_PANEL_CLOSE_DURATION,
                                    onFinish);
                            });
                    }
                    else
                    {
                        m_siluetViewModel.SiluetRects[index].gameObject.SetActive(true);
                        SiluetChangePanelInstantly(objective, index, fill);
                        ImagePanelOpenClose(
                            index,
                            1,
                            IMAGE_PANEL_CLOSE_DURATION,
                            onFinish);
                    }
                }
                else
                {
                    ImagePanelOpenClose(
                        index,
                        0,
                        IMAGE_PANEL_OPEN_DURATION,
                        () =>
                        {
                            ImagePanelDisable(m_siluetViewModel.SiluetRects[index], IMAGE_PANEL_DISABLE_DURATION);
                            // Called right after the disable starts, not when its shrink ends.
                            onFinish?.Invoke();
                        });
                }
            }
            else
            {
                if (objective != null)
                {
                    if (m_siluetViewModel.SiluetRects[index].gameObject.activeSelf)
                    {
                        SiluetChangePanelInstantly(objective, index, fill);
                        onFinish?.Invoke();
                    }
                    else
                    {
                        m_siluetViewModel.SiluetRects[index].gameObject.SetActive(true);
                        SiluetChangePanelInstantly(objective, index, fill);

                        ImagePanelOpenClose(
                            index,
                            1,
                            IMAGE_PANEL_CLOSE_DURATION,
                            onFinish);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the overlay to the given fill first. At fill 0 or 1 the main image takes the sprite
        /// and the overlay is reset to fill 0, while a partial fill such as 0.5 leaves the overlay
        /// half revealed over the main image. A null objective hides the overlay and, at 0 or 1,
        /// also clears the main sprite.
        /// </summary>
        private void SiluetChangePanelInstantly(Sprite objective, int index, float fill)
        {
            SetSiluetSubimage(objective, index, fill);

            if (fill == 1 || fill == 0)
            {
                m_siluetViewModel.SiluetImages[index].sprite = objective;
                SetSiluetSubimage(objective, index, 0);
            }
            else
            {
                SetSiluetSubimage(objective, index, fill);
            }

            // Tossing types join the association types in the white tint here, unlike the tint
            // rules in OnChangeSiluetItems and the flip callbacks.
            if (m_currentLevelModel.Type == "associations" ||
                m_currentLevelModel.Type == "associativeSeries" ||
                m_currentLevelModel.Type == "tossing" ||
                m_currentLevelModel.Type == "tossingHalves")
            {
                m_siluetViewModel.SiluetImages[index].color = Color.white;
            }
            else
            {
                m_siluetViewModel.SiluetImages[index].color = Color.black;
            }

            m_siluetViewModel.SiluetImages[index].preserveAspect = true;
        }

        /// <summary>
        /// A non-null image goes on both the overlay and the main image, with the overlay's
        /// fillAmount set to fill. A null image only hides the overlay and leaves the main sprite
        /// alone.
        /// </summary>
        private void SetSiluetSubimage(Sprite image, int index, float fill)
        {
            if (image != null)
            {
                m_siluetViewModel.SiluetImagesBigSmall[index].gameObject.SetActive(true);
                m_siluetViewModel.SiluetImagesBigSmall[index].color = Color.white;
                m_siluetViewModel.SiluetImagesBigSmall[index].fillAmount = fill;
                m_siluetViewModel.SiluetImagesBigSmall[index].sprite = image;
                m_siluetViewModel.SiluetImages[index].sprite = image;
                m_siluetViewModel.SiluetImagesBigSmall[index].preserveAspect = true;
            }
            else
            {
                m_siluetViewModel.SiluetImagesBigSmall[index].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the transform itself rather than a position, so callers see later moves and
        /// scaling of the slot image.
        /// </summary>
        private Transform GetSiluetItemPositions(int index)
        {
            return m_siluetViewModel.SiluetImages[index].transform;
        }

        /// <summary>
        /// Only the handle of the latest pulse routine is kept. Stopping also clears the loop flag,
        /// so any earlier routine still running ends after its current cycle.
        /// </summary>
        private void HighliteSiluelByHint(bool isActive, int index)
        {
            if (isActive)
            {
                m_siluetHighliteRoutineActive = true;
                m_siluetHighliteRoutine = OnStartSiluetHihliteRoutine(index);
            }
            else
            {
                m_siluetHighliteRoutineActive = false;
                if (m_siluetHighliteRoutine != null)
                {
                    m_coroutineRunner.StopCoroutine(m_siluetHighliteRoutine);
                }
            }
        }

        /// <summary>
        /// Slot 0's current sprite, or null if that slot is empty.
        /// </summary>
        private Sprite GetFirstAssociationObjective()
        {
            return m_siluetViewModel.SiluetImages[0].sprite;
        }

        private void StartRotateCardRoutine(
                    int index,
                    Vector3 startRotation,
                    Vector3 endRotation,
                    float rotateTime,
                    Action onRotateCard = null)
        {
            m_coroutineRunner.StartCoroutine(RotateCard(index, startRotation, endRotation, rotateTime, onRotateCard));
        }

        /// <summary>
        /// Interpolates Euler angles by the elapsed fraction of rotateTime on scaled Time.time.
        /// Halfway through 0.1 s toward (90,0,0) gives (45,0,0). It then snaps to the end angle
        /// before the callback, so a frame gap cannot leave the card short.
        /// </summary>
        private IEnumerator RotateCard(
                    int index,
                    Vector3 startRotation,
                    Vector3 endRotation,
                    float rotateTime,
                    Action onRotateCard)
        {
            float startTime = Time.time;

            while (Time.time < startTime + rotateTime)
            {
                m_siluetViewModel.SiluetRects[index].transform.eulerAngles = Vector3.Lerp(startRotation, endRotation, (Time.time - startTime) / rotateTime);
                yield return null;
            }

            m_siluetViewModel.SiluetRects[index].transform.eulerAngles = endRotation;
            onRotateCard?.Invoke();
        }

        private void StartCloseCardRoutine(RectTransform rect, float closeTime, Action onCloseCard = null)
        {
            m_coroutineRunner.StartCoroutine(CloseCard(rect, closeTime, onCloseCard));
        }

        /// <summary>
        /// Narrows the width from the standard slot width to zero with the height fixed, snapping
        /// to zero before the callback. Both values come from InitializeRects, so Enter must have
        /// run first.
        /// </summary>
        private IEnumerator CloseCard(RectTransform rect, float closeTime, Action onCloseCard)
        {
            float startTime = Time.time;
            Vector2 startSize = new Vector2(m_rectWidth, m_rectHeight);
            Vector2 endSize = new Vector2(0, m_rectHeight);

            while (Time.time < startTime + closeTime)
            {
                rect.sizeDelta = Vector2.Lerp(startSize, endSize, (Time.time - startTime) / closeTime);
                yield return null;
            }

            rect.sizeDelta = endSize;
            onCloseCard?.Invoke();
        }

        /// <summary>
        /// Keeps at most one scale sequence per slot by killing an existing one before storing its
        /// replacement. A killed sequence does not run its callback, so that sequence's onFinish is
        /// dropped.
        /// </summary>
        private void ImagePanelOpenClose(int index, int directon, float duration, Action onFinish = null)
        {
            if (m_animSiluets.ContainsKey(index))
            {
                m_animSiluets[index].Kill();
                Sequence seq = CreateSequence(index, directon, duration, onFinish);
                m_animSiluets[index] = seq;
                return;
            }

            Sequence sequence = CreateSequence(index, directon, duration, onFinish);
            m_animSiluets.Add(index, sequence);
        }

        private Sequence CreateSequence(int index, int directon, float duration, Action onFinish)
        {
            // directon is 0 to collapse or 1 to restore. The Vector3 has z 0, so the z scale also
            // tweens to 0.
            Vector3 targetScale = new Vector3(directon, directon);
            Sequence temp = DOTween.Sequence();
            temp.Append(m_siluetViewModel.SiluetRects[index].DOScale(targetScale, duration)).AppendCallback(() =>
            {
                // Removing the entry on completion lets the next call on this slot take the Add
                // path.
                m_animSiluets.Remove(index);
                onFinish?.Invoke();
                temp.Kill();
            });

            return temp;
        }

        private Coroutine OnStartSiluetHihliteRoutine(int index)
        {
            return m_coroutineRunner.StartCoroutine(SiluetHighliteRoutine(index));
        }

        /// <summary>
        /// Pulses the slot image up to 1.1 times its size and back for as long as the flag stays
        /// set, waiting on each SinusScale leg before starting the next.
        /// </summary>
        private IEnumerator SiluetHighliteRoutine(int index)
        {
            while (m_siluetHighliteRoutineActive)
            {
                yield return Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusScale(
                    m_siluetViewModel.SiluetImages[index].transform,
                    Vector3.one,
                    Vector3.one * 1.1f,
                    SILUET_HIGHLIGHT_DURATION);
                yield return Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusScale(
                    m_siluetViewModel.SiluetImages[index].transform,
                    Vector3.one * 1.1f,
                    Vector3.one,
                    SILUET_HIGHLIGHT_DURATION);
            }
        }
    }
}
