/*
 * Binds IMeta data onto a target object, in an untyped form and in a typed form limited to
 * reference types.
 */
using WellaLio.Configuration;

namespace WellaLio.Configuration.Binding
{
    internal interface IMetaBinder
    {
        void Bind(object o, IMeta meta);
    }

    internal interface IMetaBinder<T> : IMetaBinder where T : class
    {
        void Bind(T o, IMeta meta);
    }
}
