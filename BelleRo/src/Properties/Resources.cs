using System.Drawing;

namespace BelleRo.Properties
{
    /// <summary>
    /// The resources of the updater (Resources.resx is not in the repository): favicon.ico is a
    /// blank placeholder icon.
    /// </summary>
    internal static class Resources
    {
        internal static Icon favicon => new Icon(typeof(Resources).Assembly.GetManifestResourceStream("BelleRo.Properties.favicon.ico"));
    }
}
