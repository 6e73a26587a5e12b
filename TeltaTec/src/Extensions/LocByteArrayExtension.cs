/*
 * Turns a localized bitmap resource into bytes: the key string is resolved through LocExtension to
 * a Bitmap, and ImageConverter then serializes that image into a byte array for the caller.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using WPFLocalizeExtension.Extensions;

namespace TeltaTec.Extensions
{
    using System.Windows.Markup;

    /// <summary>
    /// Markup extension for localizing Byte Array values (like images).
    /// </summary>
    [MarkupExtensionReturnType(typeof(byte[]))]
    public static class LocByteArrayExtension
    {
        public static byte[] GetLocalizedValue(this string key)
        {
            var ret = LocExtension.GetLocalizedValue<Bitmap>(key);
            var converter = new ImageConverter();
            return (byte[])converter.ConvertTo(ret, typeof(byte[]));
        }
    }
}
