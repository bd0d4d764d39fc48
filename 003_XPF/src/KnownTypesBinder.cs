using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace XPF
{
    /// <summary>
    /// Binder for the BinaryFormatter readers of the program's model and settings files and of the
    /// drawing handed between its processes. Only the types such data carries are resolved: those of
    /// the program's own and shipped assemblies, value types, strings, the framework's collections and
    /// the holder a Type is written with. Any other type, a delegate among them, stops the read.
    /// </summary>
    public sealed class KnownTypesBinder : SerializationBinder
    {
        private static readonly string[] ShippedAssemblies = { "PrilaFenSv1", "XPF", "Translators", "MathNet.Symbolics" };

        private static readonly Assembly[] CollectionAssemblies = { typeof(object).Assembly, typeof(Uri).Assembly, typeof(HashSet<>).Assembly };

        private static readonly Type[] FrameworkClasses = { typeof(object), typeof(string), typeof(Type), typeof(Enum), typeof(WeakReference),
            typeof(object).Assembly.GetType("System.UnitySerializationHolder") };

        /// <summary>
        /// Resolves the type as the formatter would (an assembly of another version by its simple name) and
        /// throws a SerializationException when it is not one the data may carry.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, LoadAssembly, null, false);
            if (type == null || !IsKnown(type))
            {
                throw new SerializationException("The data holds the type " + typeName + ", which it may not hold.");
            }
            return type;
        }

        private static Assembly LoadAssembly(AssemblyName name)
        {
            try
            {
                return Assembly.Load(name);
            }
            catch (IOException)
            {
                return Assembly.Load(name.Name);
            }
        }

        private static bool IsKnown(Type type)
        {
            if (type.HasElementType)
            {
                return IsKnown(type.GetElementType());
            }
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                return IsKnown(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsKnown);
            }
            string assembly = type.Assembly.GetName().Name;
            return assembly.StartsWith("devDept.") || ShippedAssemblies.Contains(assembly) || type.IsValueType || FrameworkClasses.Contains(type)
                || CollectionAssemblies.Contains(type.Assembly) && type.Namespace != null && type.Namespace.StartsWith("System.Collections");
        }
    }
}
