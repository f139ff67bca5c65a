/*
 * Base mediator contract; SetModel gives it the view model.
 */
namespace Assets.Scripts.UI.Window
{
    public interface IMediator
    {
        void SetModel(IViewModel viewModel);
    }
}
