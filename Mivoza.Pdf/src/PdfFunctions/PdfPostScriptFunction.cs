/*
 * Evaluates PDF Type 4 calculator functions by turning the stream's PostScript-style text into a
 * flat instruction list and then running that list on a small typed operand stack. Parsing happens
 * once and the list is reused by every later Calculate call. Calculate clamps the inputs to Domain
 * and pushes them. It runs the list from index 0, then pops the outputs and clamps them to Range.
 * A braced procedure is stored inline after four header slots, which the parser fills in once it
 * reads the following "if" or "ifelse". A "return" at the end of each procedure ends the recursive
 * interpreter call that runs it.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.PdfFunctions
{
	/// <summary>
	/// Represents PDF Type 4 (PostScript) function.
	/// </summary>
	public class PdfPostScriptFunction : PdfFunction
	{
		/// <summary>
		/// Initializes a new instance of the PdfPostScriptFunction class.
		/// </summary>
		internal PdfPostScriptFunction(PdfCosDictionary dictionary) : base(dictionary)
		{
			// A function read from a document is parsed at once, so its instruction list is ready
			// before the first Calculate call.
			ParseInstructions();
		}

		/// <summary>
		/// Initializes a new instance of the PdfPostScriptFunction class.
		/// </summary>
		public PdfPostScriptFunction() : base(new PdfCosStream())
		{
			// A new empty stream gets FunctionType 4; its instruction list stays null until
			// Calculate builds it.
			CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(4);
		}

		/// <summary>
		/// Initializes a new instance of the PdfPostScriptFunction class.
		/// </summary>
		/// <param name="postScript">PDF PostScript code in a byte array.</param>
		public PdfPostScriptFunction(byte[] postScript) : this()
		{
			// Goes through the PostScript setter, so a null array throws ArgumentNullException.
			this.PostScript = postScript;
			CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(4);
		}

		#region Internal

		#region Fields

		/// <summary>
		/// Flat program: Number entries hold the value to push, Operator entries hold an index into
		/// operators, and Address entries hold an index into this same list.
		/// </summary>
		private List<Instruction> instructions;

		#endregion // Fields

		#region Methods

		#region Initialization

		/// <summary>
		/// Builds the list only while it is null, so repeated calls are cheap. The 64-byte buffer
		/// receives the bytes of one token per NextToken call and is shared by every recursive
		/// ParseProcedure call.
		/// </summary>
		internal void ParseInstructions()
		{
			if (instructions == null)
			{
				instructions = new List<Instruction>();

				byte[] buffer = new byte[64];
				PdfLexer scanner = new PdfLexer((CosDictionary as PdfCosStream).DecodedStream);
				ParseProcedure(scanner, buffer);
			}
		}

		#endregion // Initialization

		#region Calculation

		/// <summary>
		/// Calculates output values using specified input data.
		/// </summary>
		/// <param name="input">A array of values for each input.</param>
		/// <returns>A array of result values.</returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override double[] Calculate(double[] input)
		{
			ParseInstructions();

			OperandStack stack = new OperandStack();

			double value;
			int i = 0;
			// Domain and Range hold a min,max pair per value, so input i uses domain[2*i] and
			// domain[2*i+1].
			int m = this.InputCount;
			int n = this.OutputCount;

			double[] result = new double[n];
			double[] domain = this.Domain;
			double[] range = this.Range;

			for (; i < m; i++)
			{
				// Clamps each input before pushing it, e.g. with domain [0 1] an input of 1.5
				// becomes 1 and -0.2 becomes 0.
				value = input[i] > domain[2 * i + 1] ? domain[2 * i + 1] : input[i] < domain[2 * i] ? domain[2 * i] : input[i];
				stack.Push(value);
			}

			// The outer braces of the stream also get four header slots, which keep type None;
			// CalculateInternal has no case for None, so it passes over them and starts on the
			// body.
			CalculateInternal(stack, 0);

			// Outputs are popped last-first because the last value pushed is the last output: a
			// final stack of 0.2 0.7 with n = 2 gives result[1] = 0.7 and result[0] = 0.2. An
			// empty stack pops as 0.
			for (i = n - 1; i >= 0; i--)
			{
				value = stack.Pop();
				result[i] = value > range[2 * i + 1] ? range[2 * i + 1] : value < range[2 * i] ? range[2 * i] : value;
			}

			return result;
		}

		#endregion // Calculation

		#region PDF Type 4. Initialization

		/// <summary>
		/// Reads tokens and appends instructions until the matching "}" (returns true after adding
		/// a return) or until a lexer error, EOF or an unsupported token (returns false). A nested
		/// "{" recurses, so each call handles one procedure level.
		/// </summary>
		private bool ParseProcedure(PdfLexer scanner, byte[] buffer)
		{
			bool result = true;
			int count = 0;
			TokenType token = TokenType.NULL;
			Instruction context = null;
			int ifContext = -1;
			int elseContext = -1;
			int endContext = -1;

			while (result)
			{
				// NextToken returns the token's byte count in buffer; a negative count means the
				// lexer failed.
				count = scanner.NextToken(buffer, out token);

				if (count < 0)
				{
					result = false;
					break;
				}

				switch (token)
				{
					case TokenType.EOF: //EOF

						result = false;
						break;

					case TokenType.INDIR_NUMERIC: //Integer
					case TokenType.REALNUMBER: //Real

						double value = PdfStringConverter.ParseNumber(buffer, 0, count);

						context = new Instruction(InstructionType.Number, value);
						this.instructions.Add(context);

						break;

					case TokenType.BEG_PROC: //"{"

						// Header layout: slot 0 holds the operator, slot 1 the start of the second
						// procedure (ifelse only), slot 2 the start of the first procedure, and
						// slot 3 the index just past the whole construct. elseContext is the index
						// right after the header, which is where the first procedure body starts.
						ifContext = this.instructions.Count;
						endContext = -1;
						this.instructions.Add(new Instruction()); // Operator (if or ifelse).
						this.instructions.Add(new Instruction()); // ifelse: second procedure address.
						this.instructions.Add(new Instruction()); // First procedure address.
						this.instructions.Add(new Instruction()); // End address.
						elseContext = this.instructions.Count;

						result = ParseProcedure(scanner, buffer);
						if (!result)
							break;

						// The token after the first procedure decides the form: a second "{" means
						// an ifelse candidate, and anything else must be the "if" keyword.
						count = scanner.NextToken(buffer, out token);
						if (count < 0)
						{
							result = false;
							break;
						}

						if (token == TokenType.BEG_PROC)
						{
							// Example: header at 10..13 and first body at 14..19 ending with its
							// return, so the second body starts at 20; if that body ends at 25,
							// "ifelse" stores 20, 14 and 26 in slots 11, 12 and 13.
							endContext = this.instructions.Count;
							result = ParseProcedure(scanner, buffer);
							if (!result)
								break;

							count = scanner.NextToken(buffer, out token);
							if (count < 0)
							{
								result = false;
								break;
							}
						}

						if (token == TokenType.KEYWORD)
						{
							string identifier = WinAnsiEncoding.Instance.Decode(buffer, 0, count);

							if (identifier == "if")
							{
								// "if" with two procedures and "ifelse" with only one both fail
								// the parse. For "if", slot 1 stays None.
								if (endContext >= 0)
								{
									result = false;
									break;
								}

								this.instructions[ifContext].Type = InstructionType.Operator;
								this.instructions[ifContext].Value = Array.IndexOf(operators, "if");
								this.instructions[ifContext + 2].Type = InstructionType.Address;
								this.instructions[ifContext + 2].Value = elseContext;
								this.instructions[ifContext + 3].Type = InstructionType.Address;
								// The keyword itself adds no instruction, so the current Count is
								// the first index after the construct.
								this.instructions[ifContext + 3].Value = this.instructions.Count;
							}
							else if (identifier == "ifelse")
							{
								if (endContext < 0)
								{
									result = false;
									break;
								}

								this.instructions[ifContext].Type = InstructionType.Operator;
								this.instructions[ifContext].Value = Array.IndexOf(operators, "ifelse");
								this.instructions[ifContext + 1].Type = InstructionType.Address;
								this.instructions[ifContext + 1].Value = endContext;
								this.instructions[ifContext + 2].Type = InstructionType.Address;
								this.instructions[ifContext + 2].Value = elseContext;
								this.instructions[ifContext + 3].Type = InstructionType.Address;
								this.instructions[ifContext + 3].Value = this.instructions.Count;
							}
							else
							{
								result = false;
							}
						}
						else
						{
							result = false;
						}

						break;

					case TokenType.END_PROC: //"}"

						// The closing brace becomes a return, so that interpreting this procedure
						// stops here and control goes back to the caller's if or ifelse.
						context = new Instruction();
						context.Type = InstructionType.Operator;
						context.Value = Array.IndexOf(operators, "return");
						this.instructions.Add(context);

						return true;

					case TokenType.KEYWORD: //Identifier

						string key = WinAnsiEncoding.Instance.Decode(buffer, 0, count);

						// The operator's position in the operators table becomes the instruction
						// value; a name not in the table fails the parse.
						int index = Array.IndexOf(operators, key);
						if (index < 0)
						{
							result = false;
							break;
						}
						
						context = new Instruction(InstructionType.Operator, index);
						this.instructions.Add(context);

						break;

					// Any other token kind, such as a name or string, stops parsing with failure.
					default: // Error

						result = false;
						break;

				}//switch (token)

			}// while (result)

			return result;
		}

		#endregion // PDF Type 4. Initialization

		#region PDF Type 4. Calculation

		/// <summary>
		/// Runs instructions from start until a return operator or the end of the list. if and
		/// ifelse recurse into a procedure, so recursion depth follows the nesting of braces.
		/// </summary>
		private void CalculateInternal(OperandStack stack, int start)
		{
			int intValue1 = 0;
			int intValue2 = 0;
			double value1 = 0;
			double value2 = 0;
			bool flag1 = true;
			bool flag2 = true;

			for (int i = start; i < instructions.Count; i++)
			{
				switch (instructions[i].Type)
				{
					case InstructionType.Number:

						stack.Push(instructions[i].Value);
						break;

					case InstructionType.Operator:

						// The index is stored as a double in Value and cast back to int here.
						string keyword = operators[(int)instructions[i].Value];

						switch (keyword)
						{
							case "abs":
								stack.Push(Math.Abs(stack.Pop()));
								break;

							case "add":
								value1 = stack.Pop();
								value2 = stack.Pop();
								stack.Push(value1 + value2);
								break;

							case "and":
								// and, or, xor and not choose logical or bitwise behaviour from
								// the type tag of the top element only.
								if (stack.IsBoolean)
								{
									flag1 = stack.PopBool();
									flag2 = stack.PopBool();
									stack.PushBool(flag1 && flag2);
									break;
								}
								// Integer operators truncate their operands with an int cast, e.g.
								// 5.9 becomes 5.
								intValue1 = (int)stack.Pop();
								intValue2 = (int)stack.Pop();
								stack.Push(intValue1 & intValue2);
								break;

							case "atan":
								value2 = stack.Pop();
								value1 = stack.Pop();
								// The result is in degrees in [0, 360): 0 -1 atan gives 180, and
								// -1 0 atan gives -90 shifted to 270.
								value1 = Math.Atan2(value1, value2) * 180 / Math.PI;
								if (value1 < 0)
									value1 += 360;
								stack.Push(value1);
								break;

							case "bitshift":
								intValue2 = (int)stack.Pop();
								intValue1 = (int)stack.Pop();
								// A positive count shifts left and a negative one shifts right
								// through uint, so zeros come in from the top: -8 -1 bitshift
								// gives 2147483644.
								if (intValue2 > 0)
									stack.Push(intValue1 << intValue2);
								else if (intValue2 < 0)
									stack.Push((uint)intValue1 >> -intValue2);
								else
									stack.Push(intValue1);
								break;

							case "ceiling":
								value1 = stack.Pop();
								stack.Push(Math.Ceiling(value1));
								break;

							case "copy":
								stack.Copy();
								break;

							case "cos":
								value1 = stack.Pop();
								// cos and sin take their argument in degrees.
								stack.Push(Math.Cos(value1 * Math.PI / 180));
								break;

							case "cvi":
								// Popping and pushing keeps the value but tags it as a number,
								// even if it was a boolean.
								stack.Push(stack.Pop());
								break;

							case "cvr":
								stack.Push(stack.Pop());
								break;

							case "div":
								value2 = stack.Pop();
								value1 = stack.Pop();
								stack.Push(value1 / value2);
								break;

							case "dup":
								stack.Dup();
								break;

							case "eq":
								value2 = stack.Pop();
								value1 = stack.Pop();
								stack.PushBool(value1 == value2);
								break;

							case "exch":
								stack.Exch();
								break;

							case "exp":
								value2 = stack.Pop();
								value1 = stack.Pop();
								stack.Push(Math.Pow(value1, value2));
								break;

							case "false":
								stack.PushBool(false);
								break;

							case "floor":
								value1 = stack.Pop();
								stack.Push(Math.Floor(value1));
								break;

							case "ge":
								value2 = stack.Pop();
								value1 = stack.Pop();
								stack.PushBool(value1 >= value2);
								break;

							case "gt":
								value2 = stack.Pop();
								value1 = stack.Pop();
								stack.PushBool(value1 > value2);
								break;

							case "idiv":
								intValue2 = (int)stack.Pop();
								intValue1 = (int)stack.Pop();
								// C# integer division truncates toward zero (-7 2 idiv gives -3),
								// and a zero divisor throws DivideByZeroException.
								stack.Push(intValue1 / intValue2);
								break;

							case "index":
								stack.Index();
								break;

							case "le":
								value2 = stack.Pop();
								value1 = stack.Pop();
								stack.PushBool(value1 <= value2);
								break;

							case "ln":
								value1 = stack.Pop();
								stack.Push(Math.Log(value1));
								break;

							case "log":
								value1 = stack.Pop();
								stack.Push(Math.Log10(value1));
								break;

							case "lt":
								value2 = stack.Pop();
								value1 = stack.Pop();
								stack.PushBool(value1 < value2);
								break;

							case "mod":
								intValue2 = (int)stack.Pop();
								intValue1 = (int)stack.Pop();
								// The sign follows the dividend, so -7 3 mod gives -1.
								stack.Push(intValue1 % intValue2);
								break;

							case "mul":
								value2 = stack.Pop();
								value1 = stack.Pop();
								stack.Push(value1 * value2);
								break;

							case "ne":
								value2 = stack.Pop();
								value1 = stack.Pop();
								stack.PushBool(value1 != value2);
								break;

							case "neg":
								value1 = stack.Pop();
								stack.Push(-value1);
								break;

							case "not":
								if (stack.IsBoolean)
								{
									flag1 = stack.PopBool();
									stack.PushBool(!flag1);
									break;
								}
								intValue1 = (int)stack.Pop();
								stack.Push(~intValue1);
								break;

							case "or":
								if (stack.IsBoolean)
								{
									flag1 = stack.PopBool();
									flag2 = stack.PopBool();
									stack.PushBool(flag1 || flag2);
									break;
								}
								intValue1 = (int)stack.Pop();
								intValue2 = (int)stack.Pop();
								stack.Push(intValue1 | intValue2);
								break;

							case "pop":
								stack.Pop();
								break;

							case "roll":
								intValue2 = (int)stack.Pop();
								intValue1 = (int)stack.Pop();
								stack.Roll(intValue1, intValue2);
								break;

							case "round":
								value1 = stack.Pop();
								// Math.Round without a mode rounds halves to even, so 2.5 gives 2
								// and 3.5 gives 4.
								stack.Push(Math.Round(value1));
								break;

							case "sin":
								value1 = stack.Pop();
								stack.Push(Math.Sin(value1 * Math.PI / 180));
								break;

							case "sqrt":
								value1 = stack.Pop();
								stack.Push(Math.Sqrt(value1));
								break;

							case "sub":
								value2 = stack.Pop();
								value1 = stack.Pop();
								stack.Push(value1 - value2);
								break;

							case "true":
								stack.PushBool(true);
								break;

							case "truncate":
								value1 = stack.Pop();
								// The int cast truncates toward zero, so -2.7 gives -2.
								stack.Push((int)value1);
								break;

							case "xor":
								if (stack.IsBoolean)
								{
									flag1 = stack.PopBool();
									flag2 = stack.PopBool();
									stack.PushBool(flag1 ^ flag2);
									break;
								}
								intValue1 = (int)stack.Pop();
								intValue2 = (int)stack.Pop();
								stack.Push(intValue1 ^ intValue2);
								break;

							case "if":
								// PopBool treats any value above 0 as true, so a number on the
								// stack also works as the condition.
								flag1 = stack.PopBool();
								if (flag1)
									CalculateInternal(stack, (int)instructions[i + 2].Value);
								// Jumps to one before the end address because the for loop's i++
								// then lands exactly past the construct.
								i = (int)instructions[i + 3].Value - 1;
								break;

							case "ifelse":
								flag1 = stack.PopBool();
								if (flag1)
									CalculateInternal(stack, (int)instructions[i + 2].Value);
								else
									CalculateInternal(stack, (int)instructions[i + 1].Value);
								i = (int)instructions[i + 3].Value - 1;
								break;

							case "return":
							default:
								// Ends this invocation only; an enclosing if or ifelse then
								// continues from its end address.
								return;
						}

						break;
				}
			}
		}

		/// <summary>
		/// Mutable so the parser can add blank header slots first and fill in their type and value
		/// later.
		/// </summary>
		private class Instruction
		{
			private InstructionType type;
			private double value;

			internal Instruction()
			{
			}

			internal Instruction(InstructionType type, double value)
			{
				this.type = type;
				this.value = value;
			}

			internal InstructionType Type
			{
				get { return type; }
				set { type = value; }
			}

			internal double Value
			{
				get { return value; }
				set { this.value = value; }
			}

			public virtual string ToDisplayString()
			{
				return String.Format("{0}:{1}", type, value);
			}
		}

		/// <summary>
		/// Two parallel lists hold each value and its tag (1 for number, 0 for boolean), and size
		/// tracks their common length. Booleans are stored as 1 or 0. An underflowing Pop or
		/// PopBool returns 0 or false instead of throwing.
		/// </summary>
		private class OperandStack
		{
			private List<double> values;
			private List<byte> types;
			private int size;

			internal OperandStack()
			{
				values = new List<double>();
				types = new List<byte>();
				size = 0;
			}

			internal void Push(double value)
			{
				this.values.Add(value);
				types.Add(1);
				size++;
			}

			internal void PushBool(bool value)
			{
				this.values.Add(value ? 1 : 0);
				types.Add(0);
				size++;
			}

			internal double Pop()
			{
				if (size <= 0)
					return 0;

				double value = values[size - 1];

				values.RemoveAt(size - 1);
				types.RemoveAt(size - 1);
				size--;

				return value;
			}

			internal void Dup() //dup
			{
				if (size <= 0)
					return;

				values.Add(values[size - 1]);
				types.Add(types[size - 1]);
				size++;
			}

			internal void Exch() //exch		
			{
				if (size <= 1)
					return;

				double value1 = values[size - 1];
				double value2 = values[size - 2];
				values[size - 1] = value2;
				values[size - 2] = value1;

				byte type1 = types[size - 1];
				byte type2 = types[size - 2];
				types[size - 1] = type2;
				types[size - 2] = type1;
			}

			internal void Index() //index		
			{
				// After the count is popped, 0 index copies the top element and 1 index copies the
				// one below it; an out-of-range count leaves the stack unchanged.
				int index = (int)Pop();

				if (index < 0 || index >= size)
					return;

				values.Add(values[size - index - 1]);
				types.Add(types[size - index - 1]);
				size++;
			}

			internal void Copy() //copy
			{
				// Duplicates the top count items in their order, e.g. a b c with 2 copy becomes a
				// b c b c.
				int count = (int)Pop();

				if (count <= 0 || count > size)
					return;

				int start = values.Count - count;

				for (int i = 0; i < count; i++)
				{
					values.Add(values[start + i]);
					types.Add(types[start + i]);
					size++;
				}
			}

			internal bool PopBool() //pop
			{
				if (size <= 0)
					return false;

				double value = values[size - 1];

				values.RemoveAt(size - 1);
				types.RemoveAt(size - 1);
				size--;

				return value > 0;
			}

			internal bool IsBoolean //boolean
			{
				get
				{
					if (size <= 0)
						return false;

					return types[size - 1] == 0;
				}
			}

			/// <summary>
			/// Rotates the top n items j steps toward the top, with n limited to the stack size. A
			/// negative j is turned into n - (|j| mod n), so with n = 3 and j = -1, a b c takes two
			/// steps and becomes b c a.
			/// </summary>
			internal void Roll(int n, int j) //roll		
			{
				if (n <= 0)
					return;

				if (n > size)
					n = size;

				if (n == 0)
					return;

				if (j >= 0)
					j %= n;
				else
				{
					j = -j % n;
					if (j != 0)
						j = n - j;
				}

				for (int i = 0; i < j; i++)
				{
					double valueTemp = this.values[size - 1];
					byte typeTemp = this.types[size - 1];
					// Each pass moves the top item to the bottom of the n-item window, e.g. a b c
					// becomes c a b.
					for (int k = size - 1; k > size - n; k--)
					{
						this.values[k] = this.values[k - 1];
						this.types[k] = this.types[k - 1];
					}

					this.values[size - n] = valueTemp;
					this.types[size - n] = typeTemp;
				}
			}
		}

		#endregion //PDF Type 4. Calc.

		#endregion // Methods

		/// <summary>
		/// None marks header slots that are never filled, and Address marks slots that hold
		/// procedure start or end indices.
		/// </summary>
		private enum InstructionType
		{
			None,
			Number,
			Operator,
			Address
		}

		#endregion // Internal

		#region Public

		#region Properties

		/// <summary>
		/// Gets or sets PDF PostScript code in a byte array.
		/// </summary>
		public byte[] PostScript
		{
			get
			{
				// Returns the stored stream bytes as they are; parsing reads DecodedStream
				// instead.
				return (CosDictionary as PdfCosStream).Stream;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Stream", "Stream cannot be null.");
				}

				(CosDictionary as PdfCosStream).Stream = value;
			}
		}

		#endregion // Properties

		#endregion // Public


		/// <summary>
		/// An operator's position in this array is the value stored in its instruction, and the
		/// parser looks up "if", "ifelse" and "return" in it by name.
		/// </summary>
		private static readonly string[] operators = new string[] { "abs", "add", "and", "atan", "bitshift", "ceiling", "copy", "cos", "cvi", "cvr", "div", "dup", "eq", "exch", "exp", "false", "floor", "ge", "gt", "idiv", "index", "le", "ln", "log", "lt", "mod", "mul", "ne", "neg", "not", "or", "pop", "roll", "round", "sin", "sqrt", "sub", "true", "truncate", "xor", "if", "ifelse", "return" };
	}
}
