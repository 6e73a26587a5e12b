/*
 * Mutable record of five integer fields that start at zero, with no methods.
 */
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl {
  internal class ToolboxStream {
    internal int rootCaption;
    internal int generatorHeader;
    internal int keywordsMap;
    internal int filterToken;
    internal int activeOutput;
  }
}
