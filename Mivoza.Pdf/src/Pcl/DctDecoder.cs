using System;
using System.IO;

using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl {

  internal class DctDecoder {
    private PdfCosDictionary decodeParms;
    private Boolean isCmyk;

    internal DctDecoder(PdfCosDictionary decodeParms) {
      this.decodeParms = decodeParms;

      if (this.decodeParms != null) {
        // Only a ColorSpace of /DeviceCMYK selects CMYK. Null parameters or a missing entry leave
        // it false.
        isCmyk = this.decodeParms.GetKeyValueAsString("/ColorSpace", "") == "/DeviceCMYK";
      }
    }

    internal Stream Decode(Stream inputStream) {
      JpegDecoder windowFactory = new JpegDecoder(inputStream);

      windowFactory.SetCmyk(isCmyk);

      // The decoded data is collected in memory and returned whole.
      PdfBlockStream filteredStream = new PdfBlockStream();
      windowFactory.Decode(filteredStream);

      return filteredStream;
    }


  }
}
