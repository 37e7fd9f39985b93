// Stand-in for Xamarin.Forms (not served here): DependencyService and [assembly: Dependency] (implementations found in loaded assemblies).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    /// <summary>
    /// Dependency lookup by type: implementations come from [assembly: Dependency] and Register,
    /// and global instances are cached per requested type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType)
        {
            Implementor = implementorType;
        }

        internal Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly object s_lock = new object();
        static readonly List<Type> s_types = new List<Type>();
        static readonly Dictionary<Type, Type> s_implementations = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> s_instances = new Dictionary<Type, object>();
        static readonly HashSet<Assembly> s_scanned = new HashSet<Assembly>();

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (s_lock)
            {
                Scan();
                Type target = typeof(T);
                if (s_instances.TryGetValue(target, out object registered) && !s_implementations.ContainsKey(target))
                    return (T)registered;
                if (!s_implementations.TryGetValue(target, out Type implementation))
                {
                    implementation = s_types.FirstOrDefault(t => target.IsAssignableFrom(t));
                    if (implementation == null)
                        return null;
                    s_implementations[target] = implementation;
                }
                if (fetchTarget == DependencyFetchTarget.NewInstance)
                    return (T)Activator.CreateInstance(implementation, true);
                if (!s_instances.TryGetValue(target, out object instance))
                    s_instances[target] = instance = Activator.CreateInstance(implementation, true);
                return (T)instance;
            }
        }

        public static void Register<T>() where T : class
        {
            lock (s_lock)
            {
                if (!s_types.Contains(typeof(T)))
                    s_types.Add(typeof(T));
                s_implementations[typeof(T)] = typeof(T);
            }
        }

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (s_lock)
            {
                s_implementations[typeof(T)] = typeof(TImpl);
                s_instances.Remove(typeof(T));
            }
        }

        // Reads [assembly: Dependency(typeof(X))] from every loaded assembly not read yet.
        static void Scan()
        {
            // Unlike the library, which reads the platform's assembly list once, each Get here
            // reads every assembly loaded into the domain and not yet read, after first loading
            // the entry assembly's references.
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null && s_scanned.Count == 0)
            {
                foreach (AssemblyName name in entry.GetReferencedAssemblies())
                {
                    try
                    {
                        Assembly.Load(name);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!s_scanned.Add(assembly) || assembly.IsDynamic)
                    continue;
                IEnumerable<DependencyAttribute> attributes;
                try
                {
                    attributes = assembly.GetCustomAttributes<DependencyAttribute>();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (DependencyAttribute attribute in attributes)
                    if (attribute.Implementor != null && !s_types.Contains(attribute.Implementor))
                        s_types.Add(attribute.Implementor);
            }
        }
    }
}
