/*
 * Reads values out of any IMeta by key. GetMetaValue and the readers built on it throw
 * KeyNotFoundException for a missing key. A caller's converter that fails is handled in one of two
 * ways: the Try form swallows the error, and the other forms rethrow it as MetaBindingException
 * with the key path. When the source is a MetaScope, that path is prefixed with the scope's path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using WellaLio.Configuration.Binding.Exceptions;

namespace WellaLio.Configuration;

internal static class MetaExtensions
{
	public static bool HasValue(this IMeta meta, string name)
	{
		if (meta == null) {
			throw new ArgumentNullException("meta");
		}
		return meta[name].HasValue;
	}

	/// <summary>
	/// With no name given, the compiler passes the calling member's name, so a property named Port
	/// reads the key "Port".
	/// </summary>
	public static MetaValue GetMetaValue(this IMeta meta, [CallerMemberName] string name = null)
	{
		if (meta == null) {
			throw new ArgumentNullException("meta");
		}
		if (name == null) {
			throw new ArgumentNullException("name");
		}
		MetaValue? metaValue = meta[name];
		if (!metaValue.HasValue) {
			throw new KeyNotFoundException("Key '" + name + "' was not found in metadata.");
		}
		return metaValue.Value;
	}

	public static string GetValue(this IMeta meta, string name)
	{
		return meta.GetMetaValue(name).Value;
	}

	public static bool TryGetValue(this IMeta meta, string name, [MaybeNullWhen(true)] out string value)
	{
		MetaValue? metaValue = meta[name];
		if (metaValue.HasValue) {
			value = (string)metaValue.Value;
			return true;
		}
		value = null;
		return false;
	}

	/// <summary>
	/// Only converter errors turn into false; a missing key still throws KeyNotFoundException,
	/// because GetMetaValue runs outside the try.
	/// </summary>
	public static bool TryGetValue<T>(this IMeta self, string name, Func<MetaValue, T> valueProvider, out T value)
	{
		if (self == null) {
			throw new ArgumentNullException("self");
		}
		if (valueProvider == null) {
			throw new ArgumentNullException("valueProvider");
		}
		MetaValue metaValue = self.GetMetaValue(name);
		try {
			value = valueProvider((MetaValue)metaValue.Value);
			return true;
		} catch {
			value = default(T);
			return false;
		}
	}

	public static T GetValue<T>(this IMeta self, string name, Func<MetaValue, T> valueProvider)
	{
		if (self == null) {
			throw new ArgumentNullException("self");
		}
		if (valueProvider == null) {
			throw new ArgumentNullException("valueProvider");
		}
		MetaValue metaValue = self.GetMetaValue(name);
		try {
			return valueProvider((MetaValue)metaValue.Value);
		} catch (Exception innerException) {
			// Inside a scope whose Path is "db", a failure on key "host" is reported as
			// MetaPath.Combine("db", "host"), so the error names the full location.
			string keyPath = name;
			if (self is MetaScope metaScope) {
				keyPath = MetaPath.Combine(metaScope.Path, name);
			}
			throw new MetaBindingException(innerException.Message, keyPath, innerException);
		}
	}

	public static T GetValueOrDefault<T>(this IMeta self, string name, Func<MetaValue, T> valueProvider, T defaultValue = default(T))
	{
		if (self == null) {
			throw new ArgumentNullException("self");
		}
		if (valueProvider == null) {
			throw new ArgumentNullException("valueProvider");
		}
		// A missing key yields defaultValue, but a present value that fails to convert still
		// throws rather than falling back.
		T result = defaultValue;
		MetaValue? metaValue = self[name];
		if (metaValue.HasValue) {
			try {
				result = valueProvider(metaValue.Value);
			} catch (Exception innerException) {
				string keyPath = name;
				if (self is MetaScope metaScope) {
					keyPath = MetaPath.Combine(metaScope.Path, name);
				}
				throw new MetaBindingException(innerException.Message, keyPath, innerException);
			}
		}
		return result;
	}
}
