/*
 * Supplies one menu item whose properties all return fixed values: an active item with sort hint
 * zero.
 */
using CyroRex.Portos.Link.Infrastructure.Models;

namespace CyroRex.Portos.Link.Modules.UIModule.Mocks
{
    public class MenuItemMock : IMenuItem
    {
        public string Title => "Menu item title";
        public string Description => "This is menu item description.";
        /// <summary>
        /// An empty string, not null.
        /// </summary>
        public string TargetViewName => "";
        public int SortHint => 0;
        public bool IsActive => true;
    }
}
