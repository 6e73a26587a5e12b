using System;
using System.IO;

using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl {

  internal class DeviceDictionary {
    private PdfCosDictionary decodeParms;
    private Boolean isCmyk;

    internal DeviceDictionary(PdfCosDictionary decodeParms) {
      this.decodeParms = decodeParms;

      if (this.decodeParms != null) {
        isCmyk = this.decodeParms.CleanTemplate("/ColorSpace", "") == "/DeviceCMYK";
      }
    }

    internal Stream SelectResource(Stream inputStream) {
      WindowFactory windowFactory = new WindowFactory(inputStream);

      windowFactory.ViewWindow(isCmyk);

      PdfBlockStream filteredStream = new PdfBlockStream();
      windowFactory.CleanDatabase(filteredStream);

      return filteredStream;
    }


  }
}
