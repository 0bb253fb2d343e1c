/*
 * Holds the set of menu items; items are added and removed one at a time and read back together as
 * a read-only collection.
 */
using CyroRex.Portos.Link.Infrastructure.Models;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Infrastructure.Services
{
    public interface IMenuManager
    {
        void Add(IMenuItem item);

        void Remove(IMenuItem item);

        IReadOnlyCollection<IMenuItem> GetAll();
    }
}
