/*
 * Base for class-based enumerations, where each subclass declares public static fields of its own
 * type, each with an integer Id and a Name. GetAll finds these values by reflection. Ordering and
 * hashing use Id alone, while equality also needs the same runtime type. Implicit conversions turn
 * an instance into its Id or Name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CyroRex.NData
{
    public abstract class Enumeration : IComparable
    {
        public string Name { get; }

        public int Id { get; }

        /// <summary>
        /// Leaves Id at 0 and Name null; GetAll builds such instances only to pass to GetValue.
        /// </summary>
        protected Enumeration()
        {
        }

        protected Enumeration(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public override string ToString() => Name;

        public static IEnumerable<T> GetAll<T>() where T : Enumeration, new()
        {
            // DeclaredOnly skips static fields inherited from base classes. Because of yield, the
            // reflection runs only when the result is first enumerated.
            var fields = typeof(T).GetTypeInfo().GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);

            foreach (var info in fields)
            {
                var instance = new T();

                // For a static field GetValue ignores the instance, and fields whose value is null
                // or not a T are skipped.
                if (info.GetValue(instance) is T locatedValue)
                {
                    yield return locatedValue;
                }
            }
        }

        public static IEnumerable<Enumeration> GetAll(Type type)
        {
            var fields = type.GetTypeInfo().GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);

            foreach (var info in fields)
            {
                // Throws if the type is abstract or has no parameterless constructor that
                // Activator can call.
                var instance = Activator.CreateInstance(type);

                if (info.GetValue(instance) is Enumeration locatedValue)
                {
                    yield return locatedValue;
                }
            }
        }

        public override bool Equals(object obj) => Equals(obj as Enumeration);

        public bool Equals(Enumeration enumeration)
        {
            if (enumeration == null)
            {
                return false;
            }

            // Name is not compared, so two instances with the same type and Id are equal even if
            // their names differ.
            var typeMatches = GetType().Equals(enumeration.GetType());
            var valueMatches = Id.Equals(enumeration.Id);

            return typeMatches && valueMatches;
        }

        /// <summary>
        /// Passing null throws NullReferenceException, and a non-Enumeration throws
        /// InvalidCastException. Instances of different subclasses are compared by Id alone.
        /// </summary>
        public int CompareTo(object other) => Id.CompareTo(((Enumeration)other).Id);

        public override int GetHashCode() => Id.GetHashCode();

        public static implicit operator int?(Enumeration enumeration) => enumeration?.Id;

        public static implicit operator string(Enumeration enumeration)
        {
            if (enumeration == null)
            {
                return null;
            }

            return enumeration.ToString();
        }
    }
}
