/*
 * Supplies a DescriptionAttribute whose text is looked up once through LocExtension by resource
 * key when the attribute is constructed, so it holds the text for the culture current at that
 * moment.
 */
using System;
using System.ComponentModel;
using WPFLocalizeExtension.Extensions;

namespace TeltaTec.Attributes
{
    [Serializable]
    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        public LocalizableDescriptionAttribute(string resourceKey)
            : base(LocExtension.GetLocalizedValue<string>(resourceKey))
        {            
        }
    }
}
