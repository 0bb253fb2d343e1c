/*
 * Exposes a StockContextDeleteOptions flags value as one bool property per flag, so a view can
 * bind a checkbox to each flag. Each getter tests its own bit in Model, and each setter changes
 * only that bit through Set before raising change notification for that property alone. Clear
 * resets every bit and then notifies all properties at once.
 */
using CyroRex.Portos.Link.Common.ViewModels;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Services;

namespace CyroRex.Portos.Link.ExportModules.Plus.ViewModels
{
    public class StockContextDeleteOptionsViewModel : ViewModelBase
    {
        public bool ArticleCategories
        {
            get { return Model.HasFlag(StockContextDeleteOptions.ArticleCategories); }
            set
            {
                Set(StockContextDeleteOptions.ArticleCategories, value);
                RaisePropertyChanged("ArticleCategories");
            }
        }

        public bool Companies
        {
            get { return Model.HasFlag(StockContextDeleteOptions.Companies); }
            set
            {
                Set(StockContextDeleteOptions.Companies, value);
                RaisePropertyChanged("Companies");
            }
        }

        public bool OrderEndpoints
        {
            get { return Model.HasFlag(StockContextDeleteOptions.OrderEndpoints); }
            set
            {
                Set(StockContextDeleteOptions.OrderEndpoints, value);
                RaisePropertyChanged("OrderEndpoints");
            }
        }

        public bool Plus
        {
            get { return Model.HasFlag(StockContextDeleteOptions.Plus); }
            set
            {
                Set(StockContextDeleteOptions.Plus, value);
                RaisePropertyChanged("Plus");
            }
        }

        public bool Stocks
        {
            get { return Model.HasFlag(StockContextDeleteOptions.Stocks); }
            set
            {
                Set(StockContextDeleteOptions.Stocks, value);
                RaisePropertyChanged("Stocks");
            }
        }

        public bool Vats
        {
            get { return Model.HasFlag(StockContextDeleteOptions.Vats); }
            set
            {
                Set(StockContextDeleteOptions.Vats, value);
                RaisePropertyChanged("Vats");
            }
        }

        /// <summary>
        /// Starts as the enum's zero value and changes only through the flag setters or Clear.
        /// </summary>
        public StockContextDeleteOptions Model { get; private set; }

        public void Clear()
        {
            Model = StockContextDeleteOptions.None;
            // Model's setter raises no notification itself, so every flag property must be
            // re-notified after the reset.
            RaiseAllPropertiesChanged();
        }

        private void Set(StockContextDeleteOptions flag, bool value)
        {
            // Example: with Model = Plus|Stocks, Set(Stocks, false) applies &= ~Stocks and leaves
            // Plus; Set(Plus, true) then leaves Model unchanged, because OR-ing a bit that is
            // already set has no effect.
            if (value)
                Model |= flag;
            else
                Model &= ~flag;
        }
    }
}
