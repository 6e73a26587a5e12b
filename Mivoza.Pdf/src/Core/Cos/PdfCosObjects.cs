namespace Mivoza.Pdf.Core.Cos
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Pcl;

	/// <summary>
	/// Represents a Cos array object.
	/// </summary>
	public class PdfCosArray : PdfCosObject
	{
		/// <summary>
		/// Modified flag.
		/// </summary>
		private bool modified;

		/// <summary>
		/// Array elements.
		/// </summary>
		private List<PdfCosObject> elements;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Core.Cos.PdfCosArray" /> class.
		/// </summary>
		public PdfCosArray() : this(new List<PdfCosObject>())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Core.Cos.PdfCosArray" /> class.
		/// </summary>
		/// <param name="items">The items.</param>
		/// <exception cref="T:System.ArgumentNullException">items cannot be null.</exception>
		internal PdfCosArray(List<PdfCosObject> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("Items cannot be null");
			}

			// The list passed in is kept as the element store, not copied, so later changes to it
			// show in this array.
			this.elements = items;
			// A new array starts as modified, including one built by Clone.
			this.modified = true;
			this.objectType = PdfCosObjectType.Array;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Core.Cos.PdfCosArray" /> class.
		/// </summary>
		/// <param name="items">The items.</param>
		/// <exception cref="T:System.ArgumentNullException">items cannot be null.</exception>
		internal PdfCosArray(params double[] items) : this()
		{
			if (items == null)
			{
				throw new ArgumentNullException("Items cannot be null");
			}

			for (int i = 0; i < items.Length; i++)
			{
				elements.Add(new PdfCosNumber(items[i]));
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Core.Cos.PdfCosArray" /> class.
		/// </summary>
		/// <param name="items">The items.</param>
		/// <exception cref="T:System.ArgumentNullException">items cannot be null.</exception>
		internal PdfCosArray(int[] items) : this()
		{
			if (items == null)
			{
				throw new ArgumentNullException("Items cannot be null");
			}

			for (int i = 0; i < items.Length; i++)
			{
				elements.Add(new PdfCosNumber(items[i]));
			}
		}

		/// <summary>
		/// Gets or sets the IsModified value indicating whether array or any object or array within array or any object or array within any object or array within any object within array contains object that has modified flag set.
		/// </summary>
		/// <value>The IsModified.</value>
		internal bool IsModified
		{
			get
			{
				// The array's own flag answers first; otherwise the search goes down through
				// nested dictionaries and arrays and stops at the first one found modified.
				if (this.modified)
				{
					return this.modified;
				}

				for (int i = 0; i < elements.Count; i++)
				{
					PdfCosDictionary dictionary = elements[i] as PdfCosDictionary;
					if (dictionary != null && dictionary.Type == PdfCosObjectType.Dictionary)
					{
						if (dictionary.IsModified)
						{
							return dictionary.IsModified;
						}
					}
					else
					{
						PdfCosArray array = elements[i] as PdfCosArray;
						if (array != null && array.IsModified)
						{
							return array.IsModified;
						}
					}
				}

				return false;
			}

			// Setting this touches only this array's flag; SetModified sets it on every nested
			// dictionary and array as well.
			set
			{
				this.modified = value;
			}
		}

		/// <summary>
		/// Sets the modified flag on this array and 
		/// recursively on any direct dictionary or array within.
		/// </summary>
		/// <param name="modified">The modified.</param>
		internal void SetModified(bool modified)
		{
			this.modified = modified;

			for (int i = 0; i < elements.Count; i++)
			{
				PdfCosDictionary dictionary = elements[i] as PdfCosDictionary;
				if (dictionary != null && dictionary.Type == PdfCosObjectType.Dictionary)
				{
					dictionary.SetModified(modified);
				}
				else
				{
					PdfCosArray array = elements[i] as PdfCosArray;
					if (array != null)
					{
						array.SetModified(modified);
					}
				}
			}
		}

		/// <summary>
		/// Gets the length.
		/// </summary>
		/// <value>The length.</value>
		public int Length
		{
			get
			{
				return elements.Count;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="T:Mivoza.Pdf.Core.Cos.PdfCosObject" /> at the specified index.
		/// </summary>
		/// <value>The Mivoza.Pdf.Core.Cos.PdfCosObject.</value>
		public PdfCosObject this[int index]
		{
			get
			{
				if (index < 0 || index >= elements.Count)
				{
					throw new ArgumentOutOfRangeException("index");
				}

				return elements[index];
			}

			set
			{
				if (index < 0 || index >= elements.Count)
				{
					throw new ArgumentOutOfRangeException("index");
				}

				elements[index] = value;
				this.modified = true;
			}
		}

		/// <summary>
		/// Adds the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <exception cref="T:System.ArgumentNullException">item cannot be null.</exception>
		public void Add(PdfCosObject item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item", "item cannot be null.");
			}

			elements.Add(item);
			this.modified = true;
		}

		/// <summary>
		/// Inserts the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		/// <exception cref="T:System.ArgumentNullException">item cannot be null.</exception>
		public void Insert(int index, PdfCosObject item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item", "item cannot be null.");
			}

			// List.Insert checks the index: an index equal to Length appends, and one above it
			// throws ArgumentOutOfRangeException.
			elements.Insert(index, item);
			this.modified = true;
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			elements.Clear();
			this.modified = true;
		}

		/// <summary>
		/// Removes the object at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">index is out of range.</exception>
		public void RemoveAt(int index)
		{
			if (index < 0 || index >= elements.Count)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			elements.RemoveAt(index);
			this.modified = true;
		}

		/// <summary>
		/// Removes the an specified object.
		/// </summary>
		/// <param name="obj">The object.</param>
		public void Remove(PdfCosObject obj)
		{
			// The flag is set whether or not obj was present in the array.
			elements.Remove(obj);
			this.modified = true;
		}

		/// <summary>
		/// Searches for object in the array and returns its index.
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <returns>Index of the object.</returns>
		public int IndexOf(PdfCosObject obj)
		{
			return elements.IndexOf(obj);
		}

		/// <summary>
		/// Gets the Element.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>Element at specified index.</returns>
		/// <exception cref="T:System.ArgumentOutOfRangeException">index is out of range.</exception>
		internal PdfCosObject GetElement(int index)
		{
			if (index < 0 || index >= elements.Count)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			return elements[index];
		}

		/// <summary>
		/// Gets the Element as number.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>Element element as number or 0.</returns>
		public double GetElementAsNumber(int index)
		{
			PdfCosNumber number = this.GetElement(index) as PdfCosNumber;
			if (number == null)
			{
				return 0;
			}

			return number.Value;
		}

		/// <summary>
		/// Gets the Element as integer.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>Element element as integer or 0.</returns>
		internal int GetElementAsInteger(int index)
		{
			PdfCosNumber number = this.GetElement(index) as PdfCosNumber;
			if (number == null)
			{
				return 0;
			}

			// The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
			return (int)number.Value;
		}

		/// <summary>
		/// Gets the Element as string.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>Element element as string or null.</returns>
		public string GetElementAsString(int index)
		{
			// GetElement throws for an index out of range, so a bad index never reaches the
			// null return.
			PdfCosObject obj = this.GetElement(index);
			if (obj != null)
			{
				return obj.ToString();
			}

			return null;
		}

		/// <summary>
		/// Gets the Element as boolean.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>Element element as boolean or false.</returns>
		public bool GetElementAsBool(int index)
		{
			PdfCosBoolean boolean = this.GetElement(index) as PdfCosBoolean;
			if (boolean == null)
			{
				return false;
			}

			return boolean.Value;
		}

		/// <summary>
		/// Returns the elements, which must all be numbers, as an int array.
		/// </summary>
		/// <returns>
		/// Array of ints.
		/// </returns>
		internal int[] ToIntArray()
		{
			int[] values = new int[elements.Count];
			for (int i = 0; i < values.Length; i++)
			{
				PdfCosNumber number = elements[i] as PdfCosNumber;
				values[i] = (int)number.Value;
			}

			return values;
		}

		/// <summary>
		/// Returns the elements, which must all be numbers, as a double array.
		/// </summary>
		/// <returns>
		/// Array of doubles.
		/// </returns>
		internal double[] ToDoubleArray()
		{
			double[] values = new double[elements.Count];
			for (int i = 0; i < values.Length; i++)
			{
				PdfCosNumber number = elements[i] as PdfCosNumber;
				values[i] = number.Value;
			}

			return values;
		}

		/// <summary>
		/// Writes this instance to stream.
		/// </summary>
		/// <param name="table">The cross-references table.</param>
		/// <param name="version">The PDF version.</param>
		internal override void WriteTo(SaveContext table, long version)
		{
			ContentStreamWriter.WriteString(table.OutputStream, "[");
			for (int i = 0; i < elements.Count; i++)
			{
				// Elements that are containers are written as indirect references with generation
				// 0; other elements are written inline, each followed by a space.
				PdfCosDictionaryContainer container = elements[i] as PdfCosDictionaryContainer;
				if (container != null)
				{
					ContentStreamWriter.WriteIntegers(table.OutputStream, container.ObjectNumber);
					ContentStreamWriter.WriteString(table.OutputStream, "0 R ");
				}
				else
				{
					elements[i].WriteTo(table, version);
					ContentStreamWriter.WriteString(table.OutputStream, " ");
				}
			}

			ContentStreamWriter.WriteString(table.OutputStream, "]");
		}

		/// <summary>
		/// Tries to free resources and reduce memory usage.
		/// </summary>
		internal override void Release()
		{
			// Children release their resources first, then the list is emptied, so the array has
			// Length 0 afterwards.
			for (int i = 0; i < elements.Count; i++)
			{
				elements[i].Release();
			}

			this.elements.Clear();
		}

		/// <summary>
		/// Used to remove references during merge.
		/// </summary>
		/// <returns>
		/// Returns this object or it's copy if it is a container.
		/// </returns>
		internal override PdfCosObject Clone()
		{
			// Each element is copied in turn, so the result shares no element objects with this
			// array.
			PdfCosArray array = new PdfCosArray();
			for (int i = 0; i < elements.Count; i++)
			{
				array.Add(elements[i].Clone());
			}

			return array;
		}

		/// <summary>
		/// Determines whether objectToMatch is logical match of current instance.
		/// </summary>
		/// <param name="objectToMatch">The object to match.</param>
		/// <returns>true if match is logical.</returns>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			PdfCosArray array = objectToMatch as PdfCosArray;
			if (array == null)
			{
				return false;
			}

			// Lengths are compared first so the element loop stays within both arrays.
			if (array.Length != this.Length)
			{
				return false;
			}

			for (int i = 0; i < this.Length; i++)
			{
				PdfCosObject first = array.GetElement(i);
				PdfCosObject second = this.GetElement(i);
				if (!second.IsLogicalMatch(first))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="T:System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.Append("[");
			for (int i = 0; i < elements.Count; i++)
			{
				PdfCosDictionaryContainer container = elements[i] as PdfCosDictionaryContainer;
				if (container != null)
				{
					// The object number is used when set; a zero number falls back to
					// SourceObjectNumber, so text can be produced before numbers are assigned.
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0} 0 R ", container.ObjectNumber != 0 ? container.ObjectNumber : container.SourceObjectNumber);
				}
				else
				{
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0} ", elements[i].ToString());
				}
			}

			sb.Append("]");

			return sb.ToString();
		}
	}

	/// <summary>
	/// Represents a Cos binary string object.
	/// </summary>
	public class PdfCosBinaryString : PdfCosObject
	{
		/// <summary>
		/// Internal value.
		/// </summary>
		private byte[] value;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Core.Cos.PdfCosBinaryString" /> class.
		/// </summary>
		public PdfCosBinaryString()
		{
			this.objectType = PdfCosObjectType.String;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Core.Cos.PdfCosBinaryString" /> class.
		/// </summary>
		/// <param name="value">The value.</param>
		public PdfCosBinaryString(byte[] value)
			: this()
		{
			this.value = value;
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public byte[] Value
		{
			get
			{
				return this.value;
			}

			set
			{
				this.value = value;
			}
		}

		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="T:System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			if (this.value != null)
			{
				for (int i = 0; i < this.value.Length; i++)
				{
					// Each byte is shown as two uppercase hex digits, so an empty or null value
					// gives "<>".
					sb.AppendFormat("{0:X02}", this.value[i]);
				}
			}

			return "<" + sb.ToString() + ">";
		}

		/// <summary>
		/// Writes this instance to stream.
		/// </summary>
		/// <param name="table">The cross-references table.</param>
		/// <param name="version">The PDF version.</param>
		internal override void WriteTo(SaveContext table, long version)
		{
			string chars = "0123456789ABCDEF";
			int value = 0;
			// The bytes written are the result of Encrypt, not the raw value, so the written
			// bytes and ToString can differ.
			byte[] localValue = table.SecurityHandler.Encrypt(this.value, (int)version, 0);

			table.OutputStream.WriteByte((byte)'<');
			if (localValue != null)
			{
				for (int i = 0; i < localValue.Length; i++)
				{
					// Each byte becomes two hex digits, high nibble first: 0x3A is written as "3"
					// then "A".
					value = (localValue[i] >> 4) & 0xF;
					table.OutputStream.WriteByte((byte)chars[value]);

					value = localValue[i] & 0xF;
					table.OutputStream.WriteByte((byte)chars[value]);
				}
			}

			table.OutputStream.WriteByte((byte)'>');
		}

		/// <summary>
		/// Determines whether objectToMatch is logical match of current instance.
		/// </summary>
		/// <param name="objectToMatch">The object to match.</param>
		/// <returns>true if match is logical.</returns>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			// A binary string never matches any object, itself included.
			return false;
		}

		/// <summary>
		/// Used to remove references during merge.
		/// </summary>
		/// <returns>
		/// Returns this object or it's copy if it is a container.
		/// </returns>
		internal override PdfCosObject Clone()
		{
			return new PdfCosBinaryString(this.value);
		}
	}

	/// <summary>
	/// Represents a Cos boolean object.
	/// </summary>
	public class PdfCosBoolean : PdfCosObject
	{
		/// <summary>
		/// Internal value.
		/// </summary>
		private bool value;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Core.Cos.PdfCosBoolean" /> class.
		/// </summary>
		public PdfCosBoolean()
		{
			this.objectType = PdfCosObjectType.Bool;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Core.Cos.PdfCosBoolean" /> class.
		/// </summary>
		/// <param name="value">if set to true.</param>
		public PdfCosBoolean(bool value)
			: this()
		{
			this.value = value;
		}

		/// <summary>
		/// Internal true value.
		/// </summary>
		private static PdfCosBoolean trueValue = new PdfCosBoolean(true);

		/// <summary>
		/// Internal false value.
		/// </summary>
		private static PdfCosBoolean falseValue = new PdfCosBoolean(false);

		/// <summary>
		/// Gets the true.
		/// </summary>
		/// <value>The true.</value>
		public static PdfCosBoolean True
		{
			get
			{
				if (trueValue == null)
				{
					trueValue = new PdfCosBoolean(true);
				}

				return trueValue;
			}
		}

		/// <summary>
		/// Gets the false.
		/// </summary>
		/// <value>The false.</value>
		public static PdfCosBoolean False
		{
			get
			{
				if (falseValue == null)
				{
					falseValue = new PdfCosBoolean(false);
				}

				return falseValue;
			}
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public bool Value
		{
			get
			{
				return this.value;
			}

			set
			{
				this.value = value;
			}
		}

		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="T:System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			return this.value != false ? "true" : "false";
		}

		/// <summary>
		/// Writes this instance to stream.
		/// </summary>
		/// <param name="table">The cross-references table.</param>
		/// <param name="version">The PDF version.</param>
		internal override void WriteTo(SaveContext table, long version)
		{
			ContentStreamWriter.WriteString(table.OutputStream, this.value ? "true" : "false");
		}

		/// <summary>
		/// Determines whether objectToMatch is logical match of current instance.
		/// </summary>
		/// <param name="objectToMatch">The object to match.</param>
		/// <returns>true if match is logical.</returns>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			PdfCosBoolean boolean = objectToMatch as PdfCosBoolean;
			if (boolean == null)
			{
				return false;
			}

			return boolean.Value == this.Value;
		}

		/// <summary>
		/// Used to remove references during merge.
		/// </summary>
		/// <returns>
		/// Returns this object or it's copy if it is a container.
		/// </returns>
		internal override PdfCosObject Clone()
		{
			return new PdfCosBoolean(value);
		}
	}
}

namespace Mivoza.Pdf.Pcl
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;

	/// <summary>
	/// Represents null stream object.
	/// </summary>
	internal class SurrogateObject : PdfCosObject
	{
		/// <summary>
		/// The application object.
		/// </summary>
		private object application;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Pcl.SurrogateObject" /> class.
		/// </summary>
		internal SurrogateObject()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Pcl.SurrogateObject" /> class.
		/// </summary>
		/// <param name="value">The application.</param>
		internal SurrogateObject(object value)
		{
			this.application = value;
		}

		/// <summary>
		/// Gets or sets the application.
		/// </summary>
		/// <value>The application.</value>
		internal object Application
		{
			get
			{
				return this.application;
			}

			set
			{
				this.application = value;
			}
		}

		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="T:System.String" /> that represents this instance.</returns>
		public virtual string ToPdfString()
		{
			return "null";
		}

		/// <summary>
		/// Writes this instance to stream.
		/// </summary>
		/// <param name="table">The cross-references table.</param>
		/// <param name="version">The PDF version.</param>
		internal override void WriteTo(SaveContext table, long version)
		{
			ContentStreamWriter.WriteString(table.OutputStream, "null");
		}
	}

	/// <summary>
	/// Represents editable dictionary container.
	/// </summary>
	internal class SignatureDictionary : PdfCosDictionaryContainer
	{
		/// <summary>
		/// Stream position where the contents value starts.
		/// </summary>
		private long contentsStart;

		/// <summary>
		/// Stream position where the contents value ends.
		/// </summary>
		private long contentsEnd;

		/// <summary>
		/// Stream position where the byte range value starts.
		/// </summary>
		private long byteRangeStart;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Pcl.SignatureDictionary" /> class.
		/// </summary>
		internal SignatureDictionary()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Pcl.SignatureDictionary" /> class.
		/// </summary>
		/// <param name="dictionary">The dictionary.</param>
		internal SignatureDictionary(PdfCosDictionary dictionary)
		{
			string[] keys = dictionary.Keys;
			foreach (var item in keys)
			{
				// Every value is copied through Clone, so later edits to this container
				// do not reach the source dictionary.
				this[item] = dictionary[item].Clone();
			}

			var contentsCos = dictionary[PdfNames.Contents] as PdfCosString;
			if (contentsCos != null)
			{
				byte[] contents = contentsCos.BinaryValue;
				// Contents is replaced by raw text that is written verbatim, so its exact length
				// in the output is fixed and known once written; ContentsStart and
				// ContentsEnd then bound it in the stream.
				this[PdfNames.Contents] = new RawCosObject(PdfStringConverter.ToHexString(contents));
			}

			// The ByteRange value is a fixed-width run of spaces between brackets, written
			// verbatim, so the real offsets can later be written over it in place without shifting
			// any byte after it; ByteRangeStart records where that run starts.
			this[PdfNames.ByteRange] = new RawCosObject("[                                ]");
		}

		/// <summary>
		/// Gets or sets the ContentsStart.
		/// </summary>
		/// <value>The position where the contents value starts.</value>
		internal long ContentsStart
		{
			get
			{
				return this.contentsStart;
			}

			set
			{
				this.contentsStart = value;
			}
		}

		/// <summary>
		/// Gets or sets the ContentsEnd.
		/// </summary>
		/// <value>The position where the contents value ends.</value>
		internal long ContentsEnd
		{
			get
			{
				return this.contentsEnd;
			}

			set
			{
				this.contentsEnd = value;
			}
		}

		/// <summary>
		/// Gets or sets the ByteRangeStart.
		/// </summary>
		/// <value>The position where the byte range value starts.</value>
		internal long ByteRangeStart
		{
			get
			{
				return this.byteRangeStart;
			}

			set
			{
				this.byteRangeStart = value;
			}
		}

		/// <summary>
		/// Writes this instance to stream.
		/// </summary>
		/// <param name="table">The cross-references table.</param>
		/// <param name="version">The PDF version.</param>
		internal override void WriteTo(SaveContext table, long version)
		{
			// The object's offset goes into the cross-reference table before its header is
			// written, so it points at the "N 0 obj" line.
			table.ObjectOffsets[this.ObjectNumber] = table.OutputStream.Position;
			ContentStreamWriter.WriteIntegers(table.OutputStream, this.ObjectNumber);
			ContentStreamWriter.WriteString(table.OutputStream, "0 obj\n");
			ContentStreamWriter.WriteString(table.OutputStream, "<<\n");

			foreach (var item in this.Items)
			{
				var container = item.Value as PdfCosDictionaryContainer;
				// Values that are containers are written as "N 0 R" references rather than inline,
				// so their own content is written elsewhere.
				if (container != null)
				{
					ContentStreamWriter.WriteString(table.OutputStream, item.Key.Value + ' ');
					ContentStreamWriter.WriteIntegers(table.OutputStream, container.ObjectNumber);
					ContentStreamWriter.WriteString(table.OutputStream, "0 R\n");
				}
				else
				{
					ContentStreamWriter.WriteString(table.OutputStream, item.Key.Value + ' ');

					if (item.Key.Equals(PdfNames.ByteRange))
					{
						// Taken after the key and its space are written, so the position is the
						// first byte of the value itself.
						this.byteRangeStart = table.OutputStream.Position;
					}

					if (item.Key.Equals(PdfNames.Contents))
					{
						// Like the ByteRange position, this points at the first byte of the
						// Contents value, not at its key.
						this.contentsStart = table.OutputStream.Position;
					}

					item.Value.WriteTo(table, version);

					if (item.Key.Equals(PdfNames.Contents))
					{
						// Together with the start, this spans the written Contents value; for
						// example a start of 1000 and an end of 1514 cover 514 bytes.
						this.contentsEnd = table.OutputStream.Position;
					}
				}
			}

			ContentStreamWriter.WriteString(table.OutputStream, ">>");
			ContentStreamWriter.WriteString(table.OutputStream, "\nendobj\n");
		}
	}

	/// <summary>
	/// Writer container.
	/// </summary>
	internal class CatalogDictionary : PdfCosDictionaryContainer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Pcl.CatalogDictionary" /> class.
		/// </summary>
		internal CatalogDictionary()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Pcl.CatalogDictionary" /> class.
		/// </summary>
		/// <param name="dictionary">The dictionary.</param>
		internal CatalogDictionary(PdfCosDictionary dictionary)
			: base(dictionary)
		{
		}

		/// <summary>
		/// Collects the containers reachable from this container.
		/// </summary>
		/// <returns>
		/// Dictionary of the containers reachable from this container, including itself.
		/// </returns>
		internal Dictionary<IIndirectObject, bool> CollectContainers()
		{
			return CollectContainers(this);
		}

		internal static Dictionary<IIndirectObject, bool> CollectContainers(PdfCosObject root)
		{
			Stack<PdfCosObject> stack = new Stack<PdfCosObject>();
			stack.Push(root);

			var result = new Dictionary<IIndirectObject, bool>();
			while (stack.Count > 0)
			{
				PdfCosObject item = stack.Pop();
				switch (item.Type)
				{
					case PdfCosObjectType.CosContainer:
						// Entries of this type are recorded but not descended into.
						IndirectObject newContainer = item as IndirectObject;
						if (!result.ContainsKey(newContainer))
						{
							result[newContainer] = true;
						}

						break;
					case PdfCosObjectType.Cos:
						PdfCosDictionaryContainer dictionary = item as PdfCosDictionaryContainer;
						// A container is recorded before its values are pushed, so a cycle of
						// references through containers ends when it comes back to one already
						// recorded.
						if (!result.ContainsKey(dictionary))
						{
							result[dictionary] = true;
							var keys = dictionary.Keys;
							for (int i = 0; i < keys.Length; i++)
							{
								item = dictionary[keys[i]];
								switch (item.Type)
								{
									// Direct arrays and dictionaries are not recorded, so they are
									// walked each time they are reached; only containers stop
									// repeats.
									case PdfCosObjectType.Array:
									case PdfCosObjectType.CosContainer:
									case PdfCosObjectType.Dictionary:
										stack.Push(item);
										break;
									case PdfCosObjectType.Cos:
										var value = item as PdfCosDictionaryContainer;
										// Containers already recorded are not pushed again; the
										// check at the pop still covers one pushed twice before it
										// was recorded.
										if (!result.ContainsKey(value))
										{
											stack.Push(item);
										}

										break;
								}
							}
						}

						break;
					case PdfCosObjectType.Dictionary:
						{
							PdfCosDictionary dictionary2 = item as PdfCosDictionary;
							var keys = dictionary2.Keys;
							for (int i = 0; i < keys.Length; i++)
							{
								item = dictionary2[keys[i]];
								switch (item.Type)
								{
									case PdfCosObjectType.Array:
									case PdfCosObjectType.CosContainer:
									case PdfCosObjectType.Dictionary:
										stack.Push(item);
										break;
									case PdfCosObjectType.Cos:
										var value = item as PdfCosDictionaryContainer;
										if (!result.ContainsKey(value))
										{
											stack.Push(item);
										}

										break;
								}
							}
						}

						break;
					case PdfCosObjectType.Array:
						{
							PdfCosArray array = item as PdfCosArray;
							for (int i = 0; i < array.Length; i++)
							{
								item = array[i];
								switch (item.Type)
								{
									case PdfCosObjectType.Array:
									case PdfCosObjectType.CosContainer:
									case PdfCosObjectType.Dictionary:
										stack.Push(item);
										break;
									case PdfCosObjectType.Cos:
										var value = item as PdfCosDictionaryContainer;
										if (!result.ContainsKey(value))
										{
											stack.Push(item);
										}

										break;
								}
							}
						}

						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Collects the containers reachable from a page dictionary, without following other pages.
		/// </summary>
		/// <param name="dictionary">The dictionary.</param>
		/// <returns>
		/// Dictionary of the containers reachable from the dictionary.
		/// </returns>
		internal Dictionary<IIndirectObject, bool> CollectPageContainers(PdfCosDictionary dictionary)
		{
			Stack<PdfCosObject> stack = new Stack<PdfCosObject>();
			stack.Push(dictionary);
			// The start dictionary's Type is cleared during the walk so the /Page and /Pages check
			// below does not stop the walk at the start itself.
			dictionary[PdfNames.Type] = null;

			var result = new Dictionary<IIndirectObject, bool>();
			while (stack.Count > 0)
			{
				PdfCosObject item = stack.Pop();
				switch (item.Type)
				{
					case PdfCosObjectType.CosContainer:
						IndirectObject newContainer = item as IndirectObject;
						if (!result.ContainsKey(newContainer))
						{
							result[newContainer] = true;
						}

						break;
					case PdfCosObjectType.Cos:
						PdfCosDictionaryContainer container = item as PdfCosDictionaryContainer;
						string type = container.GetKeyValueAsString("/Type", string.Empty);
						// Other /Page and /Pages nodes are neither recorded nor followed, so the
						// walk stays within one page and does not spread through the page tree.
						if (type != "/Page" && type != "/Pages" && !result.ContainsKey(container))
						{
							result[container] = true;
							var keys = container.Keys;
							for (int i = 0; i < keys.Length; i++)
							{
								item = container[keys[i]];
								switch (item.Type)
								{
									case PdfCosObjectType.Array:
									case PdfCosObjectType.CosContainer:
									case PdfCosObjectType.Dictionary:
										stack.Push(item);
										break;
									case PdfCosObjectType.Cos:
										var value = item as PdfCosDictionaryContainer;
										if (!result.ContainsKey(value))
										{
											stack.Push(item);
										}

										break;
								}
							}
						}

						break;
					case PdfCosObjectType.Dictionary:
						{
							PdfCosDictionary dictionary2 = item as PdfCosDictionary;
							var keys = dictionary2.Keys;
							for (int i = 0; i < keys.Length; i++)
							{
								item = dictionary2[keys[i]];
								switch (item.Type)
								{
									case PdfCosObjectType.Array:
									case PdfCosObjectType.CosContainer:
									case PdfCosObjectType.Dictionary:
										stack.Push(item);
										break;
									case PdfCosObjectType.Cos:
										var value = item as PdfCosDictionaryContainer;
										if (!result.ContainsKey(value))
										{
											stack.Push(item);
										}

										break;
								}
							}
						}

						break;
					case PdfCosObjectType.Array:
						{
							PdfCosArray array = item as PdfCosArray;
							for (int i = 0; i < array.Length; i++)
							{
								item = array[i];
								switch (item.Type)
								{
									case PdfCosObjectType.Array:
									case PdfCosObjectType.CosContainer:
									case PdfCosObjectType.Dictionary:
										stack.Push(item);
										break;
									case PdfCosObjectType.Cos:
										var value = item as PdfCosDictionaryContainer;
										if (!result.ContainsKey(value))
										{
											stack.Push(item);
										}

										break;
								}
							}
						}

						break;
				}
			}

			// The Type is set to /Page afterwards whatever it held before the walk.
			dictionary[PdfNames.Type] = PdfNames.Page;
			return result;
		}
	}

	/// <summary>
	/// Represents Cos object reference.
	/// </summary>
	internal class PdfCosReference : PdfCosObject
	{
		/// <summary>
		/// Field objNum.
		/// </summary>
		private long objectNumber;

		/// <summary>
		/// Field genNum.
		/// </summary>
		private int generationNumber;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Pcl.PdfCosReference" /> class.
		/// </summary>
		public PdfCosReference()
		{
			this.objectType = PdfCosObjectType.IndirectReference;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Pcl.PdfCosReference" /> class.
		/// </summary>
		/// <param name="objectNumber">The object number.</param>
		/// <param name="generationNumber">The generation number.</param>
		public PdfCosReference(int objectNumber, int generationNumber)
			: this()
		{
			this.objectNumber = objectNumber;
			this.generationNumber = generationNumber;
		}

		/// <summary>
		/// Gets or sets the object number property.
		/// </summary>
		/// <value>The object number.</value>
		public long ObjectNumber
		{
			get
			{
				return objectNumber;
			}

			set
			{
				objectNumber = value;
			}
		}

		/// <summary>
		/// Gets or sets the generation number property.
		/// </summary>
		/// <value>The generation number.</value>
		public int GenerationNumber
		{
			get
			{
				return generationNumber;
			}

			set
			{
				generationNumber = value;
			}
		}

		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="T:System.String" /> that represents this instance.</returns>
		public virtual string ToPdfString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} {1} R", objectNumber, generationNumber);
		}

		/// <summary>
		/// Writes this instance to stream.
		/// </summary>
		/// <param name="table">The cross-references table.</param>
		/// <param name="version">The PDF version.</param>
		internal override void WriteTo(SaveContext table, long version)
		{
			// The object and generation numbers are written first, then "R".
			ContentStreamWriter.WriteIntegers(table.OutputStream, objectNumber, generationNumber);
			ContentStreamWriter.WriteString(table.OutputStream, "R");
		}

		/// <summary>
		/// Determines whether objectToMatch is logical match of current instance.
		/// </summary>
		/// <param name="objectToMatch">The object to match.</param>
		/// <returns>true if match is logical.</returns>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			PdfCosReference reference = objectToMatch as PdfCosReference;
			if (reference == null)
			{
				return false;
			}

			// References match only when both the object and the generation numbers are equal.
			return reference.ObjectNumber == this.ObjectNumber && reference.GenerationNumber == this.GenerationNumber;
		}
	}
}

/// <summary>
/// Contains the supporting PDF file structure classes.
/// </summary>
namespace Mivoza.Pdf.Core.Cos
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Pcl;

	/// <summary>
	/// Represents a Cos name object.
	/// </summary>
	public class PdfCosName : PdfCosObject
	{
		/// <summary>
		/// Internal name.
		/// </summary>
		private string value;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Core.Cos.PdfCosName" /> class.
		/// </summary>
		public PdfCosName()
		{
			this.objectType = PdfCosObjectType.Name;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Core.Cos.PdfCosName" /> class.
		/// </summary>
		/// <param name="value">The value.</param>
		public PdfCosName(string value)
			: this()
		{
			this.Value = value;
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public string Value
		{
			get
			{
				return value;
			}

			set
			{
				// Names must be non-empty and include their leading slash, such as "/Type".
				if (value == null || value.Length == 0)
				{
					throw new ArgumentNullException("Value cannot be null or empty.");
				}

				if (!value.StartsWith("/"))
				{
					throw new ArgumentException("PDF names must start with /.");
				}

				this.value = value;
			}
		}

		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="T:System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			return value;
		}

		/// <summary>
		/// Writes this instance to stream.
		/// </summary>
		/// <param name="table">The cross-references table.</param>
		/// <param name="version">The PDF version.</param>
		internal override void WriteTo(SaveContext table, long version)
		{
			// The name is passed through PdfUtils.EscapeName before writing, so the written bytes can
			// differ from Value and ToString.
			ContentStreamWriter.WriteString(table.OutputStream, PdfUtils.EscapeName(this.value, true));
		}

		/// <summary>
		/// Determines whether objectToMatch is logical match of current instance.
		/// </summary>
		/// <param name="objectToMatch">The object to match.</param>
		/// <returns>true if match is logical.</returns>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			PdfCosName name = objectToMatch as PdfCosName;
			if (name == null)
			{
				return false;
			}

			return name.Value == this.Value;
		}

		/// <summary>
		/// Used to remove references during merge.
		/// </summary>
		/// <returns>
		/// Returns this object or it's copy if it is a container.
		/// </returns>
		internal override PdfCosObject Clone()
		{
			return new PdfCosName(value);
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			PdfCosName name = obj as PdfCosName;
			if (name == null)
			{
				return false;
			}

			return value.CompareTo(name.Value) == 0;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current Object.</returns>
		public override int GetHashCode()
		{
			return value.GetHashCode();
		}
	}

	/// <summary>
	/// Represents a Cos null object.
	/// </summary>
	public class PdfCosNull : PdfCosObject
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Core.Cos.PdfCosNull" /> class.
		/// </summary>
		public PdfCosNull()
		{
			this.objectType = PdfCosObjectType.Null;
		}

		/// <summary>
		/// Internal null object.
		/// </summary>
		private static PdfCosNull nullValue;

		/// <summary>
		/// Gets the null.
		/// </summary>
		/// <value>The null.</value>
		internal static PdfCosNull Instance
		{
			get
			{
				if (nullValue == null)
				{
					nullValue = new PdfCosNull();
				}

				return nullValue;
			}
		}

		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="T:System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			return "null";
		}

		/// <summary>
		/// Writes this instance to stream.
		/// </summary>
		/// <param name="table">The cross-references table.</param>
		/// <param name="version">The PDF version.</param>
		internal override void WriteTo(SaveContext table, long version)
		{
			ContentStreamWriter.WriteString(table.OutputStream, "null");
		}

		/// <summary>
		/// Determines whether objectToMatch is logical match of current instance.
		/// </summary>
		/// <param name="objectToMatch">The object to match.</param>
		/// <returns>true if match is logical.</returns>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			PdfCosNull nullObject = objectToMatch as PdfCosNull;
			return nullObject != null;
		}
	}

	/// <summary>
	/// Represents a Cos number object.
	/// </summary>
	public class PdfCosNumber : PdfCosObject
	{
		/// <summary>
		/// Internal value.
		/// </summary>
		private double value;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Core.Cos.PdfCosNumber" /> class.
		/// </summary>
		public PdfCosNumber()
		{
			this.objectType = PdfCosObjectType.Number;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Core.Cos.PdfCosNumber" /> class.
		/// </summary>
		/// <param name="value">The value.</param>
		public PdfCosNumber(double value)
			: this()
		{
			this.value = value;
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public double Value
		{
			get
			{
				return value;
			}

			set
			{
				this.value = value;
			}
		}

		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="T:System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			// Up to nine decimal places, with trailing zeros dropped: 1.5 gives "1.5", 2.0 gives
			// "2" and 0.0000000001 gives "0".
			return value.ToString("0.#########", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Writes this instance to stream.
		/// </summary>
		/// <param name="table">The cross-references table.</param>
		/// <param name="version">The PDF version.</param>
		internal override void WriteTo(SaveContext table, long version)
		{
			ContentStreamWriter.WriteNumbers(table.OutputStream, value);
		}

		/// <summary>
		/// Determines whether objectToMatch is logical match of current instance.
		/// </summary>
		/// <param name="objectToMatch">The object to match.</param>
		/// <returns>true if match is logical.</returns>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			PdfCosNumber number = objectToMatch as PdfCosNumber;
			if (number == null)
			{
				return false;
			}

			return number.Value == this.Value;
		}

		/// <summary>
		/// Used to remove references during merge.
		/// </summary>
		/// <returns>
		/// Returns this object or it's copy if it is a container.
		/// </returns>
		internal override PdfCosObject Clone()
		{
			return new PdfCosNumber(value);
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			PdfCosNumber number = obj as PdfCosNumber;
			if (number == null)
			{
				return false;
			}

			return this.value == number.Value;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current Object.</returns>
		public override int GetHashCode()
		{
			return value.GetHashCode();
		}
	}
}

namespace Mivoza.Pdf.Pcl
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using Mivoza.Pdf.Core.Cos;

	/// <summary>
	/// Represents generic PDF container object.
	/// </summary>
	internal class RawCosObject : PdfCosObject
	{
		/// <summary>
		/// Internal string value.
		/// </summary>
		private string stringValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Pcl.RawCosObject" /> class.
		/// </summary>
		internal RawCosObject()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Pcl.RawCosObject" /> class.
		/// </summary>
		/// <param name="stringValue">The string value.</param>
		internal RawCosObject(string stringValue)
		{
			this.Value = stringValue;
		}

		/// <summary>
		/// Gets or sets the PDF container.
		/// </summary>
		/// <value>The value.</value>
		internal string Value
		{
			get
			{
				return this.stringValue;
			}

			set
			{
				// The text is written verbatim, so it must be non-empty.
				if (value == null || value.Length == 0)
				{
					throw new ArgumentNullException("Value property cannot be null or empty.");
				}

				this.stringValue = value;
			}
		}

		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="T:System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			return stringValue;
		}

		/// <summary>
		/// Writes this instance to stream.
		/// </summary>
		/// <param name="table">The cross-references table.</param>
		/// <param name="version">The PDF version.</param>
		internal override void WriteTo(SaveContext table, long version)
		{
			ContentStreamWriter.WriteString(table.OutputStream, this.ToString());
		}

		/// <summary>
		/// Determines whether objectToMatch is logical match of current instance.
		/// </summary>
		/// <param name="objectToMatch">The object to match.</param>
		/// <returns>true if match is logical.</returns>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			RawCosObject container = objectToMatch as RawCosObject;
			if (container == null)
			{
				return false;
			}

			return container.Value == this.Value;
		}
	}
}
