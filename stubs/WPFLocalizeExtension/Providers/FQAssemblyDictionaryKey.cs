// Stand-in for WPFLocalizeExtension (not served): a key with the assembly and dictionary it lives in.
namespace WPFLocalizeExtension.Providers
{
    public class FQAssemblyDictionaryKey
    {
        public FQAssemblyDictionaryKey(string key, string assembly = null, string dictionary = null)
        {
            Key = key;
            Assembly = assembly;
            Dictionary = dictionary;
        }

        public string Key { get; private set; }

        public string Assembly { get; private set; }

        public string Dictionary { get; private set; }
    }
}
