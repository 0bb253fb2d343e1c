/*
 * Typed read and write helpers over Prism dialog parameters, each keyed by a constant from
 * DialogParametersKeyNames so the code opening a dialog and the dialog's view model look up the
 * same names. Each value has three helpers: a Set that adds it under its key and returns the same
 * parameters, a TryGet that reports whether it is present, and a Get that calls TryGet and throws
 * InvalidOperationException naming the key when it is absent. A value can only be read back with
 * the type it was written as.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Resources;

namespace Prism.Services.Dialogs
{
    using SelectOption = CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions.SelectOption;

    internal static class DialogParametersExtensions
    {
        /// <summary>
        /// The TryGet helpers go straight to TryGetValue without the null guard on self that Get
        /// and Set have, so a null self does not raise ArgumentNullException here.
        /// </summary>
        public static bool TryGetOptions<T>(this IDialogParameters self, out T options)
            => self.TryGetValue<T>(DialogParametersKeyNames.Options, out options);

        public static T GetOptions<T>(this IDialogParameters self)
        {
            if (self is null) throw new ArgumentNullException(nameof(self));
            if (self.TryGetOptions<T>(out var options))
            {
                return options;
            }
            throw new InvalidOperationException($"The parameter '{DialogParametersKeyNames.Options}' was not found in dialog parameters.");
        }

        /// <summary>
        /// Returning self lets calls chain, e.g.
        /// parameters.SetOptions(options).SetIsPassword(true), with both values added to one
        /// instance.
        /// </summary>
        public static IDialogParameters SetOptions<T>(this IDialogParameters self, T options)
        {
            if (self is null) throw new ArgumentNullException(nameof(self));
            self.Add(DialogParametersKeyNames.Options, options);
            return self;
        }

        /// <summary>
        /// The return value tells "never set" apart from "set to false", because isPassword is
        /// false in both cases.
        /// </summary>
        public static bool TryGetIsPassword(this IDialogParameters self, out bool isPassword)
            => self.TryGetValue<bool>(DialogParametersKeyNames.IsPassword, out isPassword);

        public static bool GetIsPassword(this IDialogParameters self)
        {
            if (self is null) throw new ArgumentNullException(nameof(self));
            if (self.TryGetIsPassword(out var isPassword))
            {
                return isPassword;
            }
            throw new InvalidOperationException($"The parameter '{DialogParametersKeyNames.IsPassword}' was not found in dialog parameters.");
        }

        public static IDialogParameters SetIsPassword(this IDialogParameters self, bool isPassword)
        {
            if (self is null) throw new ArgumentNullException(nameof(self));
            self.Add(DialogParametersKeyNames.IsPassword, isPassword);
            return self;
        }

        /// <summary>
        /// NotNullWhen(true) tells the compiler promptValue is non-null after a true result, which
        /// lets GetPromptValue return a non-nullable string.
        /// </summary>
        public static bool TryGetPromptValue(this IDialogParameters self, [NotNullWhen(true)] out string? promptValue)
            => self.TryGetValue<string>(DialogParametersKeyNames.PromptValue, out promptValue);

        public static string GetPromptValue(this IDialogParameters self)
        {
            if (self is null) throw new ArgumentNullException(nameof(self));
            if (self.TryGetPromptValue(out var promptValue))
            {
                return promptValue;
            }
            throw new InvalidOperationException($"The parameter '{DialogParametersKeyNames.PromptValue}' was not found in dialog parameters.");
        }

        public static IDialogParameters SetPromptValue(this IDialogParameters self, string promptValue)
        {
            if (self is null) throw new ArgumentNullException(nameof(self));
            self.Add(DialogParametersKeyNames.PromptValue, promptValue);
            return self;
        }

        /// <summary>
        /// The numeric prompt value is kept as decimal under its own key, apart from the text
        /// prompt value.
        /// </summary>
        public static bool TryGetNumericPromptValue(this IDialogParameters self, out decimal promptValue)
            => self.TryGetValue<decimal>(DialogParametersKeyNames.NumericPromptValue, out promptValue);

        public static decimal GetNumericPromptValue(this IDialogParameters self)
        {
            if (self is null) throw new ArgumentNullException(nameof(self));
            if (self.TryGetNumericPromptValue(out var promptValue))
            {
                return promptValue;
            }
            throw new InvalidOperationException($"The parameter '{DialogParametersKeyNames.NumericPromptValue}' was not found in dialog parameters.");
        }

        public static IDialogParameters SetNumericPromptValue(this IDialogParameters self, decimal promptValue)
        {
            if (self is null) throw new ArgumentNullException(nameof(self));
            self.Add(DialogParametersKeyNames.NumericPromptValue, promptValue);
            return self;
        }

        /// <summary>
        /// The read asks for SelectOption&lt;T&gt;, but SetSelectedOption accepts the non-generic
        /// SelectOption, so the caller must store a SelectOption&lt;T&gt; with the same T it later
        /// reads.
        /// </summary>
        public static bool TryGetSelectedOption<T>(this IDialogParameters self, [NotNullWhen(true)] out SelectOption<T>? selectedOption)
            => self.TryGetValue<SelectOption<T>>(DialogParametersKeyNames.SelectedOption, out selectedOption);

        public static SelectOption<T> GetSelectedOption<T>(this IDialogParameters self)
        {
            if (self is null) throw new ArgumentNullException(nameof(self));
            if (self.TryGetSelectedOption<T>(out var selectedOption))
            {
                return selectedOption;
            }
            throw new InvalidOperationException($"The parameter '{DialogParametersKeyNames.SelectedOption}' was not found in dialog parameters.");
        }
        
        public static IDialogParameters SetSelectedOption(this IDialogParameters self, SelectOption selectedOption)
        {
            if (self is null) throw new ArgumentNullException(nameof(self));
            self.Add(DialogParametersKeyNames.SelectedOption, selectedOption);
            return self;
        }

        /// <summary>
        /// This returns the options' values, not the options. For example, a stored array of
        /// SelectOption&lt;int&gt; with values 1 and 3 comes back as int[] { 1, 3 }.
        /// </summary>
        public static bool TryGetSelectedOptions<T>(this IDialogParameters self, [NotNullWhen(true)] out T[]? selectedOptions)
        {
            if (self.TryGetValue<SelectOption[]>(DialogParametersKeyNames.SelectedOptions, out var selectOptions))
            {
                // Cast throws InvalidCastException for any element that is not a SelectOption<T>
                // with this exact T, for example a stored SelectOption<int> read with T = string.
                selectedOptions = selectOptions.Cast<SelectOption<T>>()
                    .Select(i => i.Value)
                    .ToArray();
                return true;
            }
            // On false, selectedOptions is left null, which the NotNullWhen(true) annotation
            // allows.
            selectedOptions = default;
            return false;
        }

        public static T[] GetSelectedOptions<T>(this IDialogParameters self)
        {
            if (self is null) throw new ArgumentNullException(nameof(self));
            if (self.TryGetSelectedOptions<T>(out var selectedOptions))
            {
                return selectedOptions;
            }
            throw new InvalidOperationException($"The parameter '{DialogParametersKeyNames.SelectedOptions}' was not found in dialog parameters.");
        }

        /// <summary>
        /// The array is stored under the type SelectOption[], which is the type
        /// TryGetSelectedOptions asks for when it reads it back.
        /// </summary>
        public static IDialogParameters SetSelectedOptions(this IDialogParameters self, SelectOption[] selectedOptions)
        {
            if (self is null) throw new ArgumentNullException(nameof(self));
            self.Add(DialogParametersKeyNames.SelectedOptions, selectedOptions);
            return self;
        }

    }
}
