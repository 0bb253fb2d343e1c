/*
 * Models a named zone that holds an observable collection of zone items. Each property raises
 * change notifications, and DeepClone copies the zone with cloned items.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CyroRex.Data;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class Zone : VersionableModel<string>, IDeepCloneable<Zone>
    {
        #region Ctors
        
        public Zone() : base(validator)
        {
            // Items is set inside a BeginInit/EndInit pair, as DeepClone also does when it fills
            // in a copy.
            this.BeginInit();
            this.Items = new ZoneItems();
            this.EndInit();
        }

        #endregion
        
        #region Properties
        
        [Key]
        public string Name
        {
            get { return name; }
            set { SetValue(ref name, value, nameof(Name)); }
        }

        public string DefaultFiscalName
        {
            get { return defaultFiscalName; }
            set { SetValue(ref defaultFiscalName, value, nameof(DefaultFiscalName)); }
        }

        public ZoneItems Items
        {
            get { return items; }
            set
            {
                // Assigning the same collection instance raises no notifications. Otherwise
                // PropertyChanging fires before the swap and PropertyChanged after it.
                if (value == this.items)
                {
                    return;
                }
                
                this.RaisePropertyChanging(nameof(Items));
                this.items = value;
                this.RaisePropertyChanged(nameof(Items));
            }
        }

        #endregion

        #region Public methods
        
        /// <summary>
        /// Matches items by name only and does not check IsTable, so a non-table item with that
        /// name also counts.
        /// </summary>
        public bool HasTableWithName(string tableName) => this.Items.Any(t => t.Name == tableName);

        #endregion
        
        #region ModelBase

        public override string GetId() => this.Name;

        #endregion

        #region Fields
        
        /// <summary>
        /// Static initialisers run in textual order, so this line must stay above Unspecified.
        /// Moved below it, Unspecified would be built while the validator is still null.
        /// </summary>
        private static readonly ZoneValidator validator = new ZoneValidator();

        public static Zone Unspecified { get; } = new Zone();

        private string name;
        private string defaultFiscalName;
        private ZoneItems items;

        #endregion

        #region IDeepCloneable

        public Zone DeepClone()
        {
            var instance = new Zone();
            instance.BeginInit();
            instance.Name             = this.Name;
            instance.DefaultFiscalName = this.DefaultFiscalName;
            // A null Items on the source stays null on the copy, replacing the empty collection
            // the constructor created.
            instance.Items            = this.Items?.DeepClone();
            instance.EndInit();
            return instance;
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }

        #endregion
    }
}
