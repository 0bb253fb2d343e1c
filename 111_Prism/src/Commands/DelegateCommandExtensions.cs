/*
 * Lets a delegate command re-raise its can-execute notification when an observed object reports
 * changed errors, a changed property or a changing property. Each method returns the same command
 * so calls can be chained.
 */
using System.ComponentModel;

namespace Prism.Commands
{
    public static class DelegateCommandExtensions
    {
        public static TCommand ObservesErrorsChanged<TCommand>(this TCommand self, INotifyDataErrorInfo notifyDataErrorInfo)
            where TCommand : DelegateCommandBase
        {
            // The lambda captures the command, so the observed object keeps a reference to it, and
            // no unsubscribe path is offered here.
            notifyDataErrorInfo.ErrorsChanged += (s, e) => self.RaiseCanExecuteChanged();

            return self;
        }

        public static TCommand ObservesPropertyChanged<TCommand>(this TCommand self, INotifyPropertyChanged notifyPropertyChanged, string? propertyName = null)
            where TCommand : DelegateCommandBase
        {
            notifyPropertyChanged.PropertyChanged += (s, e) =>
            {
                // A null name means every notification triggers a re-query. Otherwise only an
                // exact match does: with "Age", a change to "Name" is ignored.
                if (propertyName == null || propertyName == e.PropertyName)
                {
                    self.RaiseCanExecuteChanged();
                }
            };

            return self;
        }

        public static TCommand ObservesPropertyChanging<TCommand>(this TCommand self, INotifyPropertyChanging notifyPropertyChanging, string? propertyName = null)
         where TCommand : DelegateCommandBase
        {
            // Uses the same name filter as the changed variant, but is driven by the changing
            // event instead.
            notifyPropertyChanging.PropertyChanging += (s, e) =>
            {
                if (propertyName == null || propertyName == e.PropertyName)
                {
                    self.RaiseCanExecuteChanged();
                }
            };

            return self;
        }
    }
}
