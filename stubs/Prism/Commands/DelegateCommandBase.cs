// Stand-in for the unserved package Prism (Prism.Core): only the members this project calls.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>Base of the delegate commands: raises CanExecuteChanged on the context it was made on.</summary>
    public abstract class DelegateCommandBase : ICommand, IActiveAware
    {
        private readonly SynchronizationContext synchronizationContext;
        private bool isActive;

        protected DelegateCommandBase()
        {
            synchronizationContext = SynchronizationContext.Current;
        }

        public event EventHandler CanExecuteChanged;

        public event EventHandler IsActiveChanged;

        public bool IsActive
        {
            get => isActive;
            set
            {
                if (isActive == value)
                    return;
                isActive = value;
                IsActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void RaiseCanExecuteChanged() => OnCanExecuteChanged();

        protected virtual void OnCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler == null)
                return;
            if (synchronizationContext != null && synchronizationContext != SynchronizationContext.Current)
                synchronizationContext.Post(_ => handler(this, EventArgs.Empty), null);
            else
                handler(this, EventArgs.Empty);
        }

        void ICommand.Execute(object parameter) => Execute(parameter);

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);

        protected abstract void Execute(object parameter);

        protected abstract bool CanExecute(object parameter);

        /// <summary>Raises CanExecuteChanged whenever the property named by the expression (a chain of properties) changes.</summary>
        protected internal void ObservesPropertyInternal<T>(Expression<Func<T>> propertyExpression)
        {
            // Observing the same property twice is accepted here; the library throws
            // ArgumentException for a property that is already observed.
            PropertyObserver.Observe(propertyExpression.Body, RaiseCanExecuteChanged);
        }
    }

    /// <summary>Follows a chain of properties (a.B.C) through INotifyPropertyChanged and calls back on any change along it.</summary>
    internal sealed class PropertyObserver
    {
        private readonly string[] names;
        private readonly Action onChanged;
        private readonly INotifyPropertyChanged[] owners;

        private PropertyObserver(object root, string[] names, Action onChanged)
        {
            this.names = names;
            this.onChanged = onChanged;
            owners = new INotifyPropertyChanged[names.Length];
            Subscribe(0, root);
        }

        public static void Observe(Expression body, Action onChanged)
        {
            var chain = new System.Collections.Generic.List<string>();
            var expression = body;
            while (expression is MemberExpression member)
            {
                if (member.Expression is ConstantExpression constant)
                {
                    // The first member reads a field of the closure (or a constant): that field's value is the root owner,
                    // unless the member is itself a property of the constant.
                    if (member.Member is System.Reflection.PropertyInfo)
                    {
                        chain.Insert(0, member.Member.Name);
                        new PropertyObserver(constant.Value, chain.ToArray(), onChanged);
                        return;
                    }
                    var root = ((System.Reflection.FieldInfo)member.Member).GetValue(constant.Value);
                    new PropertyObserver(root, chain.ToArray(), onChanged);
                    return;
                }
                chain.Insert(0, member.Member.Name);
                expression = member.Expression;
            }
            throw new NotSupportedException("The expression must be a chain of properties, e.g. () => Property or () => Owner.Property.");
        }

        private void Subscribe(int level, object owner)
        {
            for (var i = level; i < names.Length; i++)
            {
                if (owners[i] != null)
                {
                    owners[i].PropertyChanged -= OnPropertyChanged;
                    owners[i] = null;
                }
            }
            for (var i = level; i < names.Length && owner != null; i++)
            {
                // An owner without INotifyPropertyChanged is skipped silently here, where the
                // library throws InvalidOperationException.
                if (owner is INotifyPropertyChanged notifying)
                {
                    owners[i] = notifying;
                    notifying.PropertyChanged += OnPropertyChanged;
                }
                if (i + 1 < names.Length)
                    owner = owner.GetType().GetProperty(names[i])?.GetValue(owner);
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var level = Array.IndexOf(owners, sender as INotifyPropertyChanged);
            if (level < 0)
                return;
            if (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != names[level])
                return;
            if (level + 1 < names.Length)
                Subscribe(level + 1, sender.GetType().GetProperty(names[level])?.GetValue(sender));
            onChanged();
        }
    }
}
