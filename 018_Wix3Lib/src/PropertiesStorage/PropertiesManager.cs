/*
 * Carries chosen installer properties across installer sessions. Their values are serialized into
 * one binary value under the current user's registry hive. SaveProperties builds a SetupProperties
 * from the session and writes it. LoadProperties reads it back through a binder that limits which
 * types may be deserialized, and CleanTempProperties blanks the value. Any missing, blanked or
 * non-SetupProperties data loads as an empty SetupProperties.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Deployment.WindowsInstaller;
using System.Collections;
using Microsoft.Win32;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Wix3Lib.PropertiesStorage
{
    public static class PropertiesManager
    {
        /// <summary>
        /// A full path with its hive prefix, as the static Registry.SetValue and GetValue calls
        /// require.
        /// </summary>
        private static readonly string s_tempRegKey = "HKEY_CURRENT_USER\\Software\\EllaVan\\Endpoint Monitoring Suite\\Installation\\Temp";
        private static readonly string s_regValue = "Properties";

        /// <summary>
        /// Save the specified properties to registry.
        /// </summary>
        /// <returns>true on success.</returns>
        public static bool SaveProperties(Session session, string moduleId)
        {
            // With a module ID, the property list is read from "PROPERTIES_TO_SAVE.<moduleId>"
            // instead of the plain list.
            string serData = string.Empty;
            if (string.IsNullOrEmpty(moduleId))
                serData = session["PROPERTIES_TO_SAVE"];
            else
                serData = session["PROPERTIES_TO_SAVE" + '.' + moduleId];

            // Empty entries are dropped, so "A,,B," yields A and B.
            ICollection<string> propertiesToSave = serData.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            SetupProperties data = new SetupProperties();

            foreach (string propertyKey in propertiesToSave)
            {
                string sPropertyValue = string.Empty;
                // A module-specific property such as "A.mod" takes priority, and the plain "A" is
                // the fallback.
                if (!string.IsNullOrEmpty(moduleId))
                {
                    sPropertyValue = session[propertyKey + '.' + moduleId];
                }

                if (string.IsNullOrEmpty(sPropertyValue))
                {
                    sPropertyValue = session[propertyKey];
                }

                // Properties with no value are left out rather than stored as empty.
                if (string.IsNullOrEmpty(sPropertyValue))
                {
                    continue;
                }

                data.Values.Add(propertyKey, sPropertyValue);
            }

            // Serialize properties object to byte array
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            formatter.Serialize(ms, data);
            byte[] dataArray = ms.ToArray();
            // Overwrites whatever was saved before, so only the last set saved is kept. Errors are
            // thrown rather than returned as false.
            Registry.SetValue(s_tempRegKey, s_regValue, dataArray, RegistryValueKind.Binary);

            return true;
        }

        public static SetupProperties LoadProperties()
        {
            object savedData = Registry.GetValue(s_tempRegKey, s_regValue, null);
            // A missing or non-binary value, or the one byte CleanTempProperties leaves, loads as
            // an empty set.
            if (!(savedData is byte[]) || ((byte[])savedData).Length == 1)
                return new SetupProperties();

            // Deserialize properties object from byte array
            byte[] arrayData = savedData as byte[];
            MemoryStream ms = new MemoryStream(arrayData);
            BinaryFormatter formatter = new BinaryFormatter();
            // Deserializing is done through the binder, so any type it refuses throws a
            // SerializationException.
            formatter.Binder = new SetupPropertiesBinder();
            object deSerData = formatter.Deserialize(ms);
            SetupProperties data = deSerData as SetupProperties;
            if (data == null)
                return new SetupProperties();
            else
                return data;
        }

        public static void CleanTempProperties()
        {
            // Writes one zero byte instead of deleting the value. LoadProperties reads that byte
            // as an empty set.
            Registry.SetValue(s_tempRegKey, s_regValue, new byte[1]);
        }

        /// <summary>
        /// Restricts deserialization to the saved properties type and plain collection types.
        /// </summary>
        private sealed class SetupPropertiesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // A type that cannot be resolved gives null and is refused the same way as a type
                // that is not allowed.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowed(type))
                    return type;

                throw new SerializationException("Unexpected type in saved properties: " + typeName);
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so string[] passes and an array of a
                // refused type does not.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());

                if (type.IsGenericType)
                {
                    // Each generic argument must pass on its own before the generic definition is
                    // checked. Dictionary<string,string> passes because string and the generic
                    // Dictionary both pass.
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                            return false;
                    }
                    type = type.GetGenericTypeDefinition();
                }

                // Every type from the assembly that defines SetupProperties is allowed.
                if (type.Assembly == typeof(SetupProperties).Assembly)
                    return true;

                // Apart from that assembly, only types from the core library that defines object
                // can pass.
                if (type.Assembly != typeof(object).Assembly)
                    return false;

                return type.IsPrimitive
                    || type == typeof(string)
                    || type.Namespace == "System.Collections"
                    || type.Namespace == "System.Collections.Generic";
            }
        }
    }
}
