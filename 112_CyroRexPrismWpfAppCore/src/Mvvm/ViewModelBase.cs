/*
 * Extends Prism's BindableBase with SetProperty overloads and SetModelProperty helpers, and adds a
 * view-model base that tracks whether it is active. Each SetProperty overload wraps its callbacks
 * and events into one parameterless Action and forwards to BindableBase.SetProperty, which assigns
 * the value, runs that Action and raises PropertyChanged only when the value differs. The
 * SetModelProperty overloads all funnel into the one taking an Action<T, T>. That overload reads
 * and writes a property on a separate model object through reflection and raises PropertyChanged
 * under the view-model's own property name.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using CyroRex.PrismWpfApp.Core.Validation;
using Prism.Mvvm;

namespace CyroRex.PrismWpfApp.Core.Mvvm;

/// <summary>
/// Base class for view-models supporting activation
/// </summary>
public abstract class ActiveAwareViewModelBase : ViewModelBase, Prism.IActiveAware
{
    /// <summary>
    /// Backing field for IsActive, written only through SetProperty so that changes are detected
    /// and reported.
    /// </summary>
    private bool isActive;

    /// <param name="validator">validator</param>
    public ActiveAwareViewModelBase(IValidator? validator = default) : base(validator)
    {
    }

    /// <summary>
    /// IActiveAware.IsActive
    /// </summary>
    public bool IsActive
    {
        get => isActive;
        // OnActiveChanged and IsActiveChanged are passed as the change callbacks, so subclasses
        // react through the override while outside listeners use the event, and assigning the
        // current value again triggers neither.
        set => this.SetProperty(ref isActive, value, OnActiveChanged, IsActiveChanged);
    }

    /// <summary>
    /// Called after IsActive changed
    /// </summary>
    /// <param name="isActive">is active</param>
    protected virtual void OnActiveChanged(bool isActive)
    {
    }

    /// <summary>
    /// IActiveAware.IsActiveChanged
    /// </summary>
    public event EventHandler? IsActiveChanged;
}

/// <summary>
/// Adds SetProperty overloads with typed callbacks and events, plus helpers that set a property on
/// a wrapped model object instead of a backing field.
/// </summary>
public abstract class BindableBaseEx : BindableBase
{
    /// <summary>
    /// Useful after many values change at once, such as when a whole model is replaced.
    /// </summary>
    protected void RaiseAllPropertiesChanged()
    {
        // An empty property name is the INotifyPropertyChanged convention for "all properties", so
        // WPF re-reads every binding on this object.
        RaisePropertyChanged(string.Empty);
    }

    /// <inheritdoc />
    protected bool SetProperty<T>(ref T storage, T value, EventHandler<T>? changedEventHandler, [CallerMemberName] string? propertyName = null)
    {
        // The lambda captures the new value, so the handler receives it with this object as
        // sender, and only if the base SetProperty found a change.
        Action raisePropertyChangedEvents = () => changedEventHandler?.Invoke(this, value);

        return SetProperty(ref storage, value, raisePropertyChangedEvents, propertyName);
    }

    /// <inheritdoc />
    protected bool SetProperty<T>(ref T storage, T value, EventHandler? changedEventHandler, [CallerMemberName] string? propertyName = null)
    {
        Action raisePropertyChangedEvents = () => changedEventHandler?.Invoke(this, EventArgs.Empty);

        return SetProperty(ref storage, value, raisePropertyChangedEvents, propertyName);
    }

    /// <inheritdoc />
    protected bool SetProperty<T>(ref T storage, T value, Action<T>? onChanged, [CallerMemberName] string? propertyName = null)
    {
        Action raisePropertyChangedEvents = () => onChanged?.Invoke(value);

        return SetProperty(ref storage, value, raisePropertyChangedEvents, propertyName);
    }

    /// <inheritdoc />
    protected bool SetProperty<T>(ref T storage, T value, Action<T, T> onChanged, [CallerMemberName] string? propertyName = null)
    {
        // Checked up front so a missing callback fails at the call, before storage is touched,
        // rather than being silently skipped.
        if (onChanged is null)
            throw new ArgumentNullException(nameof(onChanged));

        // Captured before the base call overwrites storage: with storage 3 and value 5, the
        // callback later receives (3, 5).
        T oldValue = storage;
        Action raisePropertyChangedEvents = () => onChanged?.Invoke(oldValue, value);

        return SetProperty(ref storage, value, raisePropertyChangedEvents, propertyName);
    }

    /// <inheritdoc />
    protected bool SetProperty<T>(ref T storage, T value, Action<T>? onChanged, EventHandler<T>? changedEventHandler, [CallerMemberName] string? propertyName = null)
    {
        // The callback runs before the event, so a subclass's own reaction is complete by the time
        // outside handlers run.
        Action raisePropertyChangedEvents = () =>
        {
            onChanged?.Invoke(value);
            changedEventHandler?.Invoke(this, value);
        };

        return SetProperty(ref storage, value, raisePropertyChangedEvents, propertyName);
    }

    /// <inheritdoc />
    protected bool SetProperty<T>(ref T storage, T value, Action<T>? onChanged, EventHandler? changedEventHandler, [CallerMemberName] string? propertyName = null)
    {
        Action raisePropertyChangedEvents = () =>
        {
            onChanged?.Invoke(value);
            changedEventHandler?.Invoke(this, EventArgs.Empty);
        };

        return SetProperty(ref storage, value, raisePropertyChangedEvents, propertyName);
    }

    /// <inheritdoc />
    protected bool SetProperty<T, TArgs>(ref T storage, T value, EventHandler<TArgs>? changedEventHandler, Func<T, T, TArgs> eventArgsFactory, [CallerMemberName] string? propertyName = null)
    {
        if (eventArgsFactory is null)
            throw new ArgumentNullException(nameof(eventArgsFactory));

        // Captured before assignment so the factory can build event arguments from both values. It
        // is called only on a real change, so no arguments are built for an unchanged value.
        T oldValue = storage;
        Action raisePropertyChangedEvents = () => changedEventHandler?.Invoke(this, eventArgsFactory(oldValue, value));

        return SetProperty(ref storage, value, raisePropertyChangedEvents, propertyName);
    }

    /// <inheritdoc />
    protected void SetModelProperty<TModel, T>(TModel model, Expression<Func<TModel, T>> propertyExpression, T value, [CallerMemberName] string? propertyName = null)
    {
        // default(EventHandler) selects the event-handler overload with no callbacks and no
        // comparer, so only the write and PropertyChanged happen.
        SetModelProperty(model, propertyExpression, value, default(EventHandler), default, default, propertyName);
    }

    /// <inheritdoc />
    protected void SetModelProperty<TModel, T>(TModel model, Expression<Func<TModel, T>> propertyExpression, T value, Action<T> onChanged, IEqualityComparer<T>? equalityComparer = default, [CallerMemberName] string? propertyName = null)
    {
        // Adapts the one-value callback to the two-value form by dropping the old value.
        SetModelProperty(model, propertyExpression, value, (T _, T newValue) => onChanged?.Invoke(newValue), equalityComparer, propertyName);
    }

    /// <inheritdoc />
    protected void SetModelProperty<TModel, T>(TModel model, Expression<Func<TModel, T>> propertyExpression, T value, Action onChanged, IEqualityComparer<T>? equalityComparer = default, [CallerMemberName] string? propertyName = null)
    {
        // The single-parameter lambda binds to the Action<T> overload, which in turn reaches the
        // Action<T, T> one.
        SetModelProperty(model, propertyExpression, value, _ => onChanged?.Invoke(), equalityComparer, propertyName);
    }

    /// <inheritdoc />
    protected void SetModelProperty<TModel, T>(TModel model, Expression<Func<TModel, T>> propertyExpression, T value, EventHandler? changedEventHandler, Action? onChanged = default, IEqualityComparer<T>? equalityComparer = default, [CallerMemberName] string? propertyName = null)
    {
        // Runs the plain callback first, then the event with EventArgs.Empty.
        SetModelProperty(model, propertyExpression, value, (newValue) => {
            onChanged?.Invoke();
            changedEventHandler?.Invoke(this, EventArgs.Empty);
        }
        , equalityComparer, propertyName);
    }

    /// <inheritdoc />
    protected void SetModelProperty<TModel, T>(TModel model, Expression<Func<TModel, T>> propertyExpression, T value, Action<T, T> onChanged, IEqualityComparer<T>? equalityComparer = default, [CallerMemberName] string? propertyName = null)
    {
        // A null model is ignored: nothing is written, no callback runs and PropertyChanged is not
        // raised.
        if (model is null)
            return;

        // The expression, for example m => m.Name, identifies which model property to read and
        // write.
        var propertyInfo = Reflection.Helpers.ReflectionHelper.GetPropertyInfo(propertyExpression);
        var oldValue = (T)propertyInfo.GetValue(model, null);

        // Without a comparer EqualityComparer<T>.Default is used. An equal value returns early, so
        // repeated assignments cause no callback and no notification.
        if ((equalityComparer ?? EqualityComparer<T>.Default).Equals(oldValue, value))
            return;

        propertyInfo.SetValue(model, value, null);

        // The callback runs after the model is written and before PropertyChanged, so it sees the
        // updated model.
        onChanged?.Invoke(oldValue, value);
        // propertyName defaults to the calling view-model property, not the model property, so
        // bindings to the view-model refresh.
        RaisePropertyChanged(propertyName);
    }

    /// <inheritdoc />
    protected void SetModelProperty<TModel, T, TArgs>(TModel model, Expression<Func<TModel, T>> propertyExpression, T value, EventHandler<TArgs>? changedEventHandler, Func<T, T, TArgs> eventArgsFactory, Action? onChanged = default, IEqualityComparer<T>? equalityComparer = default, [CallerMemberName] string? propertyName = null)
    {
        SetModelProperty(model, propertyExpression, value, (oldValue, newValue) => {
            onChanged?.Invoke();
            // The factory receives the old value and the value passed in, which is the value just
            // written to the model.
            var eventArgs = eventArgsFactory(oldValue, value);
            changedEventHandler?.Invoke(this, eventArgs);
        }
        , equalityComparer, propertyName);
    }
}
