/*
 * Shows a paged story screen of background sprites and localized text for one chapter, as either
 * its beginning or its ending. Show picks the chapter and records in GameState that its story was
 * seen. It then loads the sprites asynchronously and displays the first page. OnArrowClick moves
 * between pages, and stepping past the last page behaves like the OK button. OnOkButtonClick
 * chooses the follow-up navigation from the first-enter flag, begin/end mode and chapter. It then
 * stops the pointer tweens, closes the panel and invokes the completion callback passed to Show.
 */
using Assets.Scripts.System.Application;
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Zenject;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.UI.Panel.ScreenHistory
{
    public class ScreenHistory : ObjectPanel
    {
        /// <summary>
        /// Indices into GlobalConst.LAST_CHAPTER that OnOkButtonClick compares against the current
        /// chapter.
        /// </summary>
        private const int FIRST_SEASON_INDEX = 1;
        private const int SECOND_SEASON_INDEX = 2;
        private const int THIRD_SEASON_INDEX = 3;

        [SerializeField]
        private Image m_beckImage;
        [SerializeField]
        private TMPro.TextMeshProUGUI m_textHistory;
        [SerializeField]
        private Image m_avatar;
        [SerializeField]
        private Button m_left;
        [SerializeField]
        private Button m_right;
        [SerializeField]
        private Button m_buttonOk;
        [SerializeField]
        private Image m_pointer;
        [SerializeField]
        private Image m_leftArrowFrame;
        [SerializeField]
        private Image m_rightArrowFrame;
        [SerializeField]
        private CanvasGroup m_screenCanvasGroup;

        /// <summary>
        /// Each tween's OnComplete starts the opposite move, so the pointer keeps bobbing until
        /// DisposeTween kills them.
        /// </summary>
        private Tween m_shakePointerUpTween;
        private Tween m_shakePointerDownTween;
        /// <summary>
        /// Null until the first awaited GetCurrentSprites call in Show completes.
        /// </summary>
        private List<Sprite> m_currentImages;
        private bool m_isStart = true;
        private bool m_isSkip = true;
        private int m_currentIndex;
        private int m_currentChapter;
        /// <summary>
        /// Invoked at the very end of OnOkButtonClick, after the panel has been closed.
        /// </summary>
        private Action m_onComplete;

        private EventHolder m_eventHolder;
        private UIController m_uiController;

        private StoryBackgroundHolder m_storyBackgroundHolder;

        [Inject]
        public void Construct(EventHolder eventHolder, UIController uiController, StoryBackgroundHolder storyBackgroundHolder)
        {
            m_eventHolder = eventHolder;
            m_uiController = uiController;
            m_storyBackgroundHolder = storyBackgroundHolder;
        }

        public void OnOkButtonClick()
        {
            // When the FIRST_ENTER key is absent, the first-play path runs instead of the
            // begin/end handling, and the key is set so this path runs once.
            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_ENTER))
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_ENTER, 1);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnFirstPlay();
                Singleton<ApplicationContainer>.Instance.EventHolder.OnExitToMap(false, -1, true);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadMap(m_currentChapter);
            }
            else
            {
                if (m_isStart)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnExitToMap(false, -1, true);
                }
                else
                {
                    // Ending path: clears the CHAPTER_END flag for this chapter and stores the
                    // chapter as its CURRENT_LEVEL_COMPLETE_CHAPTER value.
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.CHAPTER_END + m_currentChapter.ToString(), 0);
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.CURRENT_LEVEL_COMPLETE_CHAPTER + m_currentChapter.ToString(), m_currentChapter);
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentMapChapter = Mathf.Min(Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex(), Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex());
                    // The chapter counts as a season finale if it matches LAST_CHAPTER at index 1,
                    // 2 or 3; index 0 is not checked.
                    if (m_currentChapter == Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_CHAPTER[FIRST_SEASON_INDEX] || m_currentChapter == Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_CHAPTER[SECOND_SEASON_INDEX] || m_currentChapter == Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_CHAPTER[THIRD_SEASON_INDEX])
                    {
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.IsShowWindow = true;
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnStoryEnd();
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnExitToMap(false, -1, true);
                    }
                    else if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() > 0 &&
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex()
                        > Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex())
                    {
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnPuzzleButtonClick(0);
                    }
                    else
                    {
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnExitToMap(false, -1, true);
                        Singleton<ApplicationContainer>.Instance.EventHolder.UnlockChapterItemAfterPuzzle();
                    }
                }
            }
            // These steps run on every path, after the chosen navigation events.
            DisposeTween();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowIngamePanel(false);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnClosePanel(this);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchInGameViewScene();
            m_onComplete?.Invoke();
        }

        public void OnArrowClick(int mult)
        {
            // The new index is applied before bounds checks. The left arrow and its frame are
            // shown whenever the index is not 0.
            m_currentIndex += mult;

            if (m_currentIndex == 0)
            {
                m_left.gameObject.SetActive(false);
                m_leftArrowFrame.gameObject.SetActive(false);
            }
            else
            {
                m_leftArrowFrame.gameObject.SetActive(true);
                m_left.gameObject.SetActive(true);
            }

            // With 3 images, clicking right on index 2 gives 3 > 2. The click is treated as OK and
            // SetData is skipped, which avoids indexing past the list.
            if (m_currentIndex > m_currentImages.Count - 1)
            {
                m_isSkip = false;
                OnOkButtonClick();
                return;
            }

            m_rightArrowFrame.gameObject.SetActive(true);
            m_right.gameObject.SetActive(true);

            SetData();
        }

        public async void Show(bool isBegin, Action onComplete)
        {
            m_onComplete = onComplete;
            // Starts from the lower of the puzzle and map indices, e.g. puzzle 3 and map 4 give
            // chapter 3.
            m_currentChapter = Mathf.Min(Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex(), Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex());
            ShakePointerUp();
            m_currentIndex = 0;
            base.Show();
            m_isStart = isBegin;
            // The screen stays invisible while the sprites load asynchronously and becomes visible
            // only once they have arrived.
            m_screenCanvasGroup.alpha = 0;

            if (m_isStart)
            {
                // If the previous chapter's begin story was never recorded, that chapter is shown
                // instead and marked. For example, chapter 3 without the HISTORY_BEGIN key for
                // chapter 2 shows chapter 2.
                if (m_currentChapter > 0 && !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.HISTORY_BEGIN + (m_currentChapter - 1).ToString()))
                {
                    m_currentChapter--;
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.HISTORY_BEGIN + m_currentChapter.ToString(), 1);
                }
                else if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.HISTORY_BEGIN + m_currentChapter.ToString()))
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.HISTORY_BEGIN + m_currentChapter.ToString(), 1);
                }

                m_currentImages = await m_storyBackgroundHolder.GetCurrentSprites(m_currentChapter, StoryType.Begin);
            }
            else
            {
                // Same step-back rule as above, using the HISTORY_END keys.
                if (m_currentChapter > 0 && !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.HISTORY_END + (m_currentChapter - 1).ToString()))
                {
                    m_currentChapter--;
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.HISTORY_END + m_currentChapter.ToString(), 1);
                }
                else if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.HISTORY_END + m_currentChapter.ToString()))
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.HISTORY_END + m_currentChapter.ToString(), 1);
                }

                m_currentImages = await m_storyBackgroundHolder.GetCurrentSprites(m_currentChapter, StoryType.End);
            }

            m_screenCanvasGroup.alpha = 1;
            SetData();
            Singleton<ApplicationContainer>.Instance.AudioController.PlayMusic(MusicTrackList.story_window.ToString());
        }

        private void ShakePointerUp()
        {
            // Moves 0.1 units up over 0.5 seconds from the position at the moment this starts,
            // then ShakePointerDown moves back down.
            m_shakePointerDownTween = m_pointer.transform.DOMove(m_pointer.transform.position + Vector3.up / 10, 0.5f);
            m_shakePointerDownTween.OnComplete(ShakePointerDown);
        }

        private void ShakePointerDown()
        {
            m_shakePointerUpTween = m_pointer.transform.DOMove(m_pointer.transform.position + Vector3.down / 10, 0.5f);
            m_shakePointerUpTween.OnComplete(ShakePointerUp);
        }

        private void SetData()
        {
            // On the first page, the left arrow is hidden and the right arrow is shown.
            if (m_currentIndex == 0)
            {
                m_left.gameObject.SetActive(false);
                m_leftArrowFrame.gameObject.SetActive(false);
                m_right.gameObject.SetActive(true);
                m_rightArrowFrame.gameObject.SetActive(true);
            }

            m_beckImage.sprite = m_currentImages[m_currentIndex];
            // Chapter 0, page 0 in begin mode gives the term "Story/1_1_begin"; both numbers are
            // 1-based.
            m_textHistory.text = LocalizationManager.GetTranslation(string.Format("Story/{0}_{1}_{2}", m_currentChapter + 1, m_currentIndex + 1, m_isStart ? "begin" : "end"));
        }

        private void DisposeTween()
        {
            // Both tweens are killed whichever bobbing stage is currently running.
            m_shakePointerDownTween.Kill();
            m_shakePointerUpTween.Kill();
        }
    }
}
