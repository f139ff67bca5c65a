using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Level
{
    /// <summary>
    /// Holds the card stacks of a level; builders put their cards under its transform.
    /// </summary>
    public interface ICardController
    {
        Transform transform { get; }

        void InitializeStack(List<Card> cardsList, bool cardsFaceUp, bool stackClosed);

        void DestroyAllStacks();
    }
}
