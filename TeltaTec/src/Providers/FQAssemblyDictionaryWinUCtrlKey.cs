/*
 * Extends the assembly/dictionary resource key with a prefix and an optional window or
 * user-control name, and builds from them the composite resource name used when a plain key lookup
 * finds nothing.
 */
using System;

namespace TeltaTec.Providers
{
    public class FQAssemblyDictionaryWinUCtrlKey : WPFLocalizeExtension.Providers.FQAssemblyDictionaryKey
    {
        public string Prefix { get; set; }

        public string WinOrUCtrl { get; set; }
        
        /// <summary>
        /// With Assembly "A", Dictionary "D", Prefix "TCS", WinOrUCtrl "Main", Key "Title" the
        /// first gives "A:D:TCS_Main_Title"; without an assembly the second gives
        /// "D:TCS_Main_Title".
        /// </summary>
        readonly string[] formats = {"{0}:{1}:{2}{3}_{4}", "{0}:{1}{2}_{3}"};

        public FQAssemblyDictionaryWinUCtrlKey(string key, string prefix, string winOrUCtrl,
                                               string assembly = null, string dictionary = null)
            : base(key, assembly, dictionary)
        {
            Prefix = prefix;
            WinOrUCtrl = winOrUCtrl;
        }

        bool HasAssembly
        {
            get { return !String.IsNullOrEmpty(Assembly); }
        }

        string GetWinOrUControlName()
        {
            // The underscore is added only with a name, so an empty WinOrUCtrl yields "TCS_Title"
            // rather than "TCS__Title".
            return String.IsNullOrEmpty(WinOrUCtrl) ? "" : String.Format("_{0}", WinOrUCtrl);
        }

        public bool IsValid
        {
            // Only Key is checked; prefix, assembly and dictionary may all be empty.
            get { return !string.IsNullOrEmpty(Key); }
        }

        public string GetName()
        {
            // String.Format renders a null Dictionary or Prefix as empty, so a key with no
            // dictionary yields a name such as ":TCS_Title".
            return HasAssembly ? String.Format(formats[0], Assembly, Dictionary, Prefix, GetWinOrUControlName(), Key) : String.Format(formats[1], Dictionary, Prefix, GetWinOrUControlName(), Key);
        }
    }
}
