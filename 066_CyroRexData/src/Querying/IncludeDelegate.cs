/*
 * Callbacks taking a model, untyped or typed, and a member name.
 */
namespace CyroRex.Data.Querying
{
    public delegate void IncludeDelegate(object model, string memberName);

    public delegate void IncludeDelegate<T>(T model, string memberName);
}
