/*
 * Plain data holder with four integer arrays, all allocated at construction, so none starts out
 * null.
 */
using System;

using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl {

  internal class AspectDesigner {
    internal Int32[] rootCaption = new Int32[17];
    internal Int16[] generatorHeader = new Int16[17];
    internal Int16[] keywordsMap = new Int16[17];
    /// <summary>
    /// Holds 256 entries, so valid indexes run from 0 to 255.
    /// </summary>
    internal Int32[] filterToken = new Int32[256];
  }
}
