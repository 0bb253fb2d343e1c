/*
 * View name constants; nameof makes each value its identifier text, so renaming a field also
 * changes the string.
 */
namespace CyroRex.Portos.Link.Infrastructure.Resources
{
    public class UIViewNames
    {
        public const string MenuView = nameof(MenuView);

        public const string LoginView = nameof(LoginView);

        public const string LogoutView = nameof(LogoutView);

        public const string ToolbarView = nameof(ToolbarView);
    }
}
