/*
 * View-model contract for the addressable problems window. It exposes a list of per-content view
 * data, header and body images and texts, two spider images, retry and confirm buttons, and a
 * loading bar with its fill image. It also gives the body text RectTransform with big and small
 * example transforms.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.WindowViewData;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.AdressableProblemsWindow.ViewModel
{
    public interface IAddressableProblemsViewModel : IViewModel
    {
        List<AddressableWindowViewData> WindowContentData { get; }
        Image HeaderImage { get; }
        Image BodyDecorationImage { get; }
        Image LongSpiderImage { get; }
        Image ShortSpiderImage { get; }
        TextMeshProUGUI HeaderText { get; }
        TextMeshProUGUI BodyText { get; }
        Button RetryButton { get; }
        Button ConfirmButton { get; }
        Image LoadingProgressBar { get; }
        Image ProgressBarFill { get; }
        RectTransform BodyTextRectTransform { get; }
        RectTransform BigBodyTextExample { get; }
        RectTransform SmallBodyTextExample { get; }
    }
}
