using System;
using System.IO;
using System.Reflection;

namespace Quarelio.Unity.Injection
{
    /// <summary>
    /// Finds the game's implementations of the library's injection interfaces.
    /// </summary>
    public static class ServiceProvider
    {
        /// <summary>
        /// A new instance of the first concrete class in the named assembly that implements T,
        /// made with its parameterless constructor; null when there is none or no such assembly.
        /// </summary>
        public static T CreateInjection<T>(string assemblyName) where T : class
        {
            var assembly = FindAssembly(assemblyName);
            if (assembly == null) return null;
            foreach (var type in assembly.GetTypes())
            {
                if (typeof(T).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract
                    && !type.ContainsGenericParameters && type.GetConstructor(Type.EmptyTypes) != null)
                    return (T)Activator.CreateInstance(type);
            }
            return null;
        }

        private static Assembly FindAssembly(string assemblyName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.GetName().Name == assemblyName) return assembly;
            }
            try
            {
                return Assembly.Load(assemblyName);
            }
            catch (IOException)
            {
                // Not found or not loadable (FileNotFoundException, FileLoadException).
                return null;
            }
        }
    }
}
