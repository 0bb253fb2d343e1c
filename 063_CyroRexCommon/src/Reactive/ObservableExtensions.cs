/*
 * Subscribe overloads that wrap plain delegates in an Observer, so an IObservable can be
 * subscribed to without writing an observer class. The source is checked here and the delegates
 * are checked by the Observer constructors, which throw ArgumentNullException for a null one.
 */
using System;

namespace CyroRex.Common.Reactive
{
	public static class ObservableExtensions
	{
		#region Static Methods

		/// <summary>
		/// With only onNext, errors and completion reach an Observer whose handlers are unset, so
		/// they are ignored.
		/// </summary>
		public static IDisposable Subscribe<TSource>(this IObservable<TSource> source, Action<TSource> onNext)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			return source.Subscribe(new Observer<TSource>(onNext));
		}

		public static IDisposable Subscribe<TSource>(this IObservable<TSource> source, Action<TSource> onNext, Action<Exception> onError)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			return source.Subscribe(new Observer<TSource>(onNext, onError));
		}

		public static IDisposable Subscribe<TSource>(this IObservable<TSource> source, Action<TSource> onNext, Action onCompleted)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			return source.Subscribe(new Observer<TSource>(onNext, onCompleted));
		}

		public static IDisposable Subscribe<TSource>(this IObservable<TSource> source, Action<TSource> onNext, Action<Exception> onError, Action onCompleted)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			return source.Subscribe(new Observer<TSource>(onNext, onError, onCompleted));
		}

		#endregion Static Methods
	}
}
