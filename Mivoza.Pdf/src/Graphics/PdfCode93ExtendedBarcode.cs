/*
 * Translates input text into the Code 93 base character set by replacing each of the 128
 * characters 0x00 to 0x7F with one or two characters. Initialize runs the base setup, widens
 * allowedSymbols to the whole 0x00 to 0x7F range and builds the extendedEncoding table.
 * GetDataToEncode then looks up every input character in that table and joins the results. Because
 * the table is created only inside Initialize, Initialize has to run before any call to
 * GetDataToEncode.
 */
using System.Collections.Generic;
using System.Text;


namespace Mivoza.Pdf.Graphics
{
  /// <summary>
  /// Represent a class that encapsulates PCL 5 Code 93 extended barcode data.
  /// </summary>
  public class PdfCode93ExtendedBarcode : PdfCode93Barcode
  {
    /// <summary>
    /// Lookup from an input character to its one- or two-character replacement; it is null until
    /// Initialize runs, and holds exactly the 128 keys 0x00 to 0x7F.
    /// </summary>
    Dictionary<char, char[]> extendedEncoding;

    /// <summary>
    /// Takes no data and chains implicitly to the parameterless base constructor.
    /// </summary>
    public PdfCode93ExtendedBarcode()
    {
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfCode93ExtendedBarcode"/> class.
    /// </summary>
    /// <param name="data">Data.</param>
    public PdfCode93ExtendedBarcode(string data)
      : base(data)
    {
    }


    /// <summary>
    /// Initialize allowed symbols and constructs dictionary that that facilitates lookup for extended characther representation.
    /// </summary>
    protected override void Initialize()
    {
      // Runs before the assignments below, so allowedSymbols ends up as the extended set whatever
      // value the base setup gave it.
      base.Initialize();

      // extended allowed symbols
      allowedSymbols = "\0\x0001\x0002\x0003\x0004\x0005\x0006\x0007\x0008\x0009\x000a\x000b\x000c\x000d\x000e\x000f\x0010\x0011\x0012\x0013\x0014\x0015\x0016\x0017\x0018\x0019\x001a\x001b\x001c\x001d\x001e\x001f !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007f";

      // Digits, uppercase letters and space map to themselves. Every other key maps to a prefix of
      // 'û', 'ü', 'ý' or 'þ' followed by an uppercase letter. Controls 0x01 to 0x1A use 'û' with A
      // to Z, so 0x09 becomes "ûI". Lowercase letters use 'þ' with their uppercase form, so 'q'
      // becomes "þQ". Punctuation from '!' to '/' and ':' uses 'ý'. The remaining characters use
      // 'ü'.
      extendedEncoding = new Dictionary<char, char[]>()
      {
        { '\x0000',  new char[]{ 'ü', 'U' } },
        { '\x0001',  new char[]{ 'û', 'A' } },
        { '\x0002',  new char[]{ 'û', 'B' } },
        { '\x0003',  new char[]{ 'û', 'C' } },
        { '\x0004',  new char[]{ 'û', 'D' } },
        { '\x0005',  new char[]{ 'û', 'E' } },
        { '\x0006',  new char[]{ 'û', 'F' } },
        { '\x0007',  new char[]{ 'û', 'G' } },
        { '\x0008',  new char[]{ 'û', 'H' } },
        { '\x0009',  new char[]{ 'û', 'I' } },
        { '\x000a',  new char[]{ 'û', 'J' } },
        { '\x000b',  new char[]{ 'û', 'K' } },
        { '\x000c',  new char[]{ 'û', 'L' } },
        { '\x000d',  new char[]{ 'û', 'M' } },
        { '\x000e',  new char[]{ 'û', 'N' } },
        { '\x000f',  new char[]{ 'û', 'O' } },
        { '\x0010',  new char[]{ 'û', 'P' } },
        { '\x0011',  new char[]{ 'û', 'Q' } },
        { '\x0012',  new char[]{ 'û', 'R' } },
        { '\x0013',  new char[]{ 'û', 'S' } },
        { '\x0014',  new char[]{ 'û', 'T' } },
        { '\x0015',  new char[]{ 'û', 'U' } },
        { '\x0016',  new char[]{ 'û', 'V' } },
        { '\x0017',  new char[]{ 'û', 'W' } },
        { '\x0018',  new char[]{ 'û', 'X' } },
        { '\x0019',  new char[]{ 'û', 'Y' } },
        { '\x001a',  new char[]{ 'û', 'Z' } },
        { '\x001b',  new char[]{ 'ü', 'A' } },
        { '\x001c',  new char[]{ 'ü', 'B' } },
        { '\x001d',  new char[]{ 'ü', 'C' } },
        { '\x001e',  new char[]{ 'ü', 'D' } },
        { '\x001f',  new char[]{ 'ü', 'E' } },
        { ' ',  new char[]{ ' ' } },
        { '!', new char[]{ 'ý', 'A' } },
        { '"', new char[]{ 'ý', 'B' } },
        { '#', new char[]{ 'ý', 'C' } },
        { '$', new char[]{ 'ý', 'D' } },
        { '%', new char[]{ 'ý', 'E' } },
        { '&', new char[]{ 'ý', 'F' } },
        { '\'', new char[]{ 'ý', 'G' } },
        { '(', new char[]{ 'ý', 'H' } },
        { ')', new char[]{ 'ý', 'I' } },
        { '*', new char[]{ 'ý', 'J' } },
        { '+', new char[]{ 'ý', 'K' } },
        { ',', new char[]{ 'ý', 'L' } },
        { '-', new char[]{ 'ý', 'M' } },
        { '.', new char[]{ 'ý', 'N' } },
        { '/', new char[]{ 'ý', 'O' } },
        { '0', new char[]{ '0' } },
        { '1', new char[]{ '1' } },
        { '2', new char[]{ '2' } },
        { '3', new char[]{ '3' } },
        { '4', new char[]{ '4' } },
        { '5', new char[]{ '5' } },
        { '6', new char[]{ '6' } },
        { '7', new char[]{ '7' } },
        { '8', new char[]{ '8' } },
        { '9', new char[]{ '9' } },
        { ':', new char[]{ 'ý', 'Z' } },
        { ';', new char[]{ 'ü', 'F' } },
        { '<', new char[]{ 'ü', 'G' } },
        { '=', new char[]{ 'ü', 'H' } },
        { '>', new char[]{ 'ü', 'I' } },
        { '?', new char[]{ 'ü', 'J' } },
        { '@', new char[]{ 'ü', 'V' } },
        { 'A', new char[]{ 'A' } },
        { 'B', new char[]{ 'B' } },
        { 'C', new char[]{ 'C' } },
        { 'D', new char[]{ 'D' } },
        { 'E', new char[]{ 'E' } },
        { 'F', new char[]{ 'F' } },
        { 'G', new char[]{ 'G' } },
        { 'H', new char[]{ 'H' } },
        { 'I', new char[]{ 'I' } },
        { 'J', new char[]{ 'J' } },
        { 'K', new char[]{ 'K' } },
        { 'L', new char[]{ 'L' } },
        { 'M', new char[]{ 'M' } },
        { 'N', new char[]{ 'N' } },
        { 'O', new char[]{ 'O' } },
        { 'P', new char[]{ 'P' } },
        { 'Q', new char[]{ 'Q' } },
        { 'R', new char[]{ 'R' } },
        { 'S', new char[]{ 'S' } },
        { 'T', new char[]{ 'T' } },
        { 'U', new char[]{ 'U' } },
        { 'V', new char[]{ 'V' } },
        { 'W', new char[]{ 'W' } },
        { 'X', new char[]{ 'X' } },
        { 'Y', new char[]{ 'Y' } },
        { 'Z', new char[]{ 'Z' } },
        { '[', new char[]{ 'ü', 'K' } },
        { '\\', new char[]{ 'ü', 'L' } },
        { ']', new char[]{ 'ü', 'M' } },
        { '^', new char[]{ 'ü', 'N' } },
        { '_', new char[]{ 'ü', 'O' } },
        { '`', new char[]{ 'ü', 'W' } },
        { 'a', new char[]{ 'þ', 'A' } },
        { 'b', new char[]{ 'þ', 'B' } },
        { 'c', new char[]{ 'þ', 'C' } },
        { 'd', new char[]{ 'þ', 'D' } },
        { 'e', new char[]{ 'þ', 'E' } },
        { 'f', new char[]{ 'þ', 'F' } },
        { 'g', new char[]{ 'þ', 'G' } },
        { 'h', new char[]{ 'þ', 'H' } },
        { 'i', new char[]{ 'þ', 'I' } },
        { 'j', new char[]{ 'þ', 'J' } },
        { 'k', new char[]{ 'þ', 'K' } },
        { 'l', new char[]{ 'þ', 'L' } },
        { 'm', new char[]{ 'þ', 'M' } },
        { 'n', new char[]{ 'þ', 'N' } },
        { 'o', new char[]{ 'þ', 'O' } },
        { 'p', new char[]{ 'þ', 'P' } },
        { 'q', new char[]{ 'þ', 'Q' } },
        { 'r', new char[]{ 'þ', 'R' } },
        { 's', new char[]{ 'þ', 'S' } },
        { 't', new char[]{ 'þ', 'T' } },
        { 'u', new char[]{ 'þ', 'U' } },
        { 'v', new char[]{ 'þ', 'V' } },
        { 'w', new char[]{ 'þ', 'W' } },
        { 'x', new char[]{ 'þ', 'X' } },
        { 'y', new char[]{ 'þ', 'Y' } },
        { 'z', new char[]{ 'þ', 'Z' } },
        { '{', new char[]{ 'ü', 'P' } },
        { '|', new char[]{ 'ü', 'Q' } },
        { '}', new char[]{ 'ü', 'R' } },
        { '~', new char[]{ 'ü', 'S' } },
        { '\x007f', new char[]{ 'ü', 'T' } },
      };
    }


    /// <summary>
    /// Convert characters in the original data into original PCL 5 Code 93 representation.
    /// </summary>
    /// <param name="originalData">Original data.</param>
    /// <returns>PCL 5 representation of the data to encode.</returns>
    protected override string GetDataToEncode(string originalData)
    {
      // Collects the replacement characters in input order; an empty input leaves it empty, so the
      // method returns "".
      StringBuilder dataToEncode = new StringBuilder();

      // Reused for each input character; it is reassigned on every pass before it is read.
      char[] substitution;

      // Each input character adds one or two output characters, so the result is between n and 2n
      // long. For example, "a1" becomes "þA" plus "1", giving "þA1", which is three characters.
      for(int i = 0; i < originalData.Length; i++)
      {
        // The dictionary indexer throws KeyNotFoundException for any character outside 0x00 to
        // 0x7F, such as 'é', so such input stops the conversion. It also throws
        // NullReferenceException if Initialize has not built the table yet.
        substitution = extendedEncoding[originalData[i]];

        if(substitution != null)
        {
          // Copies the replacement characters in order, with the prefix character first, because
          // the prefix has to come before the letter it modifies.
          for (int j = 0; j < substitution.Length; j++)
          {
            dataToEncode.Append(substitution[j]);
          }
        }
      }

      // Returns the translated string, which the base class encodes using only its own character
      // set.
      return dataToEncode.ToString();
    }
  }
}
