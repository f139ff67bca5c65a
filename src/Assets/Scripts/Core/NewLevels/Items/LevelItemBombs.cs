/*
 * A bomb item whose press skips LevelItem's clickable and bot-lock checks and drag handling,
 * triggers the bomb through ClickItemService and plays an explosion sound.
 */
using Assets.Scripts.System.Application;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.Items
{
    public class LevelItemBombs : LevelItem
    {
        public override void OnItemMouseDown()
        {
            m_clickItemService.ActiveBomb(this);
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/bomb_explode");
        }

        public class FactoryItemBombs : PlaceholderFactory<LevelItemBombs>
        {
        }
    }
}
