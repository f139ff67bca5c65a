/*
 * A leaf item that moves between cells. Pressing it runs the base press, which sets up drags
 * without sounds, and then frees its cell. Releasing it skips the base release: it ends the drag,
 * snaps the leaf into a cell, advances the tutorial and plays a rustle sound.
 */
using Assets.Scripts.System.Application;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.Items
{
    public class LevelItemLeaf : LevelItem
    {
        private Assets.Scripts.Core.NewLevels.GameLogicTools.CellService m_cellService;
        private TutorialLevelHandler m_tutorialLevelHandler;

        /// <summary>
        /// Half the leaf's world width at 100 pixels per unit. For example, a 200-pixel sprite at
        /// x-scale 1.5 gives 1.5.
        /// </summary>
        public float Whids => (m_spriteRender.sprite.rect.width / 100) * transform.localScale.x / 2;

        [Inject]
        private void Construct(Assets.Scripts.Core.NewLevels.GameLogicTools.CellService cellService,
            TutorialLevelHandler tutorialLevelHandler)
        {
            m_cellService = cellService;
            m_tutorialLevelHandler = tutorialLevelHandler;
        }

        public override void OnItemMouseDown()
        {
            base.OnItemMouseDown();
            // Runs even when the base press returned early because the leaf was unclickable or
            // bot-locked.
            m_cellService.SetEmptyCell(this);
        }

        /// <summary>
        /// Unlike the base release, this has no clickable, bot-lock or distance checks, and it
        /// calls TutorialClickStep without checking IsTutorActive.
        /// </summary>
        public override void OnItemMouseUp()
        {
            m_clickItemService.RemoveDrugItems(this);
            m_cellService.SetCell(this);
            m_tutorialLevelHandler.TutorialClickStep();
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/leaves_move_" + UnityEngine.Random.Range(1, 2).ToString());
        }

        public class FactoryItemLeaf : PlaceholderFactory<LevelItemLeaf>
        {
        }
    }
}
