/*
 * Transaction-cancelled view: a product image with a list of sprites to choose from, a crystal
 * count text, and a close button.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.TransactionCancelled.ViewModel
{
    public interface ITransactionCancelledViewModel : IViewModel
    {
        Image ProductImage { get; }
        List<Sprite> Products { get; }
        TextMeshProUGUI CrystalCountText { get; }
        Button CloseButton { get; }
    }
}
