/*
 * Immutable description of one resource by id, resource name and optional version. Instances can
 * be built directly or from a model. From a model, the id comes from GetId, and the version comes
 * from IVersionableObject when the model implements it, otherwise null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Data;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Interfaces
{
    public sealed class ResourceInfo
    {
        /// <summary>
        /// Id and name must be non-null and non-empty, while version may be null.
        /// </summary>
        public ResourceInfo(string id, string name, uint? version)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("Value can not be empty.", nameof(id));
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Value can not be empty.", nameof(name));
            }

            Id = id;
            Name = name;
            Version = version;
        }

        /// <summary>
        /// A model whose GetId returns null or empty makes the constructor throw, and a null model
        /// throws ArgumentNullException.
        /// </summary>
        public static ResourceInfo Create(string name, IModel<string> model)
        {
            string id = GetResourceId(model);
            uint? version = GetResourceVersionOrDefault(model);

            return new ResourceInfo(id, name, version);
        }

        public static IList<ResourceInfo> Create<TModel>(string name, IList<TModel> models)
            where TModel : IModel<string>
        {
            if (models == null)
            {
                throw new ArgumentNullException(nameof(models));
            }

            // ToArray runs the conversion at once, so a null or id-less model throws here. The
            // result is an array, so adding to it through IList throws NotSupportedException.
            return models.Select(i => Create(name, i)).ToArray();
        }

        internal static string GetResourceId(IModel<string> resource)
        {
            if (resource == null)
            {
                throw new ArgumentNullException(nameof(resource));
            }

            return resource.GetId();
        }

        internal static uint? GetResourceVersionOrDefault(IModel<string> resource)
        {
            if (resource == null)
            {
                throw new ArgumentNullException(nameof(resource));
            }

            if (resource is IVersionableObject versionableObject)
            {
                return versionableObject.GetVersion();
            }

            return null;
        }

        public string Id { get; }

        public string Name { get; }

        public uint? Version { get; }
    }
}
