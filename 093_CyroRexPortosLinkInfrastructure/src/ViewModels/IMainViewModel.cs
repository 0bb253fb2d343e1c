/*
 * Top-level view model exposing the login and menu view models.
 */
namespace CyroRex.Portos.Link.Infrastructure.ViewModels
{
    public interface IMainViewModel
    {
        ILoginViewModel Auth { get; }

        IMenuViewModel Menu { get; }
    }
}
