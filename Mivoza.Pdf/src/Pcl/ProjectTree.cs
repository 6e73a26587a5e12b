/*
 * Mutable record of three four-entry arrays and five integer fields, with no behavior of its own.
 */
using System;

using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl {


  internal class ProjectTree {
    /// <summary>
    /// Every entry starts false, just as the integer fields and arrays start at zero.
    /// </summary>
    internal Boolean[] rootCaption = new Boolean[4];
    internal Int32[] keywordsMap = new Int32[4];
    internal Int32[] filterToken = new Int32[4];
    internal Int32 generatorHeader;
    internal Int32 activeOutput;
    internal Int32 childMessage;
    internal Int32 valuesID;
    internal Int32 addressCollection;
  }
}
