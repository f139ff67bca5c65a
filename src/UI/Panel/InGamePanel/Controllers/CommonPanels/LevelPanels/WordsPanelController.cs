/*
 * Shows the level's words in a fixed pool of text meshes, each paired with a cross-line image at
 * the same index, and animates changes as events arrive. As a panel state, Initialize subscribes
 * to the events, Enter and Exit toggle the panel, and Dispose unsubscribes. m_wordsStrings holds
 * the latest word list, which swap animations read when they finish. m_contrainsTotal holds the
 * word count from the first OnChangeWords call. A replaced word is struck through, faded out with
 * its line, rewritten and faded back in. A closed word is struck or faded out, deactivated and
 * reported through OnConstraintClose.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using DG.Tweening;
using UI.Panel.InGamePanel.Models.LevelModels;
using UnityEngine;

namespace UI.Panel.InGamePanel.Controllers.CommonPanels.LevelPanels
{
    public class WordsPanelController : InGamePanelState
    {

        private WordsModeViewModel m_wordsViewModel;
        List<string> m_wordsStrings;
        int m_contrainsTotal = 0;
        public WordsPanelController(WordsModeViewModel viewModel)
        {
            m_wordsViewModel = viewModel;
            
        }
        #region Base Methods

        public override void Initialize()
        {
            InitializeEvents();
        }

        public override void Enter()
        {
            m_wordsViewModel.WordsPanel.SetActive(true);
        }

        public override void Exit()
        {
            m_wordsViewModel.WordsPanel.SetActive(false);
        }

        public override void Dispose()
        {
            DisposeEvents();
        }

        #endregion

        private void InitializeEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnChangeWordsEvent += OnChangeWords;
            ApplicationContainer.Instance.EventHolder.OnFillWordsPanelsEvent += WordsFillPanels;
            ApplicationContainer.Instance.EventHolder.OnChangeWordsPanelEvent += WordsChangePanel;
            ApplicationContainer.Instance.EventHolder.OnGetWordsItemPositionsEvent += GetWordsItemPositions;
        }

        private void DisposeEvents()
        {
            if(ApplicationContainer.Instance == null)
            {
                return;
            }
            ApplicationContainer.Instance.EventHolder.OnChangeWordsEvent -= OnChangeWords;
            ApplicationContainer.Instance.EventHolder.OnFillWordsPanelsEvent -= WordsFillPanels;
            ApplicationContainer.Instance.EventHolder.OnChangeWordsPanelEvent -= WordsChangePanel;
            ApplicationContainer.Instance.EventHolder.OnGetWordsItemPositionsEvent -= GetWordsItemPositions;
        }

        /// <summary>
        /// Returns the world position of the text mesh at index, which must be within WordsMesh.
        /// </summary>
        private Vector3 GetWordsItemPositions(int index)
        {
            return m_wordsViewModel.WordsMesh[index].transform.position;
        }

        /// <summary>
        /// The objective is written into m_wordsStrings before any animation, so that list must
        /// already be set (by WordsFillPanels or OnChangeWords) and index must be in range. A
        /// non-null objective strikes the word, then FadeOutText swaps in the new text. Here
        /// onFinish fires as soon as the strike ends, before the fades. A null objective strikes
        /// the word, fades the line and text, then closes the word and only then calls onFinish.
        /// </summary>
        private void WordsChangePanel(string objective, int index, System.Action onFinish)
        {
            int tempIndex = index;
            m_wordsStrings[tempIndex] = objective;
            if (objective != null)
            {
                m_wordsViewModel.WordsCrossLines[index].DOFillAmount(1f, ApplicationContainer.Instance.GlobalConst.WORDS_ANIMATION_DURATION / 2).OnComplete(() => {

                    FadeOutText(tempIndex);
                    onFinish?.Invoke();
                });
                ApplicationContainer.Instance.AudioController.PlaySound("levelcomplete/Garland Appear");
            }
            else
            {
                m_wordsViewModel.WordsCrossLines[index].DOFillAmount(1f, ApplicationContainer.Instance.GlobalConst.WORDS_ANIMATION_DURATION / 2).OnComplete(() =>
                {
                    m_wordsViewModel.WordsCrossLines[index].DOFade(0f, ApplicationContainer.Instance.GlobalConst.WORDS_ANIMATION_DURATION / 2);
                    m_wordsViewModel.WordsMesh[index].DOFade(0f, ApplicationContainer.Instance.GlobalConst.WORDS_ANIMATION_DURATION / 2).OnComplete(()=> { OnCloseWordComplete(tempIndex); onFinish?.Invoke(); }); });
                ApplicationContainer.Instance.AudioController.PlaySound("levelcomplete/Garland Appear");
            }
        }

        #region View
        /// <summary>
        /// The same list object is kept, not a copy, so later changes to it are seen by swap
        /// animations. The first Count meshes are shown opaque with their words, and the rest are
        /// hidden. For example, 3 words with 5 meshes show indices 0-2 and hide 3-4. A list longer
        /// than the pool would index past WordsMesh.
        /// </summary>
        private void WordsFillPanels(List<string> objectives)
        {
            m_wordsStrings = objectives;
            for(var i = 0; i < objectives.Count; i++)
            {
                m_wordsViewModel.WordsMesh[i].gameObject.SetActive(true);
                m_wordsViewModel.WordsMesh[i].color = new Color(
                    m_wordsViewModel.WordsMesh[i].color.r,
                    m_wordsViewModel.WordsMesh[i].color.g,
                    m_wordsViewModel.WordsMesh[i].color.b, 1f);
                m_wordsViewModel.WordsMesh[i].text = objectives[i];
            }
            for(var i = objectives.Count; i < m_wordsViewModel.WordsMesh.Count; i++)
            {
                m_wordsViewModel.WordsMesh[i].gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// The word's mesh is deactivated, then the close is reported through OnConstraintClose.
        /// </summary>
        private void OnCloseWordComplete(int index)
        {
            m_wordsViewModel.WordsMesh[index].gameObject.SetActive(false);
            ApplicationContainer.Instance.EventHolder.OnConstraintClose();
        }
        /// <summary>
        /// The word's parent is reactivated in case it was hidden. The new text is taken from
        /// m_wordsStrings when index is in range. The text starts transparent and the cross-line is
        /// reset to empty and opaque so it can strike again. Finally the text fades in over half
        /// the animation duration.
        /// </summary>
        private void OnChangeWordComplete(int index)
        {
            m_wordsViewModel.WordsMesh[index].transform.parent.gameObject.SetActive(true);
            if(index < m_wordsStrings.Count)
            {
                m_wordsViewModel.WordsMesh[index].text = m_wordsStrings[index];
            }
            m_wordsViewModel.WordsMesh[index].color = new Color(
                m_wordsViewModel.WordsMesh[index].color.r,
                m_wordsViewModel.WordsMesh[index].color.g,
                m_wordsViewModel.WordsMesh[index].color.b, 0f);
            m_wordsViewModel.WordsCrossLines[index].fillAmount = 0f;
            m_wordsViewModel.WordsCrossLines[index].color = new Color(
                m_wordsViewModel.WordsCrossLines[index].color.r,
                m_wordsViewModel.WordsCrossLines[index].color.g,
                m_wordsViewModel.WordsCrossLines[index].color.b, 1f);
            m_wordsViewModel.WordsMesh[index].DOFade(1f, ApplicationContainer.Instance.GlobalConst.WORDS_ANIMATION_DURATION / 2);
        }
        /// <summary>
        /// Fades the cross-line and the text out together. Only the text tween's completion chains
        /// into OnChangeWordComplete.
        /// </summary>
        private void FadeOutText(int index)
        {
            m_wordsViewModel.WordsCrossLines[index].DOFade(0f, ApplicationContainer.Instance.GlobalConst.WORDS_ANIMATION_DURATION / 2);
            m_wordsViewModel.WordsMesh[index].DOFade(0f, ApplicationContainer.Instance.GlobalConst.WORDS_ANIMATION_DURATION / 2).OnComplete(() => OnChangeWordComplete(index));
        }
        #endregion
        #region Separate irder Handles


        /// <summary>
        /// On the first call this sets the word total and shows that many meshes at full alpha. The
        /// loop then sets each text through the last branch. On later calls each index up to the
        /// stored total is compared with the new list. For example, with a total of 3, showing
        /// a,b,c and receiving a,x,c animates only index 1. Receiving the shorter a,c fades out and
        /// closes b, and leaves a and c untouched. firstBigSmallPair is not read.
        /// </summary>
        private void OnChangeWords(List<string> words, bool isFirstTime, int firstBigSmallPair)
        {
            if(isFirstTime)
            {
                m_contrainsTotal = words.Count;
                for(var i = 0; i < m_wordsViewModel.WordsMesh.Count; i++)
                {
                    m_wordsViewModel.WordsMesh[i].gameObject.SetActive(i < m_contrainsTotal);
                    m_wordsViewModel.WordsMesh[i].color = new Color(
                        m_wordsViewModel.WordsMesh[i].color.r,
                        m_wordsViewModel.WordsMesh[i].color.g,
                        m_wordsViewModel.WordsMesh[i].color.b, 1f);
                }
            }
            for(var i = 0; i < m_contrainsTotal; i++)
            {
                if(!isFirstTime && words.Count >= m_contrainsTotal && m_wordsViewModel.WordsMesh[i].text != words[i])
                {                    
                    int changeWordIndex = i;
                    // Storing the new list lets OnChangeWordComplete pick up words[i] once the old
                    // text has faded.
                    m_wordsStrings = words;
                    m_wordsViewModel.WordsCrossLines[i].DOFillAmount(1f, ApplicationContainer.Instance.GlobalConst.WORDS_ANIMATION_DURATION / 2).OnComplete(() =>
                    {
                        FadeOutText(changeWordIndex);
                    });
                    ApplicationContainer.Instance.AudioController.PlaySound("levelcomplete/Garland Appear");
                }
                else
                {
                    // This branch applies only when the list has shrunk. It affects only words
                    // that are still active and missing from the new list, so a closed word is not
                    // closed twice.
                    if(!isFirstTime && words.Count < m_contrainsTotal && m_wordsViewModel.WordsMesh[i].gameObject.activeSelf == true && !words.Contains(m_wordsViewModel.WordsMesh[i].text))
                    {
                        int closeWordIndex = i;
                        m_wordsViewModel.WordsMesh[i].DOFade(0f, ApplicationContainer.Instance.GlobalConst.WORDS_ANIMATION_DURATION / 2).OnComplete(() => OnCloseWordComplete(closeWordIndex));
                        ApplicationContainer.Instance.AudioController.PlaySound("levelcomplete/Garland Appear");
                    }
                    else
                    {
                        // This sets the text directly with no animation. It covers the first call
                        // and, on later calls, indices whose text already matches.
                        if(words.Count >= m_contrainsTotal)
                        {
                            m_wordsViewModel.WordsMesh[i].gameObject.SetActive(true);
                            m_wordsViewModel.WordsMesh[i].text = words[i];
                        }
                    }
                }
            }
        }
        #endregion
    }
}
