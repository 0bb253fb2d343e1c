/*
 * Keeps a number and its editable text in step for a view model: setting the text parses it into a
 * decimal, and setting the decimal reformats the text only when the current text no longer parses
 * to it. Either side can be mirrored to a property on another object. That property is read once
 * at setup, then followed through change events, and written back through reflection. Parsing
 * tries several cultures, and formatting uses the N format with MaxDecimalPlaces. A shared
 * validator reports unparsable text, too many decimals or out-of-range values, and changing
 * culture, places, limits or ZeroValue reformats the text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;

using CyroRex.Reflection.Helpers;
using CyroRex.PrismWpfApp.Core.Mvvm.Helpers;
using CyroRex.PrismWpfApp.Core.Validation;
using FluentValidation;

namespace CyroRex.PrismWpfApp.Core.Mvvm
{
    public class BindableNumber : ValidatableBindableBase
    {
        /// <summary>
        /// Holds a string that reads as "" when null or empty, so StringValue never hands out null.
        /// </summary>
        private struct NeverNullString
        {
            private string value;

            public NeverNullString(string value = null)
            {
                this.value = Normalize(value);
            }

            public static string Normalize(string value)
            {
                return string.IsNullOrEmpty(value) ? "" : value;
            }

            /// <summary>
            /// The getter normalizes too, because a default instance of the struct has a null field
            /// that no constructor has run on.
            /// </summary>
            public string Value { get => Normalize(value); set => this.value = Normalize(value); }
            public bool IsEmpty { get => string.IsNullOrEmpty(value); }

            public override string ToString()
            {
                return value;
            }

            public override bool Equals(object obj)
            {
                // Compares normalized values, so null and "" are equal, which matches the hash
                // taken from the normalized value below.
                return obj is NeverNullString ? Value == ((NeverNullString)obj).Value : false;
            }

            public override int GetHashCode()
            {
                return Value.GetHashCode();
            }

            /// <summary>
            /// Lets StringValue's getter return the struct directly as a normalized string.
            /// </summary>
            public static implicit operator string(NeverNullString s)
            {
                return s.Value;
            }

            public static explicit operator NeverNullString(string s)
            {
                return new NeverNullString(s);
            }
        }

        /// <summary>
        /// One shared validator instance serves every BindableNumber; its single rule on
        /// StringValue defers to the instance's own IsValid and reports that method's message.
        /// </summary>
        private class BindableNumberValidator : ValidatorBase<BindableNumber>
        {
            public static readonly BindableNumberValidator Instance = new BindableNumberValidator();

            public string ValidationMessage { get; set; } = "Hodnota nie je platné číslo.";

            public BindableNumberValidator() : base()
            {
                RuleFor(m => m.StringValue)
                    .Custom((value, context) =>
                    {
                        string validationMessage;

                        if (!context.InstanceToValidate.IsValid(out validationMessage))
                            context.AddFailure(validationMessage);
                    });
            }
        }

        /// <summary>
        /// Text shown for editing, kept normalized so it is never null.
        /// </summary>
        private BindableNumber.NeverNullString stringValue;

        /// <summary>
        /// Numeric value, stored only after rounding to MaxDecimalPlaces.
        /// </summary>
        private decimal numericValue;

        /// <summary>
        /// Culture tried first when parsing and used for formatting; null makes formatting use the
        /// current culture.
        /// </summary>
        private CultureInfo userCulture;
        /// <summary>
        /// Digits after the decimal point, used both to round NumericValue and as the N format
        /// precision; default 4.
        /// </summary>
        private int decimalPlaces = 4;
        private decimal? minValue;
        private decimal? maxValue;
        /// <summary>
        /// The default styles accept a sign, a decimal point and group separators, so the grouped
        /// text made by the N format parses back.
        /// </summary>
        private NumberStyles numberStyles = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;
        /// <summary>
        /// Text that stands for zero: it is shown instead of the formatted 0 and parsed as 0 when
        /// matched exactly; null turns this off.
        /// </summary>
        private string zeroValue;

        /// <summary>
        /// Raised with the rounded value after a change has been stored, the text refreshed and the
        /// bound property written.
        /// </summary>
        public event EventHandler<decimal> NumericValueChanged;

        private const string _decimalParentMustBeNonNull =
            "If decimalProperty is non-null, decimalPropertyParentObject must be non-null.";
        private const string _decimalPropertyTypeMustBeSupported =
            "decimalProperty.PropertyType must be of a supported type (decimal, double, long or int).";
        private const string _decimalPropertyMustNotBeIndexed =
            "decimalProperty must not be an indexed property.";
        private const string _stringParentMustBeNonNull =
            "If stringProperty is non-null, stringPropertyParentObject must be non-null.";
        private const string _stringPropertyTypeMustBeString =
            "stringProperty.PropertyType must be equal to typeof string.";
        private const string _stringPropertyMustNotBeIndexed =
            "stringProperty must not be an indexed property.";

        /// <summary>
        /// The cast picks the PropertyInfo overload over the expression one; with nothing bound,
        /// the text ends up as 0 in N4 format.
        /// </summary>
        public BindableNumber()
            : this(null, (PropertyInfo)null, null, null) { }

        /// <summary>
        /// Turns the lambda, such as () =&gt; Amount, into the PropertyInfo passed on.
        /// </summary>
        public BindableNumber(INotifyPropertyChanged decimalPropertyParentObject, Expression<Func<decimal>> decimalPropertyExpression)
            : this(decimalPropertyParentObject, ReflectionHelper.GetPropertyInfo(decimalPropertyExpression)) { }
        /// <summary>
        /// MaxDecimalPlaces is set only after binding, so the value loaded from the property was
        /// first rounded at the default 4 places.
        /// </summary>
        public BindableNumber(INotifyPropertyChanged decimalPropertyParentObject, Expression<Func<decimal>> decimalPropertyExpression, int decimalPlaces)
            : this(decimalPropertyParentObject, ReflectionHelper.GetPropertyInfo(decimalPropertyExpression))
        { MaxDecimalPlaces = decimalPlaces; }

        public BindableNumber(INotifyPropertyChanged decimalPropertyParentObject, PropertyInfo decimalProperty)
            : this(decimalPropertyParentObject, decimalProperty, null, null) { }

        public BindableNumber(INotifyPropertyChanged decimalPropertyParentObject, Expression<Func<decimal>> decimalPropertyExpression,
            INotifyPropertyChanged stringPropertyParentObject, Expression<Func<string>> stringPropertyExpression)
            : this(decimalPropertyParentObject, ReflectionHelper.GetPropertyInfo(decimalPropertyExpression), 
                stringPropertyParentObject, ReflectionHelper.GetPropertyInfo(stringPropertyExpression)) { }

        /// <summary>
        /// Checks each given property, binds it, then reformats. The decimal side is bound first so
        /// that the string side copies the loaded number's text instead of parsing its own. A null
        /// PropertyInfo leaves that side unbound, and its parent object is then ignored.
        /// </summary>
        public BindableNumber(INotifyPropertyChanged decimalPropertyParentObject, PropertyInfo decimalProperty,
            INotifyPropertyChanged stringPropertyParentObject, PropertyInfo stringProperty)
            : base(BindableNumberValidator.Instance)
        {
            if (decimalProperty != null)
            {
                if (decimalPropertyParentObject == null)
                    throw new ArgumentException(_decimalParentMustBeNonNull);
                // Only decimal, double, long and int are accepted, because NumericValue's setter
                // has a write branch for exactly these types.
                if (decimalProperty.PropertyType != typeof(decimal) && decimalProperty.PropertyType != typeof(double) &&
                    decimalProperty.PropertyType != typeof(long) && decimalProperty.PropertyType != typeof(int))
                    throw new ArgumentException(_decimalPropertyTypeMustBeSupported);
                // Indexed properties are refused, since values are read and written with no index
                // arguments.
                if (decimalProperty.GetIndexParameters().Length != 0)
                    throw new ArgumentException(_decimalPropertyMustNotBeIndexed);

                SetDecimalProperty(decimalPropertyParentObject, decimalProperty);
            }

            if (stringProperty != null)
            {
                if (stringPropertyParentObject == null)
                    throw new ArgumentException(_stringParentMustBeNonNull);
                if (stringProperty.PropertyType != typeof(string))
                    throw new ArgumentException(_stringPropertyTypeMustBeString);
                if (stringProperty.GetIndexParameters().Length != 0)
                    throw new ArgumentException(_stringPropertyMustNotBeIndexed);

                SetStringProperty(stringPropertyParentObject, stringProperty);
            }

            // With only a string property bound, the text read from it is parsed here and then
            // replaced by the formatted number, which is also written back. For example, "7" with
            // 4 places becomes "7.0000" under an English culture.
            RefreshStringValue();
        }

        /// <summary>
        /// Takes the handler variable by ref so the subscription lands in the caller's variable;
        /// the decimal property is then read with a null target.
        /// </summary>
        public BindableNumber(ref PropertyChangedEventHandler decimalPropertyChanged, PropertyInfo decimalProperty)
            : this(ref decimalPropertyChanged, decimalProperty, null, null) { }

        /// <summary>
        /// Same checks as the main constructor, but there is no parent object to check on the
        /// decimal side.
        /// </summary>
        public BindableNumber(ref PropertyChangedEventHandler decimalPropertyChanged, PropertyInfo decimalProperty,
            INotifyPropertyChanged stringPropertyParentObject, PropertyInfo stringProperty)
            : base(BindableNumberValidator.Instance)
        {
            if (decimalProperty != null)
            {
                if (decimalProperty.PropertyType != typeof(decimal) && decimalProperty.PropertyType != typeof(double) &&
                    decimalProperty.PropertyType != typeof(long) && decimalProperty.PropertyType != typeof(int))
                    throw new ArgumentException(_decimalPropertyTypeMustBeSupported);
                if (decimalProperty.GetIndexParameters().Length != 0)
                    throw new ArgumentException(_decimalPropertyMustNotBeIndexed);

                SetDecimalProperty(ref decimalPropertyChanged, decimalProperty);
            }

            if (stringProperty != null)
            {
                if (stringPropertyParentObject == null)
                    throw new ArgumentException(_stringParentMustBeNonNull);
                if (stringProperty.PropertyType != typeof(string))
                    throw new ArgumentException(_stringPropertyTypeMustBeString);
                if (stringProperty.GetIndexParameters().Length != 0)
                    throw new ArgumentException(_stringPropertyMustNotBeIndexed);

                SetStringProperty(stringPropertyParentObject, stringProperty);
            }

            RefreshStringValue();
        }

        /// <summary>
        /// Mirror of the previous variant, with the string side taken by ref and read with a null
        /// target.
        /// </summary>
        public BindableNumber(INotifyPropertyChanged decimalPropertyParentObject, PropertyInfo decimalProperty, 
            ref PropertyChangedEventHandler stringPropertyChanged, PropertyInfo stringProperty)
            : base(BindableNumberValidator.Instance)
        {
            if (decimalProperty != null)
            {
                if (decimalPropertyParentObject == null)
                    throw new ArgumentException(_decimalParentMustBeNonNull);
                if (decimalProperty.PropertyType != typeof(decimal) && decimalProperty.PropertyType != typeof(double) &&
                    decimalProperty.PropertyType != typeof(long) && decimalProperty.PropertyType != typeof(int))
                    throw new ArgumentException(_decimalPropertyTypeMustBeSupported);
                if (decimalProperty.GetIndexParameters().Length != 0)
                    throw new ArgumentException(_decimalPropertyMustNotBeIndexed);

                SetDecimalProperty(decimalPropertyParentObject, decimalProperty);
            }

            if (stringProperty != null)
            {
                if (stringProperty.PropertyType != typeof(string))
                    throw new ArgumentException(_stringPropertyTypeMustBeString);
                if (stringProperty.GetIndexParameters().Length != 0)
                    throw new ArgumentException(_stringPropertyMustNotBeIndexed);

                SetStringProperty(ref stringPropertyChanged, stringProperty);
            }

            RefreshStringValue();
        }

        public BindableNumber(ref PropertyChangedEventHandler decimalPropertyChanged, PropertyInfo decimalProperty,
            ref PropertyChangedEventHandler stringPropertyChanged, PropertyInfo stringProperty)
            : base(BindableNumberValidator.Instance)
        {
            if (decimalProperty != null)
            {
                if (decimalProperty.PropertyType != typeof(decimal) && decimalProperty.PropertyType != typeof(double) &&
                    decimalProperty.PropertyType != typeof(long) && decimalProperty.PropertyType != typeof(int))
                    throw new ArgumentException(_decimalPropertyTypeMustBeSupported);
                if (decimalProperty.GetIndexParameters().Length != 0)
                    throw new ArgumentException(_decimalPropertyMustNotBeIndexed);

                SetDecimalProperty(ref decimalPropertyChanged, decimalProperty);
            }

            if (stringProperty != null)
            {
                if (stringProperty.PropertyType != typeof(string))
                    throw new ArgumentException(_stringPropertyTypeMustBeString);
                if (stringProperty.GetIndexParameters().Length != 0)
                    throw new ArgumentException(_stringPropertyMustNotBeIndexed);

                SetStringProperty(ref stringPropertyChanged, stringProperty);
            }

            RefreshStringValue();
        }

        /// <summary>
        /// Each of these settings changes how the number is shown, so a change to any of them
        /// reformats the text; NumberStyles only affects parsing and is not listed.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

            switch (args.PropertyName)
            {
                case nameof(UserCulture):
                case nameof(MaxDecimalPlaces):
                case nameof(MaxValue):
                case nameof(MinValue):
                case nameof(ZeroValue):
                    RefreshStringValue();
                    break;
            }
        }

        /// <summary>
        /// Pulls the parent's new value when it reports the bound property, and Convert.ToDecimal
        /// covers all four accepted types. If rounding to MaxDecimalPlaces changes the value, the
        /// rounded value is written back to the parent, and that write's notification then finds
        /// NumericValue unchanged.
        /// </summary>
        private void DecimalPropertyParentObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (DecimalProperty == null)
                return;

            if (e.PropertyName == DecimalProperty.Name)
                NumericValue = Convert.ToDecimal(DecimalProperty.GetValue(DecimalPropertyParentObject, null));
        }

        /// <summary>
        /// Pulls new text from the parent, reading null as ""; the StringValue setter then parses
        /// it.
        /// </summary>
        private void StringPropertyParentObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (StringProperty == null)
                return;

            if (e.PropertyName == StringProperty.Name)
                StringValue = (string)StringProperty.GetValue(StringPropertyParentObject, null) ?? "";
        }

        /// <summary>
        /// Stays null with the ref-based constructors, where the property is read and written with
        /// a null target.
        /// </summary>
        public object DecimalPropertyParentObject { get; private set; }
        public PropertyInfo DecimalProperty { get; private set; }
        public object StringPropertyParentObject { get; private set; }
        public PropertyInfo StringProperty { get; private set; }

        public CultureInfo UserCulture 
        { 
            get => userCulture; 
            set => SetProperty(ref userCulture, value); 
        }

        public int MaxDecimalPlaces 
        { 
            get => decimalPlaces; 
            set => SetProperty(ref decimalPlaces, value); 
        }

        public decimal? MinValue 
        { 
            get => minValue; 
            set => SetProperty(ref minValue, value); 
        }

        public decimal? MaxValue 
        { 
            get => maxValue; 
            set => SetProperty(ref maxValue, value); 
        }

        public NumberStyles NumberStyles 
        { 
            get => numberStyles; 
            set => SetProperty(ref numberStyles, value); 
        }

        public string ZeroValue 
        { 
            get => zeroValue; 
            set => SetProperty(ref zeroValue, value); 
        }

        /// <summary>
        /// Only a real change is handled. NumericValue is updated before the text is written to
        /// StringProperty, because that update may replace StringValue with reformatted text.
        /// </summary>
        public string StringValue
        {
            get => stringValue;
            set
            {
                if (SetProperty(ref stringValue, (NeverNullString)value))
                {
                    decimal decimalValue;
                    // The result is ignored: a failed parse leaves 0, so unparsable text sets
                    // NumericValue to 0 while the text stays as typed for the validator to report.
                    TryParse(out decimalValue);
                    NumericValue = decimalValue;

                    if (StringProperty != null)
                        StringProperty.SetValue(StringPropertyParentObject, StringValue, null);
                }
            }
        }

        public decimal NumericValue
        {
            get => numericValue;
            set
            {
                decimal finalValue = value.RoundDownTo(MaxDecimalPlaces);

                if (SetProperty(ref numericValue, finalValue))
                {
                    decimal parsedNumericValue;
                    TryParse(out parsedNumericValue);

                    // The text is only replaced when it no longer means the stored number, so the
                    // user's typing survives. With 4 places, typed "1.23456" stores the rounded
                    // value, and the same rounding of its parse matches, so the text is kept and
                    // IsValid flags the extra digit. A value of 2 set from code over the text
                    // "1.5" differs, so the text becomes "2.0000".
                    if(parsedNumericValue.RoundDownTo(MaxDecimalPlaces) != numericValue)
                        RefreshStringValue();

                    if (DecimalProperty != null)
                    {
                        // Converts to the property's type. long and int go through Math.Round,
                        // whose default for decimal rounds midpoints to even, so 2.5 writes 2 and
                        // 3.5 writes 4.
                        if (DecimalProperty.PropertyType == typeof(decimal))
                            DecimalProperty.SetValue(DecimalPropertyParentObject, NumericValue, null);
                        else if (DecimalProperty.PropertyType == typeof(double))
                            DecimalProperty.SetValue(DecimalPropertyParentObject, (double)NumericValue, null);
                        else if (DecimalProperty.PropertyType == typeof(long))
                            DecimalProperty.SetValue(DecimalPropertyParentObject, (long)System.Math.Round(NumericValue), null);
                        else
                            DecimalProperty.SetValue(DecimalPropertyParentObject, (int)System.Math.Round(NumericValue), null);
                    }

                    // Passes finalValue, the rounded value that was stored.
                    NumericValueChanged?.Invoke(this, finalValue);
                }
            }
        }

        /// <summary>
        /// Runs the same checks as the validator and discards the message.
        /// </summary>
        public bool IsValid()
        {
            string validationMessage;
            return IsValid(out validationMessage);
        }

        /// <summary>
        /// Checks parsing, decimal places, minimum and maximum in that order, and the first failure
        /// sets the message. Places are counted on the parsed text because NumericValue is already
        /// rounded; the limits use NumericValue. For example, MinValue 10 with text "9.99" fails
        /// the minimum check.
        /// </summary>
        private bool IsValid(out string validationMessage)
        {
            decimal value = NumericValue;

            decimal parsedValue;
            if (!TryParse(out parsedValue))
            {
                validationMessage = "Hodnota nie je platné číslo.";

                return false;
            }

            if (parsedValue.GetDecimalPlaces() > MaxDecimalPlaces)
            {
                validationMessage = $"Maximálny povolený počet desatinných miest je {MaxDecimalPlaces}.";

                return false;
            }

            if (MinValue != null && value < MinValue)
            {
                validationMessage = $"Minimálna povolená hodnota je {MinValue}.";

                return false;
            }

            if (MaxValue != null && value > MaxValue)
            {
                validationMessage = $"Maximálna povolená hodnota je {MaxValue}.";

                return false;
            }

            validationMessage = null;

            return true;
        }

        /// <summary>
        /// Parses the current StringValue, not an argument.
        /// </summary>
        private bool TryParse(out decimal decimalValue)
        {
            string value = StringValue;

            // Exact, case-sensitive match only; since the text is never null, a null ZeroValue
            // never matches.
            if (value == ZeroValue)
            {
                decimalValue = 0;
                return true;
            }

            CultureInfo userCulture = UserCulture;
            NumberStyles numberStyles = NumberStyles;

            // Cultures are tried in order: the user culture if set, then the current culture, then
            // the UI culture, then the invariant culture. The first that parses wins, so "1,500"
            // may mean 1.5 or 1500 depending on which culture accepts it first.
            return (userCulture != null && decimal.TryParse(value, numberStyles, userCulture, out decimalValue)) ||
                decimal.TryParse(value, numberStyles, CultureInfo.CurrentCulture, out decimalValue) ||
                decimal.TryParse(value, numberStyles, CultureInfo.CurrentUICulture, out decimalValue) ||
                decimal.TryParse(value, numberStyles, CultureInfo.InvariantCulture, out decimalValue);
        }

        /// <summary>
        /// Assigns the text through the StringValue setter, which parses it back. The N format adds
        /// group separators and MaxDecimalPlaces digits, so 1234.5 with 4 places gives "1,234.5000"
        /// under an English culture.
        /// </summary>
        private void RefreshStringValue()
        {
            var finalValue = NumericValue == 0 && ZeroValue != null
                ? ZeroValue
                : NumericValue.ToString($"N{MaxDecimalPlaces}", UserCulture);

            StringValue = finalValue;
        }

        /// <summary>
        /// Stores the property and its parent before loading the value, because the NumericValue
        /// setter writes back through both; the handler is attached after the initial load.
        /// </summary>
        private void SetDecimalProperty(INotifyPropertyChanged decimalPropertyParentObject, PropertyInfo decimalProperty)
        {
            DecimalProperty = decimalProperty;
            DecimalPropertyParentObject = decimalPropertyParentObject;
            NumericValue = Convert.ToDecimal(DecimalProperty.GetValue(DecimalPropertyParentObject, null));

            decimalPropertyParentObject.PropertyChanged += DecimalPropertyParentObject_PropertyChanged;
        }

        /// <summary>
        /// Null-target variant for a property read without an instance; the handler is added to the
        /// caller's delegate variable through ref.
        /// </summary>
        private void SetDecimalProperty(ref PropertyChangedEventHandler decimalPropertyChanged, PropertyInfo decimalProperty)
        {
            DecimalProperty = decimalProperty;
            NumericValue = Convert.ToDecimal(DecimalProperty.GetValue(null, null));

            decimalPropertyChanged += DecimalPropertyParentObject_PropertyChanged;
        }

        /// <summary>
        /// Stores both the property and its parent before syncing, because the StringValue setter
        /// writes back through them.
        /// </summary>
        private void SetStringProperty(INotifyPropertyChanged stringPropertyParentObject, PropertyInfo stringProperty)
        {
            StringProperty = stringProperty;
            StringPropertyParentObject = stringPropertyParentObject;
            // With a decimal property, the loaded number is kept and its text is written to the
            // string property; otherwise setting StringValue here parses the text.
            if (DecimalProperty != null)
                StringProperty.SetValue(StringPropertyParentObject, StringValue, null);
            else
                StringValue = (string)StringProperty.GetValue(StringPropertyParentObject, null) ?? "";

            stringPropertyParentObject.PropertyChanged += StringPropertyParentObject_PropertyChanged;
        }

        /// <summary>
        /// Null-target variant of the method above, subscribing through the ref delegate.
        /// </summary>
        private void SetStringProperty(ref PropertyChangedEventHandler stringPropertyChanged, PropertyInfo stringProperty)
        {
            StringProperty = stringProperty;
            if (DecimalProperty != null)
                StringProperty.SetValue(null, StringValue, null);
            else
                StringValue = (string)StringProperty.GetValue(null, null) ?? "";

            stringPropertyChanged += StringPropertyParentObject_PropertyChanged;
        }

        /// <summary>
        /// Shows both sides, for example "1.5 (1.5000)".
        /// </summary>
        public override string ToString() =>
            $"{NumericValue} ({StringValue})";
    }
}
