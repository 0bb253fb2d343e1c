/*
 * Holds the drawing layout of a zone item: position, size, shape, rotation and colour, each
 * raising change notifications through SetValue. Equality and hashing cover all six values.
 * DeepClone produces a separate instance with the same values, set inside a BeginInit/EndInit
 * pair.
 */
using CyroRex.Data;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class ZoneItemMeta : DomainObject, IDeepCloneable<ZoneItemMeta>
    {
        #region Ctors
        
        public ZoneItemMeta() : base(validator)
        {
        }

        #endregion
        
        #region Properties
        
        public Coordinates Position
        {
            get { return position; }
            set { SetValue(ref position, value, nameof(Position)); }
        }

        public decimal Width
        {
            get { return width; }
            set { SetValue(ref width, value, nameof(Width)); }
        }

        public decimal Height
        {
            get { return height; }
            set { SetValue(ref height, value, nameof(Height)); }
        }

        public ZoneItemShape Shape
        {
            get { return shape; }
            set { SetValue(ref shape, value, nameof(Shape)); }
        }

        public int Rotation
        {
            get { return rotation; }
            set { SetValue(ref rotation, value, nameof(Rotation)); }
        }

        public string Color
        {
            get { return color; }
            set { SetValue(ref color, value, nameof(Color)); }
        }

        #endregion
        
        #region Overrides of Object
        
        public override bool Equals(object obj) => Equals(obj as ZoneItemMeta);

        /// <summary>
        /// Returns true on reference identity before comparing fields, and a null other is unequal.
        /// </summary>
        public bool Equals(ZoneItemMeta other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            
            // Position, sizes, shape and rotation use their own Equals. Decimal equality compares
            // values, not scale, so a width of 1.0 equals one of 1.00. Color uses ordinal string
            // equality, under which two null colours match.
            if (other != null
                && this.Position.Equals(other.Position)
                && this.Width.Equals(other.Width)
                && this.Height.Equals(other.Height)
                && this.Shape.Equals(other.Shape)
                && this.Rotation.Equals(other.Rotation)
                && string.Equals(this.Color, other.Color))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Folds each field's hash into a running value with a multiply and an XOR. The arithmetic
        /// is unchecked, so overflow wraps. The fields are the same six that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = (int) 2166136261;
                hash = hash * 16777619 ^ this.position.GetHashCode();
                hash = hash * 16777619 ^ this.width.GetHashCode();
                hash = hash * 16777619 ^ this.height.GetHashCode();
                hash = hash * 16777619 ^ this.shape.GetHashCode();
                hash = hash * 16777619 ^ this.rotation.GetHashCode();
                hash = hash * 16777619 ^ color?.GetHashCode() ?? 0;
                return hash;
            }
        }

        #endregion

        #region Fields
        
        private static readonly ZoneItemMetaValidator validator = new ZoneItemMetaValidator();

        private Coordinates position;
        private decimal width;
        private decimal height;
        private ZoneItemShape shape;
        private int rotation;
        private string color;

        #endregion

        #region IDeepCloneable

        public ZoneItemMeta DeepClone()
        {
            var instance = new ZoneItemMeta();
            instance.BeginInit();
            // Position is assigned directly rather than cloned. The remaining fields are numbers,
            // an enum-like shape and a string.
            instance.Position = this.Position;
            instance.Width = this.Width;
            instance.Height = this.Height;
            instance.Shape = this.Shape;
            instance.Rotation = this.Rotation;
            instance.Color = this.Color;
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
