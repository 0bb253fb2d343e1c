/*
 * Keeps an in-memory list of menu items that callers add to and remove from, and hands out copies
 * of it on request.
 */
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Link.Modules.SharedServicesModule.Services
{
    internal sealed class MenuManager : IMenuManager
    {
        private readonly ICollection<IMenuItem> menuItems;
        public MenuManager()
        {
            this.menuItems = new List<IMenuItem>();
        }

        public void Add(IMenuItem item)
        {
            // The list allows duplicates, so adding the same item twice makes it appear twice.
            this.menuItems.Add(item);            
        }

        public void Remove(IMenuItem item)
        {
            // Removes only the first equal entry, and does nothing if the item is absent.
            this.menuItems.Remove(item);
        }

        public IReadOnlyCollection<IMenuItem> GetAll()
        {
            // Returns a new array, so later changes to the list do not affect a collection already
            // returned.
            return this.menuItems.ToArray();
        }
    }
}
