using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prireto.Common.Core.Exceptions;

namespace Prireto.Common.Core.Extensions
{
    /// <summary>
    /// Reflection helpers used when writing and resolving type references in XML.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Returns the FullName of the Assembly
        ///  FullName is the the namespace and the class like "Prireto.Common.Core.Utils.XmlTypeReferenceConfigurationSerializer"
        ///  Used when retrieving and adding to a collection in Xml
        /// </summary>
        /// <param name="thisType"></param>
        public static string GetFullAssemblyName(this Type thisType)
        {

            // The fallback to Type.Assembly covers the case where GetAssembly returns null.
            var asm = Assembly.GetAssembly(thisType);
            if (asm == null)
            {
                asm = thisType.Assembly;
            }
            if (asm.FullName != null)
            {
                return asm.FullName;
            }
            // Reached only when the assembly has no FullName.
            throw new CoreConfigurationException($"Could not get Assembly FullName for [{thisType}]");
        }

        /// <summary>
        /// Returns the Name of the Assembly
        ///  AssemblyName is the short version -> "Prireto.Common.Core"
        /// </summary>
        public static string GetAssemblyName(this Type thisType)
        {

            var asm = Assembly.GetAssembly(thisType);
            if (asm == null)
            {
                asm = thisType.Assembly;
            }
            if (asm.GetName().Name != null)
            {
                return asm.GetName().Name!;
            }
            throw new CoreConfigurationException($"Could not get Assembly Name for [{thisType}]");
        }
        /// <summary>
        /// Returns The Namespace of a Type -> For Instance: <see cref="Type"/> returns System 
        /// </summary>
        /// <param name="thisType"></param>
        public static string GetNamespace(this Type thisType)
        {
            if (thisType.FullName != null)
            {
                // A type in the global namespace has none and yields an empty string.
                return thisType.Namespace ?? string.Empty;
            }
            // Types without a FullName, such as open generic parameters, yield an empty string.
            return string.Empty;
        }


        /// <summary>
        /// Returns a List of All Fields Of a Type Marked as Protected, ordered by Fieldname
        /// </summary>
        /// <param name="thisType"></param>
        /// <returns></returns>
        public static IList<FieldInfo> GetProtectedFieldInfo(this Type thisType)
        {
            // IsFamily keeps only fields declared "protected". "protected internal" and "private
            // protected" are excluded, and inherited private fields are not returned.
            return thisType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.IsFamily).OrderBy(f => f.Name).ToList();
        }
        /// <summary>
        /// Returns true if Type is Nullable
        /// </summary>
        /// <param name="thisType"></param>
        /// <returns></returns>
        public static bool IsNullable(this Type thisType)
        {

            // Every reference type counts as nullable. A value type counts only when it is
            // Nullable<T>.
            if (!thisType.IsValueType)
            {
                //reference type is nullable
                return true;
            }
            return Nullable.GetUnderlyingType(thisType) != null;

        }

        /// <summary>
        /// Returns true if Type is Integer or Long, aka numeric datatypes
        /// </summary>
        /// <param name="thisType"></param>
        /// <returns></returns>
        public static bool IsIntegerOrLong(this Type thisType)
        {
            // Only 32- and 64-bit integers, signed and unsigned, qualify. short, byte and decimal
            // return false.
            return thisType == typeof(long) || thisType == typeof(ulong) || thisType == typeof(int) ||
                   thisType == typeof(uint);
        }


        /// <summary>
        /// Returns Interfaces Declared at classLevel
        /// </summary>
        /// <param name="thisType"></param>
        /// <returns></returns>
        public static IList<Type> GetClassLevelInterfaces(this Type thisType)
        {
            if (!thisType.IsClass)
            {
                throw new NotSupportedException($"{thisType} must be a class but it is not!");
            }

            // Use a HashSet to store the interfaces of this class.
            var interfaces = new HashSet<Type>(thisType.GetInterfaces());
            if (thisType.BaseType != null)
            {
                interfaces.ExceptWith(thisType.BaseType.GetInterfaces());
            }

            // Then, remove the interfaces implemented by the interfaces of this class.
            var subInterfaces = new HashSet<Type>();
            foreach (var i in interfaces)
            {
                foreach (var subInterface in i.GetInterfaces())
                {
                    subInterfaces.Add(subInterface);
                }
            }
            // Removing sub-interfaces leaves only the most derived ones. For a class implementing
            // IList<T>, the listed ICollection<T> and IEnumerable<T> drop out.
            interfaces.ExceptWith(subInterfaces);

            return interfaces.ToList();
        }



    }
}
