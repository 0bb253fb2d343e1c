using CyroRex.PrismWpfApp.Core.Validation;

using Prism.Regions;

using System.Diagnostics;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Core.Mvvm;

public abstract class ViewModelBase
    : ValidatableBindableBase
    , IConfirmNavigationRequest
    , INavigationAware
    , IJournalAware
{
    public ViewModelBase(IValidator? validator = null)
        : base(validator)
    {
    }

    async void IConfirmNavigationRequest.ConfirmNavigationRequest(NavigationContext navigationContext,
        Action<bool> continuationCallback)
    {
        bool result;
        try
        {
            result = await ConfirmNavigationRequestAsync(navigationContext).ConfigureAwait(true);
        }
        catch (Exception e)
        {
#if DEBUG
            Debug.WriteLine(e);
#else
                        // Swallow
#endif
            result = false;
        }
        continuationCallback(result);
    }

    protected virtual Task<bool> ConfirmNavigationRequestAsync(NavigationContext navigationContext)
    {
        return Task.FromResult(true);
    }

    public virtual bool IsNavigationTarget(NavigationContext navigationContext) => true;

    public virtual void OnNavigatedFrom(NavigationContext navigationContext)
    {
        // Do nothing
    }

    public virtual void OnNavigatedTo(NavigationContext navigationContext)
    {
        // Do nothing
    }

    public virtual bool PersistInHistory() => true;
}
