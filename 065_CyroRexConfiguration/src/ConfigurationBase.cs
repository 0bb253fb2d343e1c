/*
 * Serves as a base for typed configuration wrappers that read entries from a shared IMeta by key.
 * The key defaults to the calling member's name through CallerMemberName, so a property getter can
 * call these helpers with no arguments. The helpers are layered: GetOptional(key) does the raw
 * lookup, the generic overloads add a converter and a default, GetRequired throws
 * KeyNotFoundException when the key is missing, and GetRequiredNotNull also throws when the
 * converter returns null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CyroRex.Configuration
{
    public abstract class ConfigurationBase
    {
        protected ConfigurationBase(IMeta data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        /// <summary>
        /// Shares the other wrapper's Data reference, so both wrappers read the same IMeta.
        /// </summary>
        protected ConfigurationBase(ConfigurationBase configuration)
        {
            if (configuration is null) throw new ArgumentNullException(nameof(configuration));
            
            Data = configuration.Data;
        }

        protected IMeta Data { get; }

        protected List<T> GetList<T>(Func<IMetaScope, T> itemProvider)
        {
            return GetList(Data, itemProvider);
        }

        /// <summary>
        /// Converts each direct child scope of meta in GetChildren order, so no children gives an
        /// empty list rather than null.
        /// </summary>
        protected List<T> GetList<T>(IMeta meta, Func<IMetaScope, T> itemProvider)
        {
            IEnumerable<IMetaScope> list = meta.GetChildren();
            var result = new List<T>();

            foreach (IMetaScope item in list)
            {
                T value = itemProvider.Invoke(item);
                result.Add(value);
            }

            return result;
        }

        /// <summary>
        /// Returns null only when the scope has no children at all; children without their own
        /// value are skipped, so a scope whose children all lack values yields an empty list.
        /// </summary>
        protected List<T>? GetOptionalValueList<T>(Func<MetaValue, T> itemProvider, [CallerMemberName] string? key = null)
        {
            // A key passed explicitly as null throws; otherwise CallerMemberName supplies it.
            if (key is null) throw new ArgumentNullException(nameof(key));

            IEnumerable<IMetaScope> all = Data.GetScope(key).GetChildren();
            return !all.Any()
                ? null
                : all.Where(i => i.Value.HasValue).Select(i => itemProvider.Invoke(i.Value!.Value)).ToList();
        }

        protected MetaValue GetRequired([CallerMemberName] string? key = null)
        {
            if (key is null) throw new ArgumentNullException(nameof(key));

            // A missing key yields null and throws below, but a present MetaValue whose IsNull is
            // true is returned normally.
            MetaValue? value = Data[key];
            return value is {} 
                ? value.Value
                : throw new KeyNotFoundException($"Value for key '{key}' was not found.");
        }

        protected T GetRequired<T>(Func<MetaValue, T> valueProvider, [CallerMemberName] string? key = null)
        {
            MetaValue value = GetRequired(key);
            return valueProvider.Invoke(value);
        }

        protected string GetNotNullString([CallerMemberName] string? key = null)
        {
            return GetRequiredNotNull(x => x.ToString(), key);
        }

        protected string GetString([CallerMemberName] string? key = null)
        {
            return GetRequired(x => x.ToString(), key);
        }

        /// <summary>
        /// Separates two failures: a missing key gives KeyNotFoundException, while a converter that
        /// returns null gives InvalidOperationException.
        /// </summary>
        [return: NotNull]
        protected T GetRequiredNotNull<T>(Func<MetaValue, T> valueProvider, [CallerMemberName] string? key = null)
            where T : class
        {
            T? value = GetRequired(valueProvider, key);
            return value ?? throw new InvalidOperationException($"Value for key '{key}' is null.");
        }

        /// <summary>
        /// A missing key and a present IsNull value both produce the default, and the converter
        /// only ever sees non-null values.
        /// </summary>
        protected T? GetNullableOptional<T>(Func<MetaValue, T> valueProvider, [CallerMemberName] string? key = null) where T : struct
        {
            return GetOptional<T?>(x => x.IsNull ? (T?)null : valueProvider.Invoke(x), null, key);
        }

        /// <summary>
        /// With a default of 0, a missing key gives 0, an IsNull value gives 0, and any other value
        /// goes through valueProvider.
        /// </summary>
        protected T GetNullableOptional<T>(Func<MetaValue, T> valueProvider, T defaultValue, [CallerMemberName] string? key = null) where T : struct
        {
            return GetOptional(x => x.IsNull ? defaultValue : valueProvider.Invoke(x), defaultValue, key);
        }

        protected T? GetNullableOptional<T>(Func<MetaValue, T> valueProvider, T? defaultValue, [CallerMemberName] string? key = null) where T : struct
        {
            return GetOptional<T?>(x => x.IsNull ? defaultValue : valueProvider.Invoke(x), defaultValue, key);
        }

        /// <summary>
        /// Folds a missing key into MetaValue.Null, so callers cannot tell it apart from an
        /// explicit null.
        /// </summary>
        protected MetaValue GetOptionalOrNull([CallerMemberName] string? key = null)
        {
            if (key is null) throw new ArgumentNullException(nameof(key));

            MetaValue? value = Data[key];
            return value is { }
                ? value.GetValueOrDefault()
                : MetaValue.Null;
        }

        protected MetaValue? GetOptional([CallerMemberName] string? key = null)
        {
            if (key is null) throw new ArgumentNullException(nameof(key));

            return Data[key];
        }

        [return: MaybeNull]
        protected T GetOptional<T>(Func<MetaValue, T> valueProvider, [CallerMemberName] string? key = null)
        {
            return GetOptional<T>(valueProvider, default, key);
        }

        /// <summary>
        /// Only a missing key yields defaultValue, and an IsNull value is still passed to
        /// valueProvider.
        /// </summary>
        protected T GetOptional<T>(Func<MetaValue, T> valueProvider, T defaultValue, [CallerMemberName] string? key = null)
        {
            MetaValue? value = GetOptional(key);
            return value is { } ? valueProvider.Invoke(value.Value) : defaultValue;
        }
    }
}
