/*
 * Delegate type that takes a params array of arguments and returns an object.
 */
namespace CyroRex.Reflection.Helpers
{
    public delegate object ObjectActivator(params object[] args);
}
