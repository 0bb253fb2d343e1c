using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CyroRex.Reflection.Helpers;

namespace CyroRex.Validation
{
    /// <summary>
    /// Represents a view-model property errors container.
    /// </summary>
    public class ErrorsContainer<T>
    {
        /// <summary>
        /// Null when the container was built without callbacks; the Raise helpers skip the call in
        /// that case.
        /// </summary>
        private readonly Action<string> raiseErrorsChanged;
        private readonly Action<string> raiseErrorsChanging;
        /// <summary>
        /// Keyed by property name, with the empty string standing for entity-level errors. A key is
        /// present only while its list is non-empty, which is what HasErrors relies on.
        /// </summary>
        private readonly Dictionary<string, List<T>> validationResults;


        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorsContainer"/> class.
        /// </summary>
        public ErrorsContainer()
        {
            // The parameterless form raises no change notifications at all.
            validationResults = new Dictionary<string, List<T>>();
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorsContainer"/> class.
        /// </summary>
        /// <param name="raiseErrorsChanged">
        /// The delegate implementation which should be called when errors are changed for given property name.
        /// </param>
        public ErrorsContainer(Action<string> raiseErrorsChanged) : this()
        {
            this.raiseErrorsChanged = raiseErrorsChanged ?? throw new ArgumentNullException(nameof(raiseErrorsChanged));
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorsContainer"/> class.
        /// </summary>
        /// <param name="raiseErrorsChanging">
        /// The delegate implementation which should be called when errors chnaging for given property name is about to occur.
        /// </param>
        /// <param name="raiseErrorsChanged">
        /// The delegate implementation which should be called when errors are changed for given property name.
        /// </param>
        public ErrorsContainer(Action<string> raiseErrorsChanging, Action<string> raiseErrorsChanged) : this(raiseErrorsChanged)
        {
            this.raiseErrorsChanging = raiseErrorsChanging ?? throw new ArgumentNullException(nameof(raiseErrorsChanging));
        }


        /// <summary>
        /// Gets a value that indicates whether the entity has validation errors.
        /// </summary>
        /// <returns></returns>
        public bool HasErrors => validationResults.Count != 0;


        /// <summary>
        /// Gets the validation errors for a specified property or for the entire entity.
        /// </summary>
        /// <param name="propertyName">
        /// The name of the property to retrieve validation errors for; or null or 
        /// System.String.Empty, to retrieve entity-level errors.
        /// </param>
        public T[] GetErrors(string propertyName)
        {
            // Null and empty both map to the entity-level key, so GetErrors(null) and
            // GetErrors("") return the same list.
            var propName = propertyName ?? string.Empty;

            if (validationResults.TryGetValue(propName, out List<T> errors))
            {
                // Returns a copy, so callers cannot change the stored list through it.
                return errors.ToArray();
            }
            // An unknown property yields an empty array, never null.
            return new T[0];
        }


        /// <summary>
        /// Resolves the property name from a lambda such as () =&gt; Name and clears that entry.
        /// </summary>
        public void ClearErrors<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            string propertyName = ReflectionHelper.GetPropertyName(propertyExpression);

            ClearErrors(propertyName);
        }


        /// <summary>
        /// Goes through SetErrors with an empty list, so an existing key is removed and
        /// notifications fire; an absent key is left alone and nothing is raised.
        /// </summary>
        public void ClearErrors(string propertyName)
        {
            SetErrors(propertyName, new List<T>());
        }


        public void AddErrors<TProperty>(Expression<Func<TProperty>> propertyExpression, IEnumerable<T> propertyErrors)
        {
            string propertyName = ReflectionHelper.GetPropertyName(propertyExpression);

            AddErrors(propertyName, propertyErrors);
        }


        /// <summary>
        /// Appends to the current errors instead of replacing them; duplicates are kept. Adding
        /// nothing to an absent property raises no notification.
        /// </summary>
        public void AddErrors(string propertyName, IEnumerable<T> propertyErrors)
        {
            // GetErrors returns a copy, so the lazy Concat is not reading the list that SetErrors
            // is about to replace.
            var newValidationResults = GetErrors(propertyName).Concat(propertyErrors);

            SetErrors(propertyName, newValidationResults);
        }


        public void SetErrors<TProperty>(Expression<Func<TProperty>> propertyExpression, IEnumerable<T> propertyErrors)
        {
            string propertyName = ReflectionHelper.GetPropertyName(propertyExpression);

            SetErrors(propertyName, propertyErrors);
        }


        /// <summary>
        /// Null or empty results remove the property's entry; any non-empty results replace it
        /// wholesale.
        /// </summary>
        public void SetErrors(string propertyName, IEnumerable<T> newValidationResults)
        {
            var propName = propertyName ?? string.Empty;
            bool containsKey = validationResults.ContainsKey(propName);
            // Count() walks the sequence once here and it is walked again when copied below, so a
            // one-shot sequence would be copied empty.
            bool newResultsExists = newValidationResults != null && newValidationResults.Count() > 0;

            // Skips notifications when there was nothing before and nothing is being set.
            if (containsKey || newResultsExists)
            {
                if (newResultsExists)
                {
                    // The changing callback gets the name as passed (possibly null), while the
                    // changed callback gets the normalized name.
                    RaiseErrorsChanging(propertyName);

                    // Copied into a new list so later changes to the caller's sequence do not leak
                    // into the container.
                    validationResults[propName] = new List<T>(newValidationResults);

                    RaiseErrorsChanged(propName);

                }
                else
                {
                    RaiseErrorsChanging(propertyName);

                    // Removing rather than storing an empty list keeps HasErrors equal to "any key
                    // present".
                    validationResults.Remove(propName);

                    RaiseErrorsChanged(propName);
                }
            }
        }


        /// <summary>
        /// Returns the live key collection, so enumerating it while errors are being set or cleared
        /// throws.
        /// </summary>
        public IEnumerable<string> GetErrorProperties()
        {
            return validationResults.Keys;
        }


        public void ClearErrors()
        {
            // Keys are snapshotted with ToList because ClearErrors removes entries during the
            // loop.
            foreach (string prop in validationResults.Keys.ToList())
            {
                ClearErrors(prop);
            }
        }


        private void RaiseErrorsChanging(string propertyName)
        {
            raiseErrorsChanging?.Invoke(propertyName);
        }

        private void RaiseErrorsChanged(string propertyName)
        {
            raiseErrorsChanged?.Invoke(propertyName);
        }
    }
}
