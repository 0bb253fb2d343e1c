using System.ComponentModel;
using System.Globalization;

namespace CyroRex.Expose.Net.Users;

/// <summary>
/// Converts a UserRole to and from its name.
/// </summary>
public sealed class UserRoleTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(string);

    public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destinationType) => destinationType == typeof(string);

    /// <summary>
    /// Any string becomes a UserRole here. Whatever checks exist are left to the UserRole
    /// constructor.
    /// </summary>
    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) =>
        value is string name ? new UserRole(name) : base.ConvertFrom(context, culture, value);

    /// <summary>
    /// Only Name is written, so a role round-trips only as far as its name carries it.
    /// </summary>
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType) =>
        destinationType == typeof(string) && value is UserRole role ? role.Name : base.ConvertTo(context, culture, value, destinationType);
}
