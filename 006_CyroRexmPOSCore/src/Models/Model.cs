/*
 * Gives domain objects a typed id through an abstract GetId, with a boxed non-generic GetId and an
 * id check; Model fixes the key type to object.
 */
using CyroRex.Data;
using CyroRex.Validation;
using System;

namespace CyroRex.mPOS.Core.Models
{

	public abstract class Model : Model<object>
	{
		public Model() : base() { }
		public Model(IValidator validator) : base(validator) { }
		public Model(Func<IValidator> validatorFactory) : base(validatorFactory) { }
	}

	public abstract class Model<TKey> : DomainObject, IModel<TKey>
	{

		public abstract TKey GetId();

		public Model() : base()
		{

		}

		public Model(IValidator validator) : base(validator)
		{

		}

		public Model(Func<IValidator> validatorFactory) : base(validatorFactory)
		{

		}


		public bool HasId(TKey key)
		{
			// Static object.Equals, so two null ids match and boxed values compare by their own
			// Equals.
			return Equals(GetId(), key);
		}

		object IModel.GetId()
		{
			return GetId();
		}
	}
}
