/*
 * Base view model whose NavigationCommand goes back in the region navigation journal. The journal
 * is taken from the navigation context in OnNavigatedTo and dropped in OnNavigatedFrom, so going
 * back works only between those two calls; at any other time NavigateBack does nothing. The icon
 * and tooltip default to a back arrow and its label, and derived classes may change them.
 */
using System.Windows.Input;
using MaterialDesignThemes.Wpf;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

using CyroRex.PrismWpfApp.Core.Navigation;
using CyroRex.PrismWpfApp.Core.Validation;

namespace CyroRex.PrismWpfApp.Core.Mvvm
{
    public abstract class JournalNavigationActiveAwareViewModelBase : ActiveAwareViewModelBase, ISupportNavigationInfo
    {
        private IRegionNavigationJournal navigationJournal;
        private string navigationIconTooltip;
        private PackIconKind navigationIcon;

        /// <summary>
        /// Passes the optional validator to the base and builds the command once; the command has
        /// no can-execute check.
        /// </summary>
        public JournalNavigationActiveAwareViewModelBase(IValidator validator = null)
            : base(validator)
        {
            NavigationCommand = new DelegateCommand(() => NavigateBack());

            navigationIconTooltip = "Späť";
            navigationIcon = PackIconKind.ArrowBack;
        }

        public ICommand NavigationCommand { get; }

        public PackIconKind NavigationIcon 
        { 
            get => navigationIcon; 
            protected set => SetProperty(ref navigationIcon, value); 
        }
        
        public string NavigationIconTooltip 
        { 
            get => navigationIconTooltip; 
            protected set => SetProperty(ref navigationIconTooltip, value); 
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            navigationJournal = navigationContext.NavigationService.Journal;
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);

            navigationJournal = null;
        }
        
        protected void NavigateBack()
        {
            navigationJournal?.GoBack();
        }
    }
}
