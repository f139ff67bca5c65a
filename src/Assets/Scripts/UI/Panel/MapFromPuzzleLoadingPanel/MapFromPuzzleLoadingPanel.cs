/*
 * Runs the loading screen shown when leaving a puzzle for the map. Initialize picks the background
 * sprite and subscribes to SceneManager.sceneLoaded. Show fades the image in and then raises the
 * exit-to-map and unload-puzzle events. Each later scene load starts a chain of timed stages: a
 * wait, a filter fade, then fading both images out and a final wait. The chain ends in OnFinish,
 * which restores map music and closes the panel; Close then unsubscribes and destroys the object.
 */
using Assets.Scripts.System.Application;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Panel.MapFromPuzzleLoadingPanel
{
    internal class MapFromPuzzleLoadingPanel : ObjectPanel
    {
        [SerializeField]
        private Image m_image;
        [SerializeField]
        private Image m_filter;
        [SerializeField]
        private List<SpriteAtlas> m_mapBackAtlases;

        public override void Initialize()
        {
            base.Initialize();
            GetNewMapBack();

            // The subscription stays until Close, so every scene loaded in between restarts the
            // stage chain.
            SceneManager.sceneLoaded += OnSceneLoaded;

        }

        public override void Show()
        {
            base.Show();

            // Both images start fully transparent so the first Fade starts from an invisible
            // screen.
            m_image.color = new Color(1, 1, 1, 0);
            m_filter.color = new Color(1, 1, 1, 0);
            // CallSceneLoading runs only after this fade completes, so the screen is covered
            // before the puzzle is unloaded.
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.Fade(m_image, 1, 1f, CallSceneLoading));
        }

        private void GetNewMapBack()
        {
            int season = Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason;

            Debug.Log("############# = " + "MapBack_" + (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() + 1).ToString());

            // Season 1 with puzzle index 0 reads atlas 0 and the sprite "MapBack_1". A season
            // below 1 would index outside the list.
            Sprite sprite = m_mapBackAtlases[season - 1].GetSprite("MapBack_" + (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() + 1).ToString());
            m_image.sprite = sprite;
        }

        private void CallSceneLoading()
        {
            // These session values are set before the events fire, so their handlers can read
            // them.
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.LoadFromPazzle = true;
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentMapChapter = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnExitToMap(false, Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() + 1);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnUnloadPuzzle();
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // After 2.5 seconds the filter fade starts.
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitFor(2.5f, SecondStage));
        }

        private void SecondStage()
        {
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.Fade(m_filter, 1, 0.7f, ThirthStage));
        }

        private void ThirthStage()
        {
            // The image and filter fades start together. Only the image fade's callback continues,
            // adding a further 0.7-second wait before OnFinish.
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.Fade(m_image, 0, 0.7f, () => {
                StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitFor(0.7f, OnFinish));
            }));

            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.Fade(m_filter, 0, 0.7f));
        }

        private void OnFinish()
        {
            Singleton<ApplicationContainer>.Instance.AudioController.PlayMusic(MusicTrackList.map.ToString());
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadingScreenFinish(true);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnClosePanel(this);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchInGameViewScene();
            Singleton<ApplicationContainer>.Instance.EventHolder.IngamePanelElementsMove(false);
        }

        public override void Close()
        {
            // Unsubscribe before destroying so the static sceneLoaded event keeps no reference to
            // the destroyed panel.
            SceneManager.sceneLoaded -= OnSceneLoaded;

            base.Close();
            Destroy(gameObject);
        }
    }
}
