using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace System.Runtime.Serialization
{
    /// <summary>
    /// Provides a set of extension methods for <see cref="SerializationInfo"/> class.
    /// </summary>
    static class SerializationInfoExtensions
    {
        /// <summary>
        /// Conditionally adds <see cref="SerializationInfo.AddValue(String, Object)"/>, if specified value is not null.
        /// </summary>
        /// <typeparam name="T">
        /// Specific type of the value to add.
        /// </typeparam>
        /// <param name="self">
        /// The instance to work with.
        /// </param>
        /// <param name="name">
        /// The name of the value being added.
        /// </param>
        /// <param name="value">
        /// The value to be added.
        /// </param>
        /// <returns>
        /// <c>true</c>, if value was added; otherwise <c>false</c>.
        /// </returns>
        public static Boolean TryAddValue<T>(this SerializationInfo self, String name, T? value) where T : struct
        {
            // Null values are skipped, so readers must treat a missing name as null. The Get
            // helpers below rely on that.
            if (value is null)
            {
                return false;
            }

            // The value passes as object and is boxed. A non-null T? boxes to its underlying T, so
            // readers see T, not Nullable<T>.
            self.AddValue(name, value);
            return true;
        }

        /// <summary>
        /// Conditionally adds <see cref="SerializationInfo.AddValue(String, Object)"/>, if specified value is not null.
        /// </summary>
        /// <typeparam name="T">
        /// Specific type of the value to add.
        /// </typeparam>
        /// <param name="self">
        /// The instance to work with.
        /// </param>
        /// <param name="name">
        /// The name of the value being added.
        /// </param>
        /// <param name="value">
        /// The value to be added.
        /// </param>
        /// <returns>
        /// <c>true</c>, if value was added; otherwise <c>false</c>.
        /// </returns>
        public static Boolean TryAddValue<T>(this SerializationInfo self, String name, T? value) where T : class
        {
            if (value is null)
            {
                return false;
            }

            self.AddValue(name, value);
            return true;
        }

        /// <summary>
        /// Gets the value associated with the specified name. Returns <c>null</c>, if value with specified name is missing.
        /// <para><b>NOTE:</b> This method invokes an expensive reflection operation. The caller should validate that the value with specified name exists.</para>
        /// </summary>
        /// <typeparam name="T">
        /// The type of the value to retrieve.
        /// </typeparam>
        /// <param name="self">
        /// The instance to work with.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// The value associated with the specified name. Returns <c>null</c>, if value with specified name is missing.
        /// </returns>
        public static T? GetNullableValue<T>(this SerializationInfo self, String name) where T : struct
        {
            // A missing name gives null rather than the SerializationException that GetValue would
            // throw.
            if (TryGetValue(self, name, typeof(T), out var value))
            {
                // The stored value was converted to T, so unboxing to T? succeeds.
                return (T?)value;
            }

            return default;
        }

        /// <summary>
        /// Gets the string value associated with the specified name. Returns <c>null</c>, if value with specified name is missing.
        /// <para><b>NOTE:</b> This method invokes an expensive reflection operation. The caller should validate that the value with specified name exists.</para>
        /// </summary>
        /// <param name="self">
        /// The instance to work with.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// The value associated with the specified name. Returns <c>null</c>, if value with specified name is missing.
        /// </returns>
        public static String? GetStringOrDefault(this SerializationInfo self, String name)
        {
            // A missing name and a stored null both return null, so the two cannot be told apart.
            if (TryGetValue(self, name, typeof(String), out var value))
            {
                return (String?)value;
            }

            return default;
        }

        /// <summary>
        /// Tries to retrieve a value from the <see cref="SerializationInfo"/> if it exists.
        /// </summary>
        /// <typeparam name="T">
        /// The target type of the value being retrieved.
        /// </typeparam>
        /// <param name="self">
        /// The instance to work with.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="value">
        /// When this method returns, contains the value with specified <paramref name="name"/>, if the value exists; otherwise, <c>null</c>. This parameter is passed uninitialized.
        /// </param>
        /// <returns>
        /// <c>true</c>, if value with specificed name exists; otherwise <c>false</c>.
        /// </returns>
        public static Boolean TryGetValue<T>(this SerializationInfo self, String name, [NotNullWhen(true)] out Object? value)
        {
            // The generic T only picks the conversion type. It does not constrain the out value,
            // which stays typed as object.
            if (HasMember(self, name))
            {
                // GetValue converts the stored value to T and can throw if no conversion exists.
                value = self.GetValue(name, typeof(T));
                return true;
            }

            value = default;
            return false;
        }

        /// <summary>
        /// Tries to retrieve a value from the <see cref="SerializationInfo"/> if it exists.
        /// </summary>
        /// <param name="self">
        /// The instance to work with.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="type">
        /// The target type of the value being retrieved.
        /// </param>
        /// <param name="value">
        /// When this method returns, contains the value with specified <paramref name="name"/>, if the value exists; otherwise, <c>null</c>. This parameter is passed uninitialized.
        /// </param>
        /// <returns>
        /// <c>true</c>, if value with specificed name exists; otherwise <c>false</c>.
        /// </returns>
        public static Boolean TryGetValue(this SerializationInfo self, String name, Type type, [NotNullWhen(true)] out Object? value)
        {
            if (HasMember(self, name))
            {
                value = self.GetValue(name, type);
                return true;
            }

            value = default;
            return false;
        }

        /// <summary>
        /// This is a linear scan on each call, with case-sensitive ordinal matching, so every
        /// Try/Get call costs O(n) in stored values.
        /// </summary>
        private static Boolean HasMember(this SerializationInfo self, String name)
        {
            foreach (var entry in self)
            {
                if (StringComparer.Ordinal.Equals(entry.Name, name))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
