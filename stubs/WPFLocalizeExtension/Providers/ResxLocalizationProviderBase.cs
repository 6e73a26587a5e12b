// Stand-in for WPFLocalizeExtension (not served): looks a key up in the .resources of an assembly
// ("Assembly:Dictionary:Key"), the assembly and dictionary coming from the key or from the target.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;

namespace WPFLocalizeExtension.Providers
{
    public abstract class ResxLocalizationProviderBase : ILocalizationProvider
    {
        /// <summary>Resource managers by "assembly:dictionary".</summary>
        protected Dictionary<string, ResourceManager> ResourceManagerList { get; set; } =
            new Dictionary<string, ResourceManager>();

        public ObservableCollection<CultureInfo> AvailableCultures { get; protected set; } =
            new ObservableCollection<CultureInfo>();

        public event EventHandler<ProviderChangedEventArgs> ProviderChanged;

        protected abstract string GetAssembly(DependencyObject target);

        protected abstract string GetDictionary(DependencyObject target);

        public void OnProviderChanged(DependencyObject target)
        {
            var handler = ProviderChanged;
            if (handler != null)
                handler(this, new ProviderChangedEventArgs(target));
        }

        /// <summary>Splits "Assembly:Dictionary:Key", "Dictionary:Key" or "Key"; missing or empty parts are null.</summary>
        public static void ParseKey(string inKey, out string outAssembly, out string outDictionary, out string outKey)
        {
            outAssembly = outDictionary = outKey = null;
            if (inKey == null)
                return;
            var parts = inKey.Trim().Split(':');
            outKey = parts[parts.Length - 1];
            if (parts.Length > 1)
                outDictionary = parts[parts.Length - 2];
            if (parts.Length > 2)
                outAssembly = parts[parts.Length - 3];
            if (outAssembly == "") outAssembly = null;
            if (outDictionary == "") outDictionary = null;
            if (outKey == "") outKey = null;
        }

        public virtual object GetLocalizedObject(string key, DependencyObject target, CultureInfo culture)
        {
            string assembly, dictionary;
            ParseKey(key, out assembly, out dictionary, out key);
            if (assembly == null)
                assembly = GetAssembly(target);
            if (dictionary == null)
                dictionary = GetDictionary(target);
            if (key == null || string.IsNullOrEmpty(assembly) || string.IsNullOrEmpty(dictionary))
                return null;

            var manager = GetResourceManager(assembly, dictionary);
            if (manager == null)
                return null;
            if (culture != null && !AvailableCultures.Contains(culture))
                AvailableCultures.Add(culture);
            return manager.GetObject(key, culture);
        }

        ResourceManager GetResourceManager(string assembly, string dictionary)
        {
            var id = assembly + ":" + dictionary;
            lock (ResourceManagerList)
            {
                ResourceManager manager;
                if (ResourceManagerList.TryGetValue(id, out manager))
                    return manager;

                var asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assembly)
                          ?? Assembly.Load(new AssemblyName(assembly));
                var suffix = "." + dictionary + ".resources";
                var resource = asm.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(suffix, StringComparison.Ordinal));
                if (resource == null)
                    return null;

                manager = new ResourceManager(resource.Substring(0, resource.Length - ".resources".Length), asm);
                ResourceManagerList.Add(id, manager);
                return manager;
            }
        }
    }
}
