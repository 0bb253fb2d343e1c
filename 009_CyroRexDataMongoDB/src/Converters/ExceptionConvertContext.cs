/*
 * Holds what a failed database call was working on, so an exception converter can attach the right
 * model to a duplicate-key error. It records the operation kind plus either the target ids or the
 * models paired with their DTO forms. Every constructor chains to the operation-only one. A
 * context built from ids leaves Models and DtoModels null, and one built from models leaves Ids
 * null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CyroRex.Reflection.Extensions;

namespace CyroRex.Data.MongoDB.Converters
{
	[ExcludeFromCodeCoverage]
	internal sealed class ExceptionConvertContext
	{
		public object[] Ids { get; private set; }

		public object[] Models { get; private set; }

		public object[] DtoModels { get; private set; }

		public DatabaseOperation Operation { get; private set; }

		public ExceptionConvertContext(DatabaseOperation op)
		{
			Operation = op;
		}

		public ExceptionConvertContext(DatabaseOperation op, object id) : this(op, new[] { id })
		{
		}

		public ExceptionConvertContext(DatabaseOperation op, object[] ids) : this(op)
		{
			if (ids == null)
			{
				throw new ArgumentNullException(nameof(ids));
			}

			Ids = ids;
		}

		/// <summary>
		/// The null checks run after the chained constructor, because wrapping a null model in a
		/// one-element array gives a non-null array that passes the array checks.
		/// </summary>
		public ExceptionConvertContext(DatabaseOperation op, object model, object dtoModel) : this(op, new[] { model }, new[] { dtoModel })
		{
			if (model == null)
			{
				throw new ArgumentNullException(nameof(model));
			}

			if (dtoModel == null)
			{
				throw new ArgumentNullException(nameof(dtoModel));
			}
		}

		public ExceptionConvertContext(DatabaseOperation op, object[] models, object[] dtoModels) : this(op)
		{
			if (models == null)
			{
				throw new ArgumentNullException(nameof(models));
			}

			if (dtoModels == null)
			{
				throw new ArgumentNullException(nameof(dtoModels));
			}

			Models = models;
			DtoModels = dtoModels;
		}
	}
}
