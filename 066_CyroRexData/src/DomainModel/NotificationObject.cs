using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using CyroRex.Common.Helpers;
using CyroRex.Reflection.Helpers;

namespace CyroRex.Data.DomainModel {
	/// <summary>
	/// Provides generic PropertyChange notification support
	/// </summary>
	[Serializable]
	public abstract class NotificationObject : INotifyPropertyChanged, INotifyPropertyChanging {
		#region Events

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		[field: NonSerialized]
		public virtual event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Occurs when a property value is changing.
		/// </summary>
		[field: NonSerialized]
		public virtual event PropertyChangingEventHandler PropertyChanging;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationObject" /> class.
		/// </summary>
		public NotificationObject() {
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <typeparam name="T">The type of the value.</typeparam>
		/// <param name="field">The field.</param>
		/// <param name="value">The value.</param>
		/// <param name="propertyName">Name of the property.</param>
		protected virtual void SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null) {
			propertyName = Mask.NullString(propertyName);

			// EqualityComparer<T>.Default uses IEquatable<T> when T implements it and handles null
			// on either side, so setting an equal value raises no notices.
			var areEqual = EqualityComparer<T>.Default.Equals(field, value);

			// The changing notice fires while the field still holds the old value and the changed
			// notice fires after assignment, so listeners see the old value first and the new one
			// second.
			if (!areEqual) {
				this.RaisePropertyChanging(propertyName);
				field = value;
				this.RaisePropertyChanged(propertyName);
			}
		}

		/// <summary>
		/// Raises a change notification indicating that all bindings should be refreshed.
		/// </summary>
		protected void RaiseAllPropertiesChanged() => this.RaisePropertyChanged(string.Empty);

		/// <summary>
		/// Raises the property changed.
		/// </summary>
		/// <param name="propertyNames">The property names.</param>
		/// <exception cref="System.ArgumentNullException">propertyNames</exception>
		protected void RaisePropertyChanged(params string[] propertyNames) {
			if (propertyNames is null)
				throw new ArgumentNullException(nameof(propertyNames));

			// Each name goes through the virtual single-name overload, so subclass overrides see
			// every name. An empty array raises nothing.
			foreach (var propertyName in propertyNames) {
				this.RaisePropertyChanged(propertyName);
			}
		}

		/// <summary>
		/// Raises the property changed.
		/// </summary>
		/// <param name="propertyExpression">The property expression.</param>
		protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression) {
			var propertyName = ReflectionHelper.GetPropertyName(propertyExpression);
			this.RaisePropertyChanged(propertyName);
		}

		/// <summary>
		/// Notifies listeners that a property value has changed.
		/// </summary>
		/// <param name="propertyName">Name of the property</param>
		protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null) {
			this.OnPropertyChanged(this, propertyName);
			// The override hook runs before the PropertyChanged handlers.
			this.RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Raises the property changed.
		/// </summary>
		/// <param name="args">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
		private void RaisePropertyChanged(PropertyChangedEventArgs args) => this.PropertyChanged?.Invoke(this, args);

		/// <summary>
		/// Raises the property changing.
		/// </summary>
		/// <param name="propertyNames">The property names.</param>
		/// <exception cref="System.ArgumentNullException">propertyNames</exception>
		protected void RaisePropertyChanging(params string[] propertyNames) {

			if (propertyNames is null)
				throw new ArgumentNullException(nameof(propertyNames));

			foreach (var propertyName in propertyNames) {
				this.RaisePropertyChanging(propertyName);
			}
		}

		/// <summary>
		/// Raises the property changing.
		/// </summary>
		/// <param name="propertyExpression">The property expression.</param>
		protected void RaisePropertyChanging<T>(Expression<Func<T>> propertyExpression) {
			var propertyName = ReflectionHelper.GetPropertyName(propertyExpression);
			this.RaisePropertyChanging(propertyName);
		}

		/// <summary>
		/// Notifies listeners that a property value is about to change, after first calling the
		/// OnPropertyChanging hook.
		/// </summary>
		protected virtual void RaisePropertyChanging([CallerMemberName] string propertyName = null) {
			this.OnPropertyChanging(this, propertyName);
			this.RaisePropertyChanging(new PropertyChangingEventArgs(propertyName));
		}

		/// <summary>
		/// The null-conditional call reads the delegate once, so it does not throw when there are
		/// no subscribers.
		/// </summary>
		private void RaisePropertyChanging(PropertyChangingEventArgs args) => this.PropertyChanging?.Invoke(this, args);

		/// <summary>
		/// Raises a change notification indicating that all bindings should be refreshed.
		/// </summary>
		protected void RaiseAllPropertiesChanging() => this.RaisePropertyChanging(string.Empty);

		/// <summary>
		/// Override hook that runs before PropertyChanging handlers. It does nothing by default.
		/// </summary>
		protected virtual void OnPropertyChanging(object sender, string propertyName) { }

		/// <summary>
		/// Override hook that runs before PropertyChanged handlers. It does nothing by default.
		/// </summary>
		protected virtual void OnPropertyChanged(object sender, string propertyName) { }

		#endregion
	}
}
