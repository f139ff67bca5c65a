using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.ModelsData.DataModelsResource;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.StarBuilding;
using UI.Window.MainTasksWindow.TasksController;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.Level.Starbuilding
{
    /// <summary>
    /// The star building scene: shows the current location and answers the panel and the tasks
    /// window with its items and the chapter's progress, and builds an item when the player spends stars on it (the chapter's
    /// tasks done give the chapter's gift; the location's last item completes the location).
    /// </summary>
    public class StarBuildingController : MonoBehaviour
    {
        #region Fields

        private StarBuildingProgress m_starBuildingProgress;
        private StarBuildingLocationManager m_locationManager;
        private IResourceService m_resourceService;
        private DataModelsResource.SBBandle m_dataModelResource;

        #endregion

        #region Construct

        [Inject]
        private void Construct(StarBuildingProgress starBuildingProgress, StarBuildingLocationManager locationManager,
            IResourceService resourceService, DataModelsResource.SBBandle dataModelsResource)
        {
            m_starBuildingProgress = starBuildingProgress;
            m_locationManager = locationManager;
            m_resourceService = resourceService;
            m_dataModelResource = dataModelsResource;
        }

        #endregion

        #region MonoBehaviour callbacks

        private void Awake()
        {
            m_locationManager.SetRoot(transform, m_resourceService, m_dataModelResource);
            InitEvents();
        }

        private void OnDestroy()
        {
            UnInitEvents();
        }

        #endregion

        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnOpenCurrentStarBuildingLocationEvent += OpenCurrentLocation;
            ApplicationContainer.Instance.EventHolder.OnChangeStarBuildingLocationEvent += ChangeLocation;
            ApplicationContainer.Instance.EventHolder.GetStarBuildingLocationIndexEvent += GetLocationIndex;
            ApplicationContainer.Instance.EventHolder.GetStarBuildingMenuDataEvent += GetMenuData;
            ApplicationContainer.Instance.EventHolder.GetCurrentChapterProgressEvent += GetChapterProgress;
            ApplicationContainer.Instance.EventHolder.UpgradeStarBuildingItemEvent += UpgradeItem;
        }

        private void UnInitEvents()
        {
            // The container can be gone already during teardown.
            if (ApplicationContainer.Instance == null)
            {
                return;
            }
            ApplicationContainer.Instance.EventHolder.OnOpenCurrentStarBuildingLocationEvent -= OpenCurrentLocation;
            ApplicationContainer.Instance.EventHolder.OnChangeStarBuildingLocationEvent -= ChangeLocation;
            ApplicationContainer.Instance.EventHolder.GetStarBuildingLocationIndexEvent -= GetLocationIndex;
            ApplicationContainer.Instance.EventHolder.GetStarBuildingMenuDataEvent -= GetMenuData;
            ApplicationContainer.Instance.EventHolder.GetCurrentChapterProgressEvent -= GetChapterProgress;
            ApplicationContainer.Instance.EventHolder.UpgradeStarBuildingItemEvent -= UpgradeItem;
        }

        private void OpenCurrentLocation()
        {
            OpenLocation(ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.CURRENT_SB_LOCATION, 0));
        }

        private void ChangeLocation(int step)
        {
            OpenLocation(GetLocationIndex() + step);
        }

        /// <summary>
        /// The opened location is saved, so the next visit opens it again.
        /// </summary>
        private async void OpenLocation(int index)
        {
            StarbuildingLocation location = await m_locationManager.LoadLocation(index);
            if (location == null)
            {
                return;
            }
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.CURRENT_SB_LOCATION, index);
            ApplicationContainer.Instance.EventHolder.OnSBLocationOpen(index, location.Name);
        }

        /// <summary>
        /// -1 while no location is shown.
        /// </summary>
        private int GetLocationIndex()
        {
            return m_locationManager.CurrentLocation == null ? -1 : m_locationManager.CurrentLocation.ID;
        }

        /// <summary>
        /// The items of the current location that are open by the current chapter and not fully
        /// built, each with the price of its next level.
        /// </summary>
        private List<StarBuildingItemMenuData> GetMenuData()
        {
            var menuData = new List<StarBuildingItemMenuData>();
            foreach (StarBuildingModel model in GetLocationModels())
            {
                int level = m_starBuildingProgress.GetItemProgress(model.LocationName, model.ItemName);
                if (model.ActivationChapter > ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() ||
                    level >= model.StarsForLevelUp.Count)
                {
                    continue;
                }
                menuData.Add(new StarBuildingItemMenuData
                {
                    LocationName = model.LocationName,
                    ItemName = model.ItemName,
                    PictureName = model.IconType,
                    CurrentUpgradeLevel = level,
                    MaximalUpgradeLevel = model.StarsForLevelUp.Count,
                    UpgradePrice = model.StarsForLevelUp[level]
                });
            }
            // the cheapest build open, for the map's star building badge (0 while none is open: no badge); saved when it
            // changes, as each save writes the file and the windows ask for the menu data on every check
            int minimumStars = menuData.Count == 0 ? 0 : menuData.Min(d => d.UpgradePrice);
            ApplicationContainer.Instance.DataBaseHolder.SessionData.MinimumStarsNeededToBuildSB = minimumStars;
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.SB_MIN_STARST_TASK_KEY, 0) != minimumStars)
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.SB_MIN_STARST_TASK_KEY, minimumStars);
            }
            return menuData;
        }

        /// <summary>
        /// The current chapter's tasks in the current location: the levels built of the items open by the chapter, of all
        /// their levels (the same figures for either stage).
        /// </summary>
        private ChapterTasksProgress GetChapterProgress()
        {
            int chapter = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex();
            List<StarBuildingModel> models = GetLocationModels().FindAll(m => m.ActivationChapter <= chapter);
            int built = models.Sum(m => m_starBuildingProgress.GetItemProgress(m.LocationName, m.ItemName));
            int needed = models.Sum(m => m.StarsForLevelUp.Count);
            return new ChapterTasksProgress(built, needed, built, needed, m_locationManager.CurrentLocation == null ? string.Empty : m_locationManager.CurrentLocation.Name, chapter);
        }

        /// <summary>
        /// Spends the price of the item's next level and saves the level; with too few stars
        /// nothing is built.
        /// </summary>
        private void UpgradeItem(string itemName)
        {
            StarBuildingModel model = GetLocationModels().Find(m => m.ItemName == itemName);
            if (model == null)
            {
                return;
            }
            int level = m_starBuildingProgress.GetItemProgress(model.LocationName, model.ItemName);
            int stars = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetStarCount();
            if (level >= model.StarsForLevelUp.Count || stars < model.StarsForLevelUp[level])
            {
                return;
            }
            ApplicationContainer.Instance.DataBaseHolder.LevelDataController.SetStarCount(stars - model.StarsForLevelUp[level]);
            m_starBuildingProgress.SaveItemProgress(model.LocationName, model.ItemName, level + 1);
            Debug.Log($"[StarBuilding] {model.LocationName} {model.ItemName} built to level {level + 1}");
            ApplicationContainer.Instance.EventHolder.UpdateStarCount();
            // the item's level-up reward (the scenario's itemReward): pieces of the current chapter's puzzle
            if (model.PuzzlesForLevelUp > 0)
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PUZZLES + "_" + ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex(),
                    ApplicationContainer.Instance.DataBaseHolder.Profiles.GetPuzzlesCollectedCount() + model.PuzzlesForLevelUp);
                ApplicationContainer.Instance.EventHolder.OnShowPuzzleWindow(model.PuzzlesForLevelUp);
            }
            // the chapter's progress changed (the gifts' progress follows it): the tasks tab, there until its closing window
            // is gone, hands out the chapter's gift once its tasks are done; after it, the location's last item built shows the
            // location complete window, with the location's picture (two a location: rebuilt, improved)
            ApplicationContainer.Instance.EventHolder.OnUpdateCurrentChapterProgress();
            ApplicationContainer.Instance.EventHolder.OnCheckForSBGift(() =>
            {
                if (GetLocationModels().TrueForAll(m => m_starBuildingProgress.GetItemProgress(m.LocationName, m.ItemName) >= m.StarsForLevelUp.Count))
                {
                    ApplicationContainer.Instance.EventHolder.ShowLocationCompleteWindow(
                        ApplicationContainer.Instance.GlobalConst.FIRST_SB_FIX_SPRITE_INDEX + m_locationManager.CurrentLocation.ID * 2, null);
                }
            });
        }

        private List<StarBuildingModel> GetLocationModels()
        {
            if (m_locationManager.CurrentLocation == null ||
                !m_starBuildingProgress.StarBuildingModels.TryGetValue(m_locationManager.CurrentLocation.Name, out List<StarBuildingModel> models))
            {
                return new List<StarBuildingModel>();
            }
            return models;
        }
    }
}
