/*
 * Adds a fluent wrapper that registers a command on a composite command and returns that same
 * composite for chaining.
 */
using System.Windows.Input;

namespace Prism.Commands
{
    public static class CompositeCommandExtensions
    {
        public static CompositeCommand AddCommand(this CompositeCommand self, ICommand command)
        {
            self.RegisterCommand(command);

            return self;
        }
    }
}
