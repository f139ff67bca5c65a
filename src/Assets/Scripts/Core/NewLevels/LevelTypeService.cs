/*
 * Sets up the current level as soon as Zenject injects its dependencies. Construct stores the
 * services and calls Initialize at once, which subscribes to two global events and copies the
 * current level model and cycled flag into LevelDataModel. It then sets the level borders, builds
 * the level with the matching difficulty, scales the items, counts a try and sends a level start
 * analytics event. While the level runs, it answers the exit data request and the help button
 * through those events, and it unsubscribes when disabled. When the object is selected in the
 * editor, it draws the border, the item grid cells and the spawn area.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Difficulty;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;
using Zenject;
using Core.NewLevels.GameLogictTools;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.Core.NewLevels.Builders;
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Assets.Scripts.Core.NewLevels.Models;

namespace Assets.Scripts.Core.NewLevels
{
    public class LevelTypeService : MonoBehaviour
    {
        private Transform m_levelParentTransform => transform;
        private LevelDataController m_levelDataController;
        private LevelModel m_currentLevelModel;

        private ILevelBuilder m_builder;
        private RandomPosForItemService m_randomPosForItemService;
        private ItemGridService m_itemGridService;
        private LevelDataModel m_levelDataModel;
        private LevelItemScaleService m_levelItemScaleService;

        /// <summary>
        /// Zenject calls this on injection, so the level is built as soon as the dependencies
        /// arrive rather than in a Unity lifecycle method.
        /// </summary>
        [Inject]
        public void Construct(
            LevelDataController levelDataController,
                               ILevelBuilder builder,
                               LevelDataModel levelDataModel,
                               RandomPosForItemService randomPosForItemService,
                               ItemGridService itemGridService,
            LevelItemScaleService levelItemScaleService)
        {
            m_levelDataController = levelDataController;
            m_builder = builder;
            m_levelDataModel = levelDataModel;
            m_randomPosForItemService = randomPosForItemService;
            m_itemGridService = itemGridService;
            m_levelItemScaleService = levelItemScaleService;

            Initialize();
        }

        public void Initialize()
        {
            // Subscribing first makes the exit data and help handlers live before the level is
            // built. They are removed only in OnDisable, and enabling the object again does not
            // add them back.
            InitEvents();

            int levelNumber = Singleton<ApplicationContainer>.Instance.ApplicationController.CurrentLevelModel.LevelNumber;

            m_currentLevelModel = Singleton<ApplicationContainer>.Instance.ApplicationController.CurrentLevelModel;
            m_levelDataModel.IsCycledLevel = Singleton<ApplicationContainer>.Instance.ApplicationController.IsCycledLevel;
            m_levelDataModel.CurrentModel = m_currentLevelModel;
            // The borders come from the same level model that Build receives below.
            m_randomPosForItemService.SetCurrentLevelBorders(m_currentLevelModel);
            // Picks the first difficulty whose inclusive range holds the level number; for
            // example, level 12 matches LevelMin 10 and LevelMax 20. List.Find yields null when no
            // range matches, and that null is passed to Build.
            DifficultyModel difficultyModel = m_levelDataController.DifficultyModel.Find(it => levelNumber >= it.LevelMin && levelNumber <= it.LevelMax);

            m_builder.Build(m_currentLevelModel, difficultyModel);
            // Runs after Build and uses this object's transform as the level parent.
            m_levelItemScaleService.Initialize(m_currentLevelModel, m_levelParentTransform);

            new LevelCompleteData(m_currentLevelModel.LevelNumber + 1).IncreaseTryCount();

            if (m_levelDataModel.IsCycledLevel)
            {
                // The as cast and the ?. below give a null event id when there is no active Cups
                // event or it is not a GameEventCups.
                GameEventCups currentEvent = Singleton<ApplicationContainer>.Instance
                    .GameEventsHub.FindActivePermanentEvent(GameEventType.Cups) as GameEventCups;
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.CupsLevelStartAdjust(
                    currentEvent?.Config.IdEvent.ToString(),
                    m_currentLevelModel.LevelNumber);

            }
            else
            {
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.LevelStartAdjust(m_currentLevelModel.LevelNumber);
            }

        }

        /// <summary>
        /// Bot levels report half the pair count with integer division, so PairCount 10 gives 5 and
        /// PairCount 7 gives 3.
        /// </summary>
        protected virtual LevelExitDataContainer GetLevelExitData()
        {
            return new LevelExitDataContainer(
                m_currentLevelModel.Type,
                m_levelDataModel.TurnCount,
                m_currentLevelModel.HasBot ? m_currentLevelModel.PairCount / 2 : m_currentLevelModel.PairCount,
                m_currentLevelModel.CurrentLevelDifficulty, m_levelDataModel);
        }

        private void InitEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnGetLevelExitDataEvent += GetLevelExitData;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnHelpButtonClickEvent += SetHelpInfo;
        }

        private void UnInitEvents()
        {
            // Skips unsubscribing when the container instance is null.
            if (Singleton<ApplicationContainer>.Instance != null)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnGetLevelExitDataEvent -=
                    GetLevelExitData;
                Singleton<ApplicationContainer>.Instance.EventHolder.OnHelpButtonClickEvent -= SetHelpInfo;
            }
        }

        private void SetHelpInfo()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowLevelWindowHelp(m_currentLevelModel);
        }

        private void OnDrawGizmosSelected()
        {
            DrawSafeAreaGizmo();
            DrawSpawnGridGizmo();
            DrawSpawnAreaGizmo();
        }

        /// <summary>
        /// Draws the level border rectangle in red at this object's z. Like the other gizmo
        /// methods, it depends on services set in Construct.
        /// </summary>
        private void DrawSafeAreaGizmo()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(new Vector3(m_randomPosForItemService.LevelBorderDataModel.MinX, m_randomPosForItemService.LevelBorderDataModel.MinY, transform.position.z), new Vector3(m_randomPosForItemService.LevelBorderDataModel.MinX, m_randomPosForItemService.LevelBorderDataModel.MaxY, transform.position.z));
            Gizmos.DrawLine(new Vector3(m_randomPosForItemService.LevelBorderDataModel.MinX, m_randomPosForItemService.LevelBorderDataModel.MinY, transform.position.z), new Vector3(m_randomPosForItemService.LevelBorderDataModel.MaxX, m_randomPosForItemService.LevelBorderDataModel.MinY, transform.position.z));
            Gizmos.DrawLine(new Vector3(m_randomPosForItemService.LevelBorderDataModel.MaxX, m_randomPosForItemService.LevelBorderDataModel.MaxY, transform.position.z), new Vector3(m_randomPosForItemService.LevelBorderDataModel.MinX, m_randomPosForItemService.LevelBorderDataModel.MaxY, transform.position.z));
            Gizmos.DrawLine(new Vector3(m_randomPosForItemService.LevelBorderDataModel.MaxX, m_randomPosForItemService.LevelBorderDataModel.MaxY, transform.position.z), new Vector3(m_randomPosForItemService.LevelBorderDataModel.MaxX, m_randomPosForItemService.LevelBorderDataModel.MinY, transform.position.z));

        }

        private void DrawSpawnGridGizmo()
        {
            Gizmos.color = Color.blue;
            // The grid models are copied into a new list before the loop, so drawing iterates over
            // a snapshot of CurrentModels.
            var itemGridModels = new List<ItemGridModel>();
            itemGridModels.AddRange(m_itemGridService.CurrentModels);
            foreach (var model in itemGridModels)
            {
                Gizmos.DrawLine(new Vector3(model.MinX, model.MinY, transform.position.z), new Vector3(model.MinX, model.MaxY, transform.position.z));
                Gizmos.DrawLine(new Vector3(model.MinX, model.MaxY, transform.position.z), new Vector3(model.MaxX, model.MaxY, transform.position.z));
                Gizmos.DrawLine(new Vector3(model.MaxX, model.MaxY, transform.position.z), new Vector3(model.MaxX, model.MinY, transform.position.z));
                Gizmos.DrawLine(new Vector3(model.MaxX, model.MinY, transform.position.z), new Vector3(model.MinX, model.MinY, transform.position.z));
            }
        }

        /// <summary>
        /// Draws the spawn area bounds from the same border model in green.
        /// </summary>
        private void DrawSpawnAreaGizmo()
        {
            Gizmos.color = Color.green;
            var model = m_randomPosForItemService.LevelBorderDataModel;

            Gizmos.DrawLine(new Vector3(model.MinXSpawnArea, model.MinYSpawnArea, transform.position.z), new Vector3(model.MinXSpawnArea, model.MaxYSpawnArea, transform.position.z));
            Gizmos.DrawLine(new Vector3(model.MinXSpawnArea, model.MinYSpawnArea, transform.position.z), new Vector3(model.MaxXSpawnArea, model.MinYSpawnArea, transform.position.z));
            Gizmos.DrawLine(new Vector3(model.MaxXSpawnArea, model.MaxYSpawnArea, transform.position.z), new Vector3(model.MinXSpawnArea, model.MaxYSpawnArea, transform.position.z));
            Gizmos.DrawLine(new Vector3(model.MaxXSpawnArea, model.MaxYSpawnArea, transform.position.z), new Vector3(model.MaxXSpawnArea, model.MinYSpawnArea, transform.position.z));
        }

        private void OnDisable()
        {
            UnInitEvents();
        }
    }
}
