using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CyroRex.Data;
using CyroRex.Validation;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Represents an abstract model base class.
    /// </summary>
    public abstract class Model : Model<object>
    {
        /// <inheritdoc />
        public Model()
        {
        }

        /// <inheritdoc />
        public Model(IValidator validator) : base(validator)
        {
        }
    }

    /// <summary>
    /// Represents an abstract model base class.
    /// </summary>
    /// <typeparam name="TKey">The model key type.</typeparam>
    public abstract class Model<TKey> : DomainObject, IModel<TKey>
    {
        /// <summary>
        /// Gets the model id.
        /// </summary>
        /// <returns>
        /// The id of the model or default value.
        /// </returns>
        public abstract TKey GetId();

        /// <summary>
        /// Used by the key-matching HasId overloads, while RequireId always uses the default
        /// comparer.
        /// </summary>
        protected virtual EqualityComparer<TKey> IdComparer { get; } = EqualityComparer<TKey>.Default;

        protected Model()
        {
        }

        protected Model(Model<TKey> model) : base(model)
        {
        }

        protected Model(IValidator validator) : base(validator)
        {
        }

        /// <summary>
        /// Gets the model id or throws when the model has no id.
        /// </summary>
        /// <returns>The id of the model.</returns>
        [return: NotNull]
        public virtual TKey RequireId()
        {
            TKey id = GetId();

            // A null id and a default value such as 0 or Guid.Empty both count as missing.
            if (id == null || EqualityComparer<TKey>.Default.Equals(id, default(TKey)!))
            {
                throw new InvalidOperationException("Model has no ID set.");
            }

            return id;
        }

        /// <summary>
        /// Determine whether the model contains a non-default id value.
        /// </summary>
        /// <returns>Whether the model has an id.</returns>
        public bool HasId()
        {
            return HasId(out TKey _);
        }

        /// <summary>
        /// Determine whether the model contains a non-default id value.
        /// </summary>
        /// <param name="id">The model id if it has one.</param>
        /// <returns>Whether the model has an id.</returns>
        public virtual bool HasId([NotNullWhen(true)] out TKey id)
        {
            // A null or default id counts as no id. The result depends on IdComparer, which can be
            // overridden.
            return !HasId(default(TKey)!, out id);
        }

        /// <summary>
        /// Determine whether the model id matches the specified key.
        /// </summary>
        /// <param name="key">The key to check.</param>
        /// <returns>Whether the model id matches the specified key.</returns>
        public bool HasId(TKey key)
        {
            return HasId(key, out TKey _);
        }

        /// <summary>
        /// Determine whether the model id matches the specified non-generic id.
        /// </summary>
        /// <param name="key">The key to check.</param>
        /// <param name="id">The model id if it has one.</param>
        /// <returns>Whether the model id matches the specified id.</returns>
        public bool HasId(TKey key, out TKey id)
        {
            id = GetId();

            // The out id is always set to the current id, even when it does not match the key.
            return IdComparer.Equals(id, key);
        }

        object CyroRex.Data.IModel.GetId()
        {
            return GetId()!;
        }
    }
}
