/*
 * Transaction-failed view, shaped like the cancelled one but closed through an OkButton instead of
 * a CloseButton.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.TransactionFailedWindow.ViewModel
{
    public interface ITransactionFailedViewModel : IViewModel
    {
        Image ProductImage { get; }
        List<Sprite> Products { get; }
        TextMeshProUGUI CrystalCountText { get; }
        Button OkButton { get; }
    }
}
