/*
 * Supplies login and menu models, creating a new instance on every property read.
 */
using CyroRex.Portos.Link.Infrastructure.ViewModels;

namespace CyroRex.Portos.Link.Modules.UIModule.Mocks
{
    public class MainViewModelMock : IMainViewModel
    {
        public ILoginViewModel Auth => new LoginViewModelMock();
        public IMenuViewModel Menu => new MenuViewModelMock();
    }
}
