/*
 * Encodes text as a Code 128 barcode that mixes subsets A, B and C. The text becomes a string of
 * lookup keys, and symbolsData maps each key to a bar pattern. GetDataToEncode chooses a starting
 * subset and walks the input, switching or shifting subsets as the characters require. It gives
 * each emitted symbol its own key and computes the weighted modulo-103 check value. It stores the
 * check pattern under a spare key and records that key's distance from the value in
 * checkSumKeyOffset. GetCheckSumSymbols re-runs GetDataToEncode, recomputes the sum from the table
 * and adds the offset to find that key.
 */
using System;
using System.Linq;
using System.Text;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents the PDF Code128 mixed barcode.
	/// </summary>
	public class PdfCode128Barcode:
		Pdf1DBarcode
	{

		/// <summary>
		/// Indicate whether barcode is mixed or single chars pairs
		/// </summary>
		protected bool isMixedBarcode;
		/// <summary>
		/// offset between the check sum key and the check sum value
		/// </summary>
		int checkSumKeyOffset;

		/// <summary>
		/// Initialize a new instance of the PdfCode128Barcode class.
		/// </summary>
		public PdfCode128Barcode() {
			// Sets a quiet zone of 10 on each side. Setting isMixedBarcode makes
			// GetCheckSumSymbols find the check pattern through checkSumKeyOffset instead of
			// GetSymbolByValue.
			QuietZones.Left = QuietZones.Right = 10d;
			isMixedBarcode = true;
		}

		/// <summary>
		/// Initialize a new instance of the PdfCode128Barcode class.
		/// </summary>
		/// <param name="data">The data to encode.</param>
		public PdfCode128Barcode(string data) : this() {
			this.Data = data;
		}

		/// <summary>
		/// initializes default values
		/// </summary>
		protected override void Initialize() {
			// GetDataToEncode replaces these start and stop defaults on every call, always ending
			// with subset A's stop symbol.
			stopSymbol = (char)255;
			allowedSymbols = "\0\x0001\x0002\x0003\x0004\x0005\x0006\x0007\b\t\n\v\f\r\x000e\x000f\x0010\x0011\x0012\x0013\x0014\x0015\x0016\x0017\x0018\x0019\x001a\x001b\x001c\x001d\x001e\x001f !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007Fðñòóô";
			intercharacterGapSize = 0d;

			enableCheckSum = true;
			showCheckSum = false;
		}

		/// <summary>
		/// Gets the check sum symbol
		/// </summary>
		/// <returns></returns>
		protected internal override char[] GetCheckSumSymbols() {
			if(enableCheckSum) {
				// Rebuilding the encoded data also clears and refills symbolsData and resets
				// checkSumKeyOffset, so the lookups below see this call's table.
				var encodedData = this.GetDataToEncode(this.data);
				//making check sum
				var queue = symbolsData[startSymbol];
				// The start symbol's value enters the sum with weight 1.
				var checkSum = queue.Value;

				// Each encoded key is weighted by its 1-based position. For two keys x and y, the
				// sum is start + v(x)*1 + v(y)*2.
				for(var i = 0; i < encodedData.Length; i++) {
					queue = symbolsData[encodedData[i]];

					// A key whose table entry comes back null adds nothing to the sum.
					if(queue != null) {
						checkSum += queue.Value * (i + 1);
					}
				}

				checkSum %= 103;

				char symbol = default(char);
				// The check value is looked up through the key stored during encoding. This works
				// only if the sum recomputed here equals the one GetDataToEncode computed.
				if(isMixedBarcode) {
					symbol = (char)(checkSum + checkSumKeyOffset);
				} else {
					// The check value is looked up directly by value.
					symbol = this.GetSymbolByValue(checkSum);
				}

				return new char[] { symbol };
			}
			return null;
		}

		/// <summary>
		/// Generates data to encode
		/// </summary>
		/// <param name="originalData"></param>
		/// <returns></returns>
		protected override string GetDataToEncode(string originalData) {
			// checkSum gathers the start value plus every symbol's value times its weight, and
			// queue holds the entry last read.
			var checkSum = 0;
			Pdf.Pcl.BarcodeSymbolData queue = null;

			// Each call rebuilds the key-to-pattern table and the check key's offset from scratch;
			// keys from an earlier string must not leak into this one.
			symbolsData.Clear();
			checkSumKeyOffset = 0;

			// The three subset objects supply allowed characters, start, stop, code and shift
			// symbols, and the patterns copied into symbolsData.
			var wrapperA = new PdfCode128ABarcode();
			var wrapperB = new PdfCode128BBarcode();
			var wrapperC = new PdfCode128CBarcode();

			// Empty input still yields a start, check and stop symbol, all taken from subset A,
			// with nothing between them. The check value is 103 % 103 = 0, the pattern of space.
			if(string.IsNullOrEmpty(originalData)) {
				startSymbol = wrapperA.StartSymbol;
				symbolsData[wrapperA.StartSymbol] = wrapperA.SymbolsData[wrapperA.StartSymbol];
				stopSymbol = wrapperA.StopSymbol;
				symbolsData[wrapperA.StopSymbol] = wrapperA.SymbolsData[wrapperA.StopSymbol];
				symbolsData[(char)0] = wrapperA.SymbolsData[' '];

				return "";
			}
			// A single character gets subset A if A holds it, otherwise subset B. It is returned
			// unchanged, since one character never needs a key moved aside; the check pattern
			// sits under the plain check value, where GetCheckSumSymbols looks for it.
			if(originalData.Length == 1) {
				// The sum is 103 plus the character's A value, mod 103, and the check pattern is
				// found by value in subset A. The B branch does the same, starting from 104.
				if(wrapperA.AllowedSymbols.IndexOf(originalData[0]) != -1) {
					checkSum = 103;
					startSymbol = wrapperA.StartSymbol;
					symbolsData[wrapperA.StartSymbol] = wrapperA.SymbolsData[wrapperA.StartSymbol];
					stopSymbol = wrapperA.StopSymbol;
					symbolsData[wrapperA.StopSymbol] = wrapperA.SymbolsData[wrapperA.StopSymbol];
					symbolsData[originalData[0]] = wrapperA.SymbolsData[originalData[0]];
					queue = wrapperA.SymbolsData[originalData[0]];
					checkSum = (checkSum + queue.Value) % 103;
					var symbol = wrapperA.GetSymbolByValue(checkSum);
					symbolsData[(char)checkSum] = wrapperA.SymbolsData[symbol];

					return originalData;
				} else {
					checkSum = 104;
					startSymbol = wrapperB.StartSymbol;
					symbolsData[wrapperB.StartSymbol] = wrapperB.SymbolsData[wrapperB.StartSymbol];
					stopSymbol = wrapperB.StopSymbol;
					symbolsData[wrapperB.StopSymbol] = wrapperB.SymbolsData[wrapperB.StopSymbol];
					symbolsData[originalData[0]] = wrapperB.SymbolsData[originalData[0]];
					queue = wrapperB.SymbolsData[originalData[0]];
					checkSum = (checkSum + queue.Value) % 103;
					var symbol = wrapperB.GetSymbolByValue(checkSum);
					symbolsData[(char)checkSum] = wrapperB.SymbolsData[symbol];

					return originalData;
				}
			}


			// currentWrapper names the active subset. start indexes the next unconsumed character,
			// ret collects keys, and coef is the weight of the next symbol, starting at 1.
			var currentWrapper = "";
			var start = 0;
			System.Text.StringBuilder ret = new System.Text.StringBuilder();

			var coef = 1;
			// The start subset is tried in this order: two leading digits choose C, then both in
			// B, both in A, first in B, and otherwise A. For example, "12AB" starts in C.
			if(char.IsDigit(originalData[0]) && char.IsDigit(originalData[1])) {
				currentWrapper = "C";
				checkSum = 105;
				startSymbol = wrapperC.StartSymbol;
				symbolsData[wrapperC.StartSymbol] = wrapperC.SymbolsData[wrapperC.StartSymbol];

				// A digit pair folds into one value from 0 to 99: "47" gives 4*10+7 = 47, the key
				// into subset C's table.
				var c3 = (char)(((originalData[0] - '0') * 10) + (originalData[1] - '0'));
				// The pair value is a char code that can equal an ordinary character's key, so it
				// goes through GetFreeKey.
				var c2 = GetFreeKey(c3);
				symbolsData[c2] = wrapperC.SymbolsData[c3];
				ret.Append(c2);

				start += 2;
				queue = wrapperC.SymbolsData[c3];
				checkSum += queue.Value * coef;
				coef++;
			} else if(wrapperB.AllowedSymbols.IndexOf(originalData[0]) != -1 && wrapperB.AllowedSymbols.IndexOf(originalData[1]) != -1) {
				currentWrapper = "B";
				checkSum = 104;
				startSymbol = wrapperB.StartSymbol;
				symbolsData[wrapperB.StartSymbol] = wrapperB.SymbolsData[wrapperB.StartSymbol];

				var c2 = GetFreeKey(originalData[0]);
				symbolsData[c2] = wrapperB.SymbolsData[originalData[0]];
				ret.Append(c2);

				c2 = GetFreeKey(originalData[1]);
				symbolsData[c2] = wrapperB.SymbolsData[originalData[1]];
				ret.Append(c2);

				start += 2;
				queue = wrapperB.SymbolsData[originalData[0]];
				checkSum += queue.Value * coef;
				coef++;
				queue = wrapperB.SymbolsData[originalData[1]];
				checkSum += queue.Value * coef;
				coef++;
			} else if(wrapperA.AllowedSymbols.IndexOf(originalData[0]) != -1 && wrapperA.AllowedSymbols.IndexOf(originalData[1]) != -1) {
				currentWrapper = "A";
				checkSum = 103;
				startSymbol = wrapperA.StartSymbol;
				symbolsData[wrapperA.StartSymbol] = wrapperA.SymbolsData[wrapperA.StartSymbol];

				var c1 = GetFreeKey(originalData[0]);
				symbolsData[c1] = wrapperA.SymbolsData[originalData[0]];
				ret.Append(c1);

				c1 = GetFreeKey(originalData[1]);
				symbolsData[c1] = wrapperA.SymbolsData[originalData[1]];
				ret.Append(c1);
				start += 2;
				queue = wrapperA.SymbolsData[originalData[0]];
				checkSum += queue.Value * coef;
				coef++;
				queue = wrapperA.SymbolsData[originalData[1]];
				checkSum += queue.Value * coef;
				coef++;
			} else if(wrapperB.AllowedSymbols.IndexOf(originalData[0]) != -1) {
				currentWrapper = "B";
				checkSum = 104;
				startSymbol = wrapperB.StartSymbol;
				symbolsData[wrapperB.StartSymbol] = wrapperB.SymbolsData[wrapperB.StartSymbol];
				var c = GetFreeKey(originalData[0]);
				symbolsData[c] = wrapperB.SymbolsData[originalData[0]];
				ret.Append(c);
				start++;
				queue = wrapperB.SymbolsData[originalData[0]];
				checkSum += queue.Value * coef;
				coef++;
			} else {
				currentWrapper = "A";
				checkSum = 103;
				startSymbol = wrapperA.StartSymbol;
				symbolsData[wrapperA.StartSymbol] = wrapperA.SymbolsData[wrapperA.StartSymbol];
				var c = GetFreeKey(originalData[0]);
				symbolsData[c] = wrapperA.SymbolsData[originalData[0]];
				ret.Append(c);
				start++;
				queue = wrapperA.SymbolsData[originalData[0]];
				checkSum += queue.Value * coef;
				coef++;
			}

			// Each pass emits either data symbols that advance start, or a code symbol that
			// changes currentWrapper without consuming input. A later pass then encodes that
			// character in the new subset.
			while(start < originalData.Length) {
				if(currentWrapper == "A") {
					var dozens = 0;

					// This counts the consecutive digits from start. Four or more switch to C: for
					// "AB1234" in B, Code C is emitted at '1' and then "12" and "34" become pairs,
					// while a run of three stays in the current subset.
					while(start + dozens < originalData.Length) {
						if(!char.IsDigit(originalData[start + dozens])) {
							break;
						}
						dozens++;
					}

					// The code symbol takes the next weight, and continue lets the C block handle
					// the digits on the next pass.
					if(dozens >= 4) {
						currentWrapper = "C";
						ret.Append(PdfCode128ABarcode.CodeCSymbol);
						symbolsData[PdfCode128ABarcode.CodeCSymbol] = wrapperA.SymbolsData[PdfCode128ABarcode.CodeCSymbol];
						queue = wrapperA.SymbolsData[PdfCode128ABarcode.CodeCSymbol];
						checkSum += queue.Value * coef;
						coef++;
						continue;
					}

					// A character that subset A holds is encoded with its A pattern under a fresh
					// key.
					if(wrapperA.AllowedSymbols.IndexOf(originalData[start]) != -1) {
						var c = GetFreeKey(originalData[start]);
						ret.Append(c);
						symbolsData[c] = wrapperA.SymbolsData[originalData[start]];
						queue = wrapperA.SymbolsData[originalData[start]];
						checkSum += queue.Value * coef;
						coef++;
						start++;
					} else if(wrapperB.AllowedSymbols.IndexOf(originalData[start]) != -1) {
						// A character found only in B switches to B if the following character is
						// also in B. Otherwise it is shifted.
						if(start + 1 < originalData.Length && wrapperB.AllowedSymbols.IndexOf(originalData[start + 1]) != -1) {
							currentWrapper = "B";
							ret.Append(PdfCode128ABarcode.CodeBSymbol);
							symbolsData[PdfCode128ABarcode.CodeBSymbol] = wrapperA.SymbolsData[PdfCode128ABarcode.CodeBSymbol];
							queue = wrapperA.SymbolsData[PdfCode128ABarcode.CodeBSymbol];
							checkSum += queue.Value * coef;
							coef++;
							continue;
						}

						// A shift covers one character: the shift symbol and then the character's
						// B pattern, each taking its own weight. Shift and code symbols are stored
						// under their own fixed keys without GetFreeKey.
						ret.Append(PdfCode128ABarcode.ShiftSymbol);
						symbolsData[PdfCode128ABarcode.ShiftSymbol] = wrapperA.SymbolsData[PdfCode128ABarcode.ShiftSymbol];
						var c = GetFreeKey(originalData[start]);
						ret.Append(c);
						symbolsData[c] = wrapperB.SymbolsData[originalData[start]];
						queue = wrapperA.SymbolsData[PdfCode128ABarcode.ShiftSymbol];
						checkSum += queue.Value * coef;
						coef++;

						queue = wrapperB.SymbolsData[originalData[start]];
						checkSum += queue.Value * coef;
						coef++;

						start++;
					}
				}

				if(currentWrapper == "B") {
					var dozens = 0;

					while(start + dozens < originalData.Length) {
						if(!char.IsDigit(originalData[start + dozens])) {
							break;
						}
						dozens++;
					}

					// This mirrors subset A: a run of four or more digits switches from B to C.
					if(dozens >= 4) {
						currentWrapper = "C";
						ret.Append(PdfCode128BBarcode.CodeCSymbol);
						symbolsData[PdfCode128BBarcode.CodeCSymbol] = wrapperB.SymbolsData[PdfCode128BBarcode.CodeCSymbol];
						queue = wrapperB.SymbolsData[PdfCode128BBarcode.CodeCSymbol];
						checkSum += queue.Value * coef;
						coef++;
						continue;
					}

					if(wrapperB.AllowedSymbols.IndexOf(originalData[start]) != -1) {
						var c = GetFreeKey(originalData[start]);
						ret.Append(c);
						symbolsData[c] = wrapperB.SymbolsData[originalData[start]];

						queue = wrapperB.SymbolsData[originalData[start]];
						checkSum += queue.Value * coef;
						coef++;
						start++;
					} else if(wrapperA.AllowedSymbols.IndexOf(originalData[start]) != -1) {
						if(start + 1 < originalData.Length && wrapperA.AllowedSymbols.IndexOf(originalData[start + 1]) != -1) {
							currentWrapper = "A";
							ret.Append(PdfCode128BBarcode.CodeASymbol);
							symbolsData[PdfCode128BBarcode.CodeASymbol] = wrapperB.SymbolsData[PdfCode128BBarcode.CodeASymbol];
							queue = wrapperB.SymbolsData[PdfCode128BBarcode.CodeASymbol];
							checkSum += queue.Value * coef;
							coef++;
							continue;
						}

						ret.Append(PdfCode128BBarcode.ShiftSymbol);
						symbolsData[PdfCode128BBarcode.ShiftSymbol] = wrapperB.SymbolsData[PdfCode128BBarcode.ShiftSymbol];
						var c = GetFreeKey(originalData[start]);
						ret.Append(c);
						symbolsData[c] = wrapperA.SymbolsData[originalData[start]];
						queue = wrapperB.SymbolsData[PdfCode128BBarcode.ShiftSymbol];
						checkSum += queue.Value * coef;
						coef++;

						queue = wrapperA.SymbolsData[originalData[start]];
						checkSum += queue.Value * coef;
						coef++;

						start++;
					}
				}

				if(currentWrapper == "C") {
					// In C, each digit pair becomes one symbol and start moves by 2.
					if(start + 1 < originalData.Length && (char.IsDigit(originalData[start]) && char.IsDigit(originalData[start + 1]))) {
						var c2 = (char)(((originalData[start] - '0') * 10) + (originalData[start + 1] - '0'));
						var c1 = GetFreeKey(c2);
						symbolsData[c1] = wrapperC.SymbolsData[c2];
						ret.Append(c1);
						start += 2;
						queue = wrapperC.SymbolsData[c2];
						checkSum += queue.Value * coef;
						coef++;
					} else if(start + 1 < originalData.Length && wrapperB.AllowedSymbols.IndexOf(originalData[start]) != -1 && wrapperB.AllowedSymbols.IndexOf(originalData[start + 1]) != -1) {
						currentWrapper = "B";
						ret.Append(PdfCode128CBarcode.CodeBSymbol);
						symbolsData[PdfCode128CBarcode.CodeBSymbol] = wrapperC.SymbolsData[PdfCode128CBarcode.CodeBSymbol];
						queue = wrapperC.SymbolsData[PdfCode128CBarcode.CodeBSymbol];
						checkSum += queue.Value * coef;
						coef++;

					} else if(start + 1 < originalData.Length && wrapperA.AllowedSymbols.IndexOf(originalData[start]) != -1 && wrapperA.AllowedSymbols.IndexOf(originalData[start]) != -1) {
						currentWrapper = "A";
						ret.Append(PdfCode128CBarcode.CodeASymbol);
						symbolsData[PdfCode128CBarcode.CodeASymbol] = wrapperC.SymbolsData[PdfCode128CBarcode.CodeASymbol];
						queue = wrapperC.SymbolsData[PdfCode128CBarcode.CodeASymbol];
						checkSum += queue.Value * coef;
						coef++;
					} else if(wrapperB.AllowedSymbols.IndexOf(originalData[start]) != -1) {
						currentWrapper = "B";
						ret.Append(PdfCode128CBarcode.CodeBSymbol);
						symbolsData[PdfCode128CBarcode.CodeBSymbol] = wrapperC.SymbolsData[PdfCode128CBarcode.CodeBSymbol];
						queue = wrapperC.SymbolsData[PdfCode128CBarcode.CodeBSymbol];
						checkSum += queue.Value * coef;
						coef++;
					} else {
						currentWrapper = "A";
						ret.Append(PdfCode128CBarcode.CodeASymbol);
						symbolsData[PdfCode128CBarcode.CodeASymbol] = wrapperC.SymbolsData[PdfCode128CBarcode.CodeASymbol];
						queue = wrapperC.SymbolsData[PdfCode128CBarcode.CodeASymbol];
						checkSum += queue.Value * coef;
						coef++;
					}
				}

			}

			// The check value is the weighted sum mod 103: a sum of 210 gives 4. Its pattern is
			// taken from subset A by value.
			checkSum %= 103;
			var checkSymbol = wrapperA.GetSymbolByValue(checkSum);
			// The check pattern needs a key no data symbol uses. If (char)4 is taken, GetFreeKey
			// returns 260, the offset is 256, and GetCheckSumSymbols computes 4 + 256 to reach it.
			var toggledSymbol = GetFreeKey((char)checkSum);
			checkSumKeyOffset = toggledSymbol - checkSum;
			symbolsData[toggledSymbol] = wrapperA.SymbolsData[checkSymbol];

			// The start and stop symbols are not part of the returned string. They are reachable
			// only through startSymbol and stopSymbol in symbolsData.
			stopSymbol = wrapperA.StopSymbol;
			symbolsData[wrapperA.StopSymbol] = wrapperA.SymbolsData[wrapperA.StopSymbol];
			return ret.ToString();
		}

		/// <summary>
		/// Steps the key by 256 until symbolsData lacks it: if 'A' (65) is taken, the result is
		/// 321, then 577. Each emitted symbol thus keeps its own pattern, even when the same
		/// character appears in different subsets or a digit-pair value matches a character code.
		/// </summary>
		private char GetFreeKey(char symbol) {
			while(symbolsData.ContainsKey(symbol)) {
				symbol = (char)(symbol + 256);
			}

			return symbol;
		}
	}
}
