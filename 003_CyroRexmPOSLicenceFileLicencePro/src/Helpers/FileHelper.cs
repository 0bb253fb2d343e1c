/*
 * Writes objects to files with BinaryFormatter and reads them back. The Try variants turn any
 * exception into a false result. Loading installs a binder that accepts the requested type and
 * List<string>, and fails with a SerializationException for type names outside that list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace CyroRex.mPOS.Licence.FileLicenceProvider.Helpers
{
    internal static class FileHelper
    {
        public static bool Exists(IEnumerable<string> files)
        {
            // An empty sequence yields true, because All holds for no elements.
            return files.All(File.Exists);
        }

        public static bool TryLoadBinary<T>(string filename, out T data) where T : class
        {
            try
            {
                data = LoadBinary<T>(filename);
                return true;
            }
            catch
            {
                data = default(T);
                return false;
            }
        }

        public static T LoadBinary<T>(string filename) where T : class
        {
            // FileMode.Open throws FileNotFoundException when the file is absent; the licence
            // provider treats that as having no licence.
            using (var stream = File.Open(filename, FileMode.Open))
            {
                var formatter = new BinaryFormatter { Binder = new AllowedTypesBinder(typeof(T), typeof(List<string>)) };
                return (T)formatter.Deserialize(stream);
            }
        }

        public static bool TrySaveBinary(string filename, object data)
        {
            try
            {
                SaveBinary(filename, data);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static void SaveBinary(string filename, object data)
        {
            // FileMode.Create replaces any existing contents, so each save is a full rewrite of
            // the file.
            using (var stream = File.Open(filename, FileMode.Create))
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, data);
            }
        }

        private sealed class AllowedTypesBinder : SerializationBinder
        {
            private readonly Type[] allowedTypes;

            public AllowedTypesBinder(params Type[] allowedTypes)
            {
                this.allowedTypes = allowedTypes;
            }

            /// <summary>
            /// A name is accepted first by matching an allowed type's full name, ignoring the
            /// assembly. Failing that, it is resolved from both names and kept only if the resolved
            /// type is itself in the list.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (var allowedType in allowedTypes)
                {
                    if (allowedType.FullName == typeName)
                        return allowedType;
                }

                var type = Type.GetType($"{typeName}, {assemblyName}", false);
                if (type != null && Array.IndexOf(allowedTypes, type) >= 0)
                    return type;

                throw new SerializationException($"Type '{typeName}' is not allowed.");
            }
        }
    }
}
