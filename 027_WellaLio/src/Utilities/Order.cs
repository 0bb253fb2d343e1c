namespace Utilities;

internal enum Order
{
    /// <summary>
    /// The only member and 0, so default(Order) is Ascending.
    /// </summary>
    Ascending,
}
