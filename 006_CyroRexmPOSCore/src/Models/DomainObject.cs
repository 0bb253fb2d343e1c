/*
 * Adds to the validation base a three-step initialization state driven through ISupportInitialize,
 * plus a change-notifying property setter for subclasses. BeginInit moves the state to
 * Initializing and EndInit moves it to Initialized, which is when the OnInitialized hook runs.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using CyroRex.Common.Helpers;
using CyroRex.Data.DomainModel;
using CyroRex.Validation;
using CyroRex.Reflection.Helpers;

namespace CyroRex.mPOS.Core.Models
{
	public abstract class DomainObject : ValidationObject, ISupportInitialize
	{
		protected enum InitializingStatus
		{
			NotInitialized,
			Initializing,
			Initialized
		}

		#region Private Fields

		InitializingStatus initStatus;

		#endregion


		#region Constructors

		public DomainObject() : base()
		{

		}

		public DomainObject(IValidator validator) : base(validator)
		{

		}

		public DomainObject(Func<IValidator> validatorFactory) : base(validatorFactory)
		{

		}

		#endregion


		#region Private Properties

		InitializingStatus InitStatus {
			get => this.initStatus;
			set {
				var old = InitStatus;
				var newStatus = value;

				// The enum values are 0, 1 and 2, so only a one-step move passes: EndInit on a new
				// object tries 0 to 2, gets a difference of 2 and throws; Initialized back to
				// Initializing is allowed, and a later EndInit then runs OnInitialized again.
				if(System.Math.Abs(old - newStatus) > 1) {
					throw new ArgumentException("Invalid status value for current object state.", nameof(value));
				}

				if(newStatus != old) {
					this.initStatus = value;

					if(newStatus == InitializingStatus.Initialized) {
						OnInitialized();
					}
				}
			}
		}

		#endregion


		#region Protected Methods
		protected InitializingStatus GetInitializingStatus()
		{
			return InitStatus;
		}

		protected virtual void SetProperty<TModel, TProperty>(TModel model,
												Expression<Func<TModel, TProperty>> propertyExpression,
												TProperty value,
												[CallerMemberName]string propertyName = null)
		{
			propertyName = Mask.NullString(propertyName);

			var propInfo = ReflectionHelper.GetPropertyInfo(propertyExpression);
			// Reads the current value through reflection so nothing is raised when the new value
			// equals it under the type's default equality.
			var oldValue = (TProperty)propInfo.GetValue(model);

			if(!EqualityComparer<TProperty>.Default.Equals(oldValue, value)) {
				RaisePropertyChanging(propertyName);
				propInfo.SetValue(model, value);
				RaisePropertyChanged(propertyName);
			}
		}

		protected virtual void OnInitialized()
		{

		}

		#endregion


		#region ISupportInitialize Implementation

		public void BeginInit()
		{
			InitStatus = InitializingStatus.Initializing;
		}

		public void EndInit()
		{
			InitStatus = InitializingStatus.Initialized;
		}

		#endregion
	}
}
