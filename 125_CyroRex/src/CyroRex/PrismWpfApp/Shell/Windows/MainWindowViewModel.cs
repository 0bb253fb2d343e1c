/*
 * View model behind the main window. It holds the window title, the snackbar queue, the drawers
 * and three providers the shell binds to: navigation, selection and title. Navigation and title
 * start as the app menu provider. A view in the region named "ContentRegion" replaces them when it
 * reports its own, and removal restores the menu provider, or null for selection. On closing, a
 * cancellable preview event is published. On closed, settings are saved through an event and then
 * ApplicationClosingEvent is published.
 */
using Microsoft.Extensions.Logging;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Events;
using CyroRex.PrismWpfApp.Abstractions.Services.Drawers;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Navigation;
using CyroRex.PrismWpfApp.Core.Navigation.RegionContentInfoAware;
using System;
using System.ComponentModel;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using MaterialDesignThemes.Wpf;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Shell.Windows;

sealed class MainWindowViewModel : ViewModelBase, IAppNavigationInfoAware
{
    private readonly IAppSettings appSettings;
    private readonly IAppMenuNavigationInfoProvider appMenuNavigationInfoProvider;
    private readonly IEventAggregator eventAggregator;
    private ISupportNavigationInfo navigationInfoProvider;
    private ISupportSelection selectionProvider;
    private ISupportTitle titleProvider;
    private string windowTitle;
    /// <summary>
    /// Set once the asynchronous preview finished without a cancel; it lets the repeated Close skip
    /// the preview. Nothing resets it.
    /// </summary>
    private bool closingConfirmed;

    public MainWindowViewModel(
        IWindowTitleProvider windowTitleProvider,
        IAppSettings appSettings,
        IEventAggregator eventAggregator,
        ISnackbarMessageQueue messageQueue,
        IAppMenuNavigationInfoProvider appMenuNavigationInfoProvider,
        IDrawersState drawers) : base(validator: null)
    {
        this.eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
        MessageQueue = messageQueue ?? throw new ArgumentNullException(nameof(messageQueue));
        this.appMenuNavigationInfoProvider = appMenuNavigationInfoProvider ?? throw new ArgumentNullException(nameof(appMenuNavigationInfoProvider));
        this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));

        // Read once; later changes in the title provider do not reach WindowTitle.
        windowTitle = windowTitleProvider.Title;
        ApplicationClosingCommand = new DelegateCommand<CancelEventArgs>(OnApplicationClosing);
        ApplicationClosedCommand = new DelegateCommand<EventArgs>(OnApplicationClosed);
        OpenApplicationMenuCommand = new DelegateCommand(OnOpenApplicationMenu);
        Drawers = drawers ?? throw new ArgumentNullException(nameof(drawers));

        // The shell shows the menu's title and command until a content view supplies its own
        // providers.
        TitleProvider = this.appMenuNavigationInfoProvider;
        AppNavigationInfoProvider = this.appMenuNavigationInfoProvider;
    }

    public ISupportNavigationInfo AppNavigationInfoProvider
    {
        get => navigationInfoProvider;
        private set => SetProperty(ref navigationInfoProvider, value);
    }

    public ISupportSelection SelectionProvider
    {
        get => selectionProvider;
        private set => SetProperty(ref selectionProvider, value);
    }

    public ISupportTitle TitleProvider
    {
        get => titleProvider;
        private set => SetProperty(ref titleProvider, value);
    }

    public string WindowTitle
    {
        get => windowTitle;
        set => SetProperty(ref windowTitle, value);
    }

    public ISnackbarMessageQueue MessageQueue { get; }

    public IDrawersState Drawers { get; }
    
    public DelegateCommand<CancelEventArgs> ApplicationClosingCommand { get; }

    public DelegateCommand<EventArgs> ApplicationClosedCommand { get; }

    public DelegateCommand OpenApplicationMenuCommand { get; }

    /// <summary>
    /// async void: if PublishAsync does not complete synchronously, the close is held and the main
    /// window is closed again once no subscriber canceled it. ConfigureAwait(true) keeps the work
    /// on the UI thread.
    /// </summary>
    async void OnApplicationClosing(CancelEventArgs args)
    {
        // On the repeated close, args is left untouched, so the window closes without publishing
        // the preview again.
        if (closingConfirmed) return;

        var eventArgs = new PreviewApplicationClosingEventArgs();

        var publishing = eventAggregator.GetEvent<PreviewApplicationClosingEvent>()
                                        .PublishAsync(eventArgs);
        // Must be captured before the await, because afterwards the task is always complete.
        var completedSynchronously = publishing.IsCompleted;
        // Set before awaiting, so that if the await yields, WPF reads Cancel as true when the
        // handler returns and keeps the window open.
        args.Cancel = true;

        await publishing.ConfigureAwait(true);

        if (completedSynchronously)
        {
            // In the synchronous case the continuation ran inline before the handler returned, so
            // WPF still sees this value.
            args.Cancel = eventArgs.IsClosingCanceled;
        }
        else if (!eventArgs.IsClosingCanceled)
        {
            // The flag must be set before Close, because Close raises Closing again and re-enters
            // this method.
            closingConfirmed = true;
            System.Windows.Application.Current?.MainWindow?.Close();
        }
    }

    void OnApplicationClosed(EventArgs args)
    {
        // Settings are saved before ApplicationClosingEvent goes out.
        RaiseSaveSettingsOnAppClosingEvent();
        eventAggregator.Publish<ApplicationClosingEvent>();
    }

    void RaiseSaveSettingsOnAppClosingEvent()
    {
        // Subscribers receive the patch inside the event args. Apply runs only after Publish
        // returns, so their additions are applied together.
        var settingsPatch = appSettings.CreatePatch();
        var e = new SaveSettingsOnAppClosingEventArgs(settingsPatch);

        eventAggregator.Publish<SaveSettingsOnAppClosingEvent, SaveSettingsOnAppClosingEventArgs>(e);
        settingsPatch.Apply();
    }

    void OnOpenApplicationMenu()
    {
        // Only runs while the current navigation provider is the app menu's; a content view's
        // provider is not invoked here.
        if (AppNavigationInfoProvider is IAppMenuNavigationInfoProvider) AppNavigationInfoProvider.NavigationCommand?.Execute(null);
    }

    public void NavigationProviderAdded(IRegion region, ISupportNavigationInfo provider)
    {
        if (region is null) throw new ArgumentNullException(nameof(region));
        if (provider is null) throw new ArgumentNullException(nameof(provider));
        // Providers from any other region are ignored.
        if (region.Name != "ContentRegion") return;

        AppNavigationInfoProvider = provider;
    }

    public void NavigationProviderRemoved(IRegion region, ISupportNavigationInfo provider)
    {
        if (region is null) throw new ArgumentNullException(nameof(region));
        if (provider is null) throw new ArgumentNullException(nameof(provider));
        if (region.Name != "ContentRegion") return;

        // There is no check that the removed provider is the current one; any removal in
        // ContentRegion resets to the menu provider.
        AppNavigationInfoProvider = appMenuNavigationInfoProvider;
    }

    public void SelectionProviderAdded(IRegion region, ISupportSelection provider)
    {
        if (region is null) throw new ArgumentNullException(nameof(region));
        if (provider is null) throw new ArgumentNullException(nameof(provider));
        if (region.Name != "ContentRegion") return;

        SelectionProvider = provider;
    }

    public void SelectionProviderRemoved(IRegion region, ISupportSelection provider)
    {
        if (region is null) throw new ArgumentNullException(nameof(region));
        if (provider is null) throw new ArgumentNullException(nameof(provider));
        if (region.Name != "ContentRegion") return;

        // Selection has no default provider, so bindings see null until a content view supplies
        // one.
        SelectionProvider = null;
    }

    public void TitleProviderAdded(IRegion region, ISupportTitle provider)
    {
        if (region is null) throw new ArgumentNullException(nameof(region));
        if (provider is null) throw new ArgumentNullException(nameof(provider));
        if (region.Name != "ContentRegion") return;

        TitleProvider = provider;
    }

    public void TitleProviderRemoved(IRegion region, ISupportTitle provider)
    {
        if (region is null) throw new ArgumentNullException(nameof(region));
        if (provider is null) throw new ArgumentNullException(nameof(provider));
        if (region.Name != "ContentRegion") return;

        // As with navigation, the title falls back to the app menu provider.
        TitleProvider = appMenuNavigationInfoProvider;
    }
}
