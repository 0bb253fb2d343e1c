/*
 * Base binder whose untyped Bind casts the object to T, throwing InvalidCastException when the
 * type does not match.
 */
namespace WellaLio.Configuration.Binding
{
    internal abstract class MetaBinder<T> : IMetaBinder<T> where T : class
    {
        public abstract void Bind(T o, IMeta meta);

        void IMetaBinder.Bind(object o, IMeta meta)
        {
            Bind((T)o, meta);
        }
    }
}
