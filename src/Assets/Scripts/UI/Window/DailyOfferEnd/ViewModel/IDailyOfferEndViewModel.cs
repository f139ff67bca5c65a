/*
 * View contract exposing only the Daily Offer End window's Gotcha button.
 */
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.DailyOfferEnd.ViewModel
{
    public interface IDailyOfferEndViewModel : IViewModel
    {
        Button GotchaButton { get; }
    }
}
