/*
 * IObserver built from delegates: every constructor requires onNext, while onError and onCompleted
 * are optional and stay null when the chosen constructor does not take them.
 */
using System;

namespace CyroRex.Common.Reactive
{
	public class Observer<T> : IObserver<T>
	{
		#region Fields

		private readonly Action<T> onNext;

		/// <summary>
		/// Null unless a constructor taking onError was used, in which case OnError does nothing.
		/// </summary>
		private readonly Action<Exception> onError;

		/// <summary>
		/// Null unless a constructor taking onCompleted was used, in which case OnCompleted does
		/// nothing.
		/// </summary>
		private readonly Action onCompleted;

		#endregion Fields

		#region Constructors

		public Observer(Action<T> onNext)
		{
			if (onNext == null)
			{
				throw new ArgumentNullException("onNext");
			}

			this.onNext = onNext;
		}

		public Observer(Action<T> onNext, Action onCompleted)
		{
			if (onNext == null)
			{
				throw new ArgumentNullException("onNext");
			}
			if (onCompleted == null)
			{
				throw new ArgumentNullException("onCompleted");
			}

			this.onNext = onNext;
			this.onCompleted = onCompleted;
		}

		public Observer(Action<T> onNext, Action<Exception> onError)
		{
			if (onNext == null)
			{
				throw new ArgumentNullException("onNext");
			}
			if (onError == null)
			{
				throw new ArgumentNullException("onError");
			}

			this.onNext = onNext;
			this.onError = onError;
		}

		public Observer(Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			if (onNext == null)
			{
				throw new ArgumentNullException("onNext");
			}
			if (onError == null)
			{
				throw new ArgumentNullException("onError");
			}
			if (onCompleted == null)
			{
				throw new ArgumentNullException("onCompleted");
			}

			this.onNext = onNext;
			this.onCompleted = onCompleted;
			this.onError = onError;
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// No state is kept, so calls made after completion or an error still reach the delegates.
		/// </summary>
		public void OnCompleted()
			=> onCompleted?.Invoke();

		public void OnError(Exception error)
			=> onError?.Invoke(error);

		/// <summary>
		/// No null check is needed here, since every constructor rejects a null onNext.
		/// </summary>
		public void OnNext(T value)
			=> onNext(value);

		#endregion Methods
	}
}
