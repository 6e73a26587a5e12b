/*
 * Provides a RESX localization provider singleton that finds the assembly and dictionary for each
 * lookup from attached properties on the target or its parents, falling back to shared values.
 * Changing DefaultAssembly, DefaultDictionary, ResxPrefix or ProjPrefix on any element writes that
 * value into the one shared instance and raises a provider change for the element. A lookup first
 * tries the key as given; if that yields null, it retries with a composite name built by
 * FQAssemblyDictionaryWinUCtrlKey from ProjPrefix and, with a target, ResxPrefix. Creating the
 * instance installs it as LocalizeDictionary's default provider, and Reset restores
 * ResxLocalizationProvider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Windows;
using welvario.logger;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Providers;
using XAMLMarkupExtensions.Base;

namespace TeltaTec.Providers
{
    public class TcsResxLocalizationProvider : ResxLocalizationProviderBase
    {
        public static readonly DependencyProperty DefaultDictionaryProperty =
            DependencyProperty.RegisterAttached("DefaultDictionary", typeof (string), typeof (TcsResxLocalizationProvider),
                                                new PropertyMetadata(null, DefaultDictionaryChanged));

        static void DefaultDictionaryChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // The handler writes to the shared instance, so the last element whose property
            // changed sets the fallback used by every lookup lacking a target or an inherited
            // value.
            Instance.FallbackDictionary = e.NewValue != null ? e.NewValue.ToString() : null;
            Instance.OnProviderChanged(obj);
        }

        public static readonly DependencyProperty DefaultAssemblyProperty =
            DependencyProperty.RegisterAttached("DefaultAssembly", typeof (string), typeof (TcsResxLocalizationProvider),
                                                new PropertyMetadata(null, DefaultAssemblyChanged));

        static void DefaultAssemblyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            Instance.FallbackAssembly = e.NewValue != null ? e.NewValue.ToString() : null;
            Instance.OnProviderChanged(obj);
        }

        public static string GetDefaultDictionary(DependencyObject obj)
        {
            return obj.GetValueSync<string>(DefaultDictionaryProperty);
        }

        public static string GetDefaultAssembly(DependencyObject obj)
        {
            return obj.GetValueSync<string>(DefaultAssemblyProperty);
        }

        public static void SetDefaultDictionary(DependencyObject obj, string value)
        {
            obj.SetValueSync(DefaultDictionaryProperty, value);
        }

        public static void SetDefaultAssembly(DependencyObject obj, string value)
        {
            obj.SetValueSync(DefaultAssemblyProperty, value);
        }

        public string FallbackAssembly { get; set; }

        public string FallbackDictionary { get; set; }

        private static TcsResxLocalizationProvider instance;
        private static readonly object InstanceLock = new object();

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once created, the inner test stops
        /// two threads from each creating and registering an instance.
        /// </summary>
        public static TcsResxLocalizationProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (InstanceLock)
                    {
                        if (instance == null)
                        {
                            instance = new TcsResxLocalizationProvider();

                            // The first read of Instance therefore changes the default provider
                            // for all LocalizeDictionary lookups.
                            LocalizeDictionary.Instance.DefaultProvider = instance;
                        }
                    }
                }

                return instance;
            }
        }

        

        /// <summary>
        /// Drops the singleton and restores the stock provider; the next Instance read builds a
        /// fresh provider with empty fallbacks and constructor defaults.
        /// </summary>
        public static void Reset()
        {
            lock (InstanceLock)
            {
                instance = null;

                LocalizeDictionary.Instance.DefaultProvider = ResxLocalizationProvider.Instance;
            }
        }

        /// <summary>
        /// Holds the parent notifiers registered by GetAssembly and GetDictionary, through which
        /// ParentChangedAction raises a provider change for the element.
        /// </summary>
        readonly ParentNotifiers _parentNotifiers = new ParentNotifiers();
        private TcsResxLocalizationProvider() : base()
        {
            ResourceManagerList = new Dictionary<string, ResourceManager>();
            AvailableCultures = new System.Collections.ObjectModel.ObservableCollection<CultureInfo>();
            AvailableCultures.Add(CultureInfo.InvariantCulture);
            // New instances, including ones created after Reset, use "TCS" and the composite-name
            // retry until ProjPrefix or the flag is changed.
            ProjPrefix = "TCS";
            IsAppendParentWinOrUCtrlName = true;
        }

        private void ParentChangedAction(DependencyObject obj)
        {
            OnProviderChanged(obj);
        }

        protected override string GetAssembly(DependencyObject target)
        {
            // Without a target only the shared fallback can be used.
            if (target == null)
                return FallbackAssembly;

            var assembly = target.GetValueOrRegisterParentNotifier<string>(DefaultAssemblyProperty, ParentChangedAction,
                                                                            _parentNotifiers);

            // An empty string on the element counts as unset and also falls back.
            return !string.IsNullOrEmpty(assembly) ? assembly : FallbackAssembly;
        }

        protected override string GetDictionary(DependencyObject target)
        {
            if (target == null)
                return FallbackDictionary;

            var dictionary = target.GetValueOrRegisterParentNotifier<string>(DefaultDictionaryProperty,
                ParentChangedAction,
                _parentNotifiers);

            return !string.IsNullOrEmpty(dictionary) ? dictionary : FallbackDictionary;
        }

        public static readonly DependencyProperty ResxPrefixProperty = DependencyProperty.RegisterAttached("ResxPrefix", typeof (string), typeof (TcsResxLocalizationProvider),
                                                new PropertyMetadata(null, ResxPrefixChanged));

        static void ResxPrefixChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // ResxPrefix is one shared value, so the last change names the window or control for
            // all composite lookups, not only those under obj.
            Instance.ResxPrefix = e.NewValue != null ? e.NewValue.ToString() : null;
            Instance.OnProviderChanged(obj);
        }

        public static string GetResxPrefix(DependencyObject obj)
        {
            return obj.GetValueSync<string>(ResxPrefixProperty);
        }

        public static void SetResxPrefix(DependencyObject obj, string value)
        {
            obj.SetValueSync(ResxPrefixProperty, value);
        }

        public static readonly DependencyProperty ProjPrefixProperty = DependencyProperty.RegisterAttached(
            "ProjPrefix", typeof (string), typeof (TcsResxLocalizationProvider), 
            new PropertyMetadata(default(string), ProjPrefixChanged));

        static void ProjPrefixChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            Instance.ProjPrefix = e.NewValue != null ? e.NewValue.ToString() : null;
            Instance.OnProviderChanged(obj);
        }

        public static string GetProjPrefix(DependencyObject obj)
        {
            return obj.GetValueSync<string>(ProjPrefixProperty);
        }

        public static void SetProjPrefix(DependencyObject obj, string value)
        {
            obj.SetValueSync(ProjPrefixProperty, value);
        }

        /// <summary>
        /// The Application argument is not used; these accessors read and write the singleton's
        /// ProjPrefix directly and, unlike ProjPrefixChanged, raise no provider change.
        /// </summary>
        public static string GetAppProjPrefix(System.Windows.Application obj)
        {
            return Instance.ProjPrefix;
        }
        public static void SetAppProjPrefix(System.Windows.Application obj, string value)
        {
            Instance.ProjPrefix = value;
        }
        public string ResxPrefix { get; set; }

        public string ProjPrefix { get; set; }

        public bool IsAppendParentWinOrUCtrlName { get; set; }

        public override object GetLocalizedObject(string key, DependencyObject target, CultureInfo culture)
        {
            try
            {
                // In the designer, elements without a default assembly or dictionary get
                // "TeltaTec" and "Strings"; setting them also runs the change handlers, which
                // overwrite the shared fallbacks.
                if ((target != null) && DesignerProperties.GetIsInDesignMode(target))
                {
                    if (GetDefaultAssembly(target) == null)
                    {
                        SetDefaultAssembly(target, "TeltaTec");
                    }
                    if (GetDefaultDictionary(target) == null)
                    {
                        SetDefaultDictionary(target, "Strings");
                    }
                }
                var ret = base.GetLocalizedObject(key, target, culture);

                if ((ret == null) && IsAppendParentWinOrUCtrlName)
                {
                    var subkey = String.Empty;
                    string assembly, dictionary;
                    // ParseKey splits a qualified key such as "Strings:Title" into dictionary
                    // "Strings" and bare key "Title", with assembly empty.
                    ParseKey(key, out assembly, out dictionary, out subkey);
                    // For "Strings:Title" with ProjPrefix "TCS" and ResxPrefix "Main" and a
                    // target, the retry key becomes "Strings:TCS_Main_Title".
                    var ftuControlname = new FQAssemblyDictionaryWinUCtrlKey(subkey, ProjPrefix, "", assembly, dictionary);
                    if (target != null)
                    {
                        // With a target the name is built even when the bare key is empty.
                        ftuControlname.WinOrUCtrl = ResxPrefix;
                        subkey = ftuControlname.GetName();
                    }
                    else
                        subkey = ftuControlname.IsValid ? ftuControlname.GetName() : key;
                    ret = base.GetLocalizedObject(subkey, target, culture);
                }
                // A retry that also finds nothing still returns null.
                return ret;
            }
            catch(Exception ex)
            {
                // Any exception while looking up is logged and swallowed; only this path returns
                // an empty string.
                LoggerAsync.Current.LogError(ex);
            }
            return String.Empty;
        }
    }
}
