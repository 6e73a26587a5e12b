using Mivoza.Pdf.Pcl;


namespace Mivoza.Pdf.Graphics
{
  /// <summary>
  /// Represent a class that encapsulates PCL 5 COOP 25 barcode data.
  /// </summary>
  public class PdfCoop25Barcode : PdfCode25Barcode
  {
    public PdfCoop25Barcode()
    {
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfCoop25Barcode"/> class.
    /// </summary>
    /// <param name="data">Data.</param>
    public PdfCoop25Barcode(string data)
      : base(data)
    {
    }


    /// <summary>
    /// Initialize encoding settings and output queues for numbers and startSymbol and stopSymbol.
    /// </summary>
    protected override void Initialize()
    {
      // 'þ' and 'ÿ' are chosen to stay outside allowedSymbols, so the start and stop keys in
      // symbolsData cannot collide with a digit.
      startSymbol = 'þ';
      stopSymbol = 'ÿ';
      allowedSymbols = "0123456789";

      // A width of 2 in the patterns below means a wide element twice as wide as a narrow one.
      wideToNarrowRatio = 2;

      // data
      symbolsData['0'] = new BarcodeSymbolData('0', 0, new byte[] { 2, 2, 1, 1, 1 });
      // Each digit has five elements, and exactly two of them are wide. For example, '1' is
      // narrow, narrow, narrow, wide, wide.
      symbolsData['1'] = new BarcodeSymbolData('1', 1, new byte[] { 1, 1, 1, 2, 2 });
      symbolsData['2'] = new BarcodeSymbolData('2', 2, new byte[] { 1, 1, 2, 1, 2 });
      symbolsData['3'] = new BarcodeSymbolData('3', 3, new byte[] { 1, 1, 2, 2, 1 });
      symbolsData['4'] = new BarcodeSymbolData('4', 4, new byte[] { 1, 2, 1, 1, 2 });
      symbolsData['5'] = new BarcodeSymbolData('5', 5, new byte[] { 1, 2, 1, 2, 1 });
      symbolsData['6'] = new BarcodeSymbolData('6', 6, new byte[] { 1, 2, 2, 1, 1 });
      symbolsData['7'] = new BarcodeSymbolData('7', 7, new byte[] { 2, 1, 1, 1, 2 });
      symbolsData['8'] = new BarcodeSymbolData('8', 8, new byte[] { 2, 1, 1, 2, 1 });
      symbolsData['9'] = new BarcodeSymbolData('9', 9, new byte[] { 2, 1, 2, 1, 1 });

      // start and end
      symbolsData[startSymbol] = new BarcodeSymbolData(startSymbol, 0, new byte[] { 2, 1, 2 });
      // The start and stop patterns have three elements each: the start pattern is wide, narrow,
      // wide and the stop pattern narrow, wide, wide.
      symbolsData[stopSymbol] = new BarcodeSymbolData(stopSymbol, 0, new byte[] { 1, 2, 2 });
    }
  }
}
