using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace CyroRex.Data.Helpers
{
    public static class ModelHelper
    {
        /// <summary>
        /// Creates a delegate that reads the key of a model of the given type: the id of an <see cref="IModel"/>,
        /// else the property marked with <see cref="KeyAttribute"/>, else the property named Id.
        /// </summary>
        /// <exception cref="InvalidOperationException">The type has no key.</exception>
        public static Func<object, object> CreateGetModelKeyDelegate(Type modelType)
        {
            if (modelType == null)
                throw new ArgumentNullException(nameof(modelType));

            if (typeof(IModel).IsAssignableFrom(modelType))
                return model => ((IModel)model).GetId();

            var properties = modelType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            var keyProperty = properties.FirstOrDefault(p => p.IsDefined(typeof(KeyAttribute), true))
                ?? properties.FirstOrDefault(p => p.Name == "Id");

            if (keyProperty == null)
                throw new InvalidOperationException($"Type '{modelType}' has no key.");

            return model => keyProperty.GetValue(model);
        }
    }
}
