/*
 * Initialized with a valid charge count; the click handler returns an awaitable UniTask.
 */
using Cysharp.Threading.Tasks;

namespace UI.Spine_Elements.AnimatedRoyalElement.Controller
{
    public interface IAnimatedRoyalElementController
    {
        void Initialize(int validChargesCount);
        UniTask OnButtonClicked();
    }
}
