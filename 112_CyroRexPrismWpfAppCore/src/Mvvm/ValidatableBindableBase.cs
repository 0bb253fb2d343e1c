/*
 * Base for bindable objects that report validation errors through both IDataErrorInfo and
 * INotifyDataErrorInfo, backed by one ErrorContainer. Each property change first runs the optional
 * validator over the whole object and replaces the stored errors, then raises PropertyChanged, so
 * bindings see errors that are already updated. The Add, Clear and Set helpers change the
 * container and raise ErrorsChanged for the member paths involved. The ValidateOn helpers hook
 * child objects so that their change events re-run validation for one member.
 */
using CyroRex.PrismWpfApp.Core.Validation;
using Prism.Mvvm;
using System.Collections;
using System.ComponentModel;
using System.Collections.Specialized;

namespace CyroRex.PrismWpfApp.Core.Mvvm;

public abstract class ValidatableBindableBase : BindableBaseEx, IDataErrorInfo, INotifyDataErrorInfo
{
    private readonly ErrorContainer errors;

    public ValidatableBindableBase(IValidator? validator = null)
    {
        errors = new ErrorContainer();
        Validator = validator;
    }

    protected IValidator? Validator { get; }

    protected override void OnPropertyChanged(PropertyChangedEventArgs args)
    {
        // Called with no member, so every property change rewrites all stored errors, not just
        // those of the changed property.
        Validate();
        base.OnPropertyChanged(args);
    }

    protected bool Validate(string? memberName = null)
    {
        if (Validator is null)
        {
            // With no validator nothing is checked and the stored errors are left as they are.
            return false;
        }

        var errors = Validator.Validate(this, memberName).Errors;
        // A null or empty member name means full validation, which replaces every stored error;
        // otherwise only that member's errors are swapped.
        if (string.IsNullOrEmpty(memberName))
        {
            return SetErrors(errors);
        }
        else
        {
            return SetErrorsForMember(memberName, errors);
        }
    }

    protected void ValidateOnChange(INotifyPropertyChanged property, string? propertyName)
    {
        // The handler is not removed anywhere here, so validation re-runs for as long as the child
        // raises the event.
        property.PropertyChanged += (s, e) =>
        {
            Validate(propertyName);
        };
    }

    protected void ValidateOnCollectionChange(INotifyCollectionChanged property, string? propertyName)
    {
        property.CollectionChanged += (s, e) =>
        {
            Validate(propertyName);
        };
    }

    protected void ValidateOnErrorsChange(INotifyDataErrorInfo property, string? propertyName)
    {
        property.ErrorsChanged += (s, e) =>
        {
            Validate(propertyName);
        };
    }

    #region INotifyDataErrorInfo description implementation

    string IDataErrorInfo.Error => GetFirstErrorMessage();
    /// <summary>
    /// An empty string, not null, is returned when there is no error.
    /// </summary>
    string IDataErrorInfo.this[string memberName] => GetFirstErrorMessage(memberName);

    private string GetFirstErrorMessage(string? memberName = null)
    {
        var error = errors.FirstOrDefault(memberName);
        return error is null ? "" : GetErrorMessage(error);
    }

    protected virtual string GetErrorMessage(IMemberValidationError error)
    {
        if (error is null)
        {
            throw new ArgumentNullException(nameof(error));
        }

        return error.Message;
    }

    #endregion

    #region INotifyDataErrorInfo implementation

    public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

    public bool HasErrors => errors.Count > 0;

    IEnumerable INotifyDataErrorInfo.GetErrors(string? memberName)
    {
        return errors.GetAll(memberName).Select(GetErrorMessage);
    }

    protected bool AddError(IMemberValidationError error)
    {
        if (error is null)
        {
            throw new ArgumentNullException(nameof(error));
        }

        var hasAdded = errors.Add(error);
        if (hasAdded)
        {
            var args = new DataErrorsChangedEventArgs(error.MemberPath);
            ErrorsChanged?.Invoke(this, args);
        }
        return hasAdded;
    }

    protected bool AddErrors(params IMemberValidationError[]? errors)
    {
        if (errors is null || errors.Length == 0)
        {
            return false;
        }

        // Events fire once per distinct member path among the given errors, whenever at least one
        // error was added.
        var hasAdded = this.errors.Add(errors) > 0;
        if (hasAdded)
        {
            foreach (var memberPath in errors.Select(i => i.MemberPath).Distinct().ToArray())
            {
                RaiseErrorsChanged(memberPath);
            }
        }
        return hasAdded;
    }

    protected bool ClearErrorsForMember(string? memberName)
    {
        var cleared = errors.ClearForMember(memberName) > 0;
        if (cleared)
        {
            RaiseErrorsChanged(memberName);
        }
        return cleared;
    }

    protected bool ClearAllErrors()
    {
        // Member names are read before clearing, because afterwards the container has none left to
        // notify.
        var existingMemberPaths = errors.GetAllMemberNames();
        var cleared = errors.ClearAll() > 0;
        if (cleared)
        {
            foreach (var memberPath in existingMemberPaths)
            {
                RaiseErrorsChanged(memberPath);
            }
        }
        return cleared;
    }

    protected bool SetErrors(IReadOnlyCollection<IMemberValidationError> errors)
    {
        var existingMemberPaths = this.errors.GetAllMemberNames();
        var cleared = this.errors.ClearAll();
        var added = this.errors.Add(errors);
        var changed = cleared > 0 || added > 0;
        if (changed)
        {
            // Old and new paths are joined so members whose errors vanished are notified too; e.g.
            // old errors on A and new ones on B raise the event for both A and B.
            foreach (var memberPath in errors.GetMemberPaths().Union(existingMemberPaths).ToList())
            {
                RaiseErrorsChanged(memberPath);
            }
        }
        return changed;
    }

    #endregion

    protected bool SetErrorsForMember(string memberPath, IReadOnlyCollection<IMemberValidationError> errors)
    {
        // Returns true if anything was cleared or added, but raises only one event, for
        // memberPath.
        var cleared = this.errors.ClearForMember(memberPath);
        var added = this.errors.Add(errors);
        var changed = cleared > 0 || added > 0;
        if (changed)
        {
            RaiseErrorsChanged(memberPath);
        }
        return changed;
    }

    private void RaiseErrorsChanged(string? memberPath)
    {
        var args = new DataErrorsChangedEventArgs(memberPath);
        ErrorsChanged?.Invoke(this, args);
    }
}
