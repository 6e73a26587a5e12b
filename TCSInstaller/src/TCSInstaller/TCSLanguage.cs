/*
 * Holds a language's name, culture and display order as settable properties.
 */
using System;

namespace TCSInstaller
{
    class TCSLanguage
    {
        public String Name { get; set; }
        public String Culture { get; set; }
        public int DisplayOrder { get; set; }
    }
}
