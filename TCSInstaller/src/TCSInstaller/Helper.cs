using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Runtime.InteropServices;

using System.IO;

using System.Data;
using System.Windows;
using System.Drawing;

using System.Xml;
using System.Xml.Serialization;

using System.Diagnostics;
using System.Management;
using welvario.logger;
using System.ServiceProcess;
using System.Collections;

namespace TCSInstaller
{
	/// <summary>
	/// Helper class
	/// </summary>
	public static class Helper
	{
		private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(Helper));
		/// <summary>
		/// Represents the BuildInsertItems method
		/// </summary>
		/// <param name="dt">DataTable with rows to insert</param>
		/// <param name="isAppend">Do append or not</param>
		public delegate void BuildInsertItems(DataTable dt, string tableName, bool isAppend = false);

		#region OS Detection

		/// <summary>
		/// Represents the OSVERSIONINFO strutcure
		/// </summary>
		public struct OSVERSIONINFO
		{
			/// <summary>
			/// OSVERSIONINFO size
			/// </summary>
			public Int32 dwOSVersionInfoSize;

			/// <summary>
			/// Major version
			/// </summary>
			public Int32 dwMajorVersion;

			/// <summary>
			/// Minor version
			/// </summary>
			public Int32 dwMinorVersion;

			/// <summary>
			/// Build version
			/// </summary>
			public Int32 dwBuildNumber;

			/// <summary>
			/// Platform id
			/// </summary>
			public Int32 dwPlatformId;

			/// <summary>
			/// Service pack
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string szCSDVersion;
		}

		/// <summary>
		/// Returns information about the structure
		/// </summary>
		/// <param name="o">OSVERSIONINFO</param>
		/// <returns>true for success</returns>
		[DllImport("kernel32.Dll")]
		public static extern short GetVersionEx(ref OSVERSIONINFO o);

		[DllImport("KERNEL32.DLL", EntryPoint = "RtlZeroMemory")]
		public static extern bool ZeroMemory(IntPtr Destination, int Length);

		#endregion

		/// <summary>
		/// Returns DataTable for given query
		/// </summary>
		/// <param name="comText">Command text</param>
		/// <param name="conn">Connection string</param>
		/// <param name="message">Operation message</param>
		/// <returns>DataTable</returns>
		public static DataTable GetTable(string comText, string conn, out string message)
		{
			// This assumes the returned DataSet holds at least one table; otherwise the indexer
			// throws.
			DataTable dsRet = HelperDAC.PrepareTable(comText, conn, out message).Tables[0];

			return dsRet;
		}

		/// <summary>
		/// Returns new DataTable filtering data from parent using the row filter and sort
		/// </summary>
		/// <param name="table">Parent DataTable</param>
		/// <param name="strRowFliter">Row filter</param>
		/// <param name="strSort">Sort expression</param>
		/// <returns>DataTable</returns>
		public static DataTable FilteredParentTable(DataTable table, string strRowFliter, string strSort)
		{
			if (table != null)
			{
				// CurrentRows excludes deleted rows. A null table gives null rather than an empty
				// table.
				DataView dv = new DataView(table, strRowFliter, strSort, DataViewRowState.CurrentRows);
				return dv.ToTable();
			}

			return null;
		}

		/// <summary>
		/// Decrypt file into another using DES Cryptographer
		/// </summary>
		/// <param name="sInputFilename">Encrypted filename</param>
		/// <param name="sOutputFilename">Decrypted filename</param>
		/// <param name="sKey">Key to use</param>
		public static void DecryptFile(string sInputFilename, string sOutputFilename, string sKey)
		{
			// sKey must be exactly 8 ASCII characters. Its bytes serve as both Key and IV, and any
			// other length makes the Key setter throw.
			System.Security.Cryptography.DESCryptoServiceProvider DES = new System.Security.Cryptography.DESCryptoServiceProvider();

			//A 64 bit key and IV is required for this provider.
			//Set secret key For DES algorithm.
			DES.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
			//Set initialization vector.
			DES.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);

			//Create a file stream to read the encrypted file back.
			using (System.IO.FileStream fsread = new System.IO.FileStream(sInputFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			{
				//Create a DES decryptor from the DES instance.
				System.Security.Cryptography.ICryptoTransform desdecrypt = DES.CreateDecryptor();
				//Create crypto stream set to read and do a 
				//DES decryption transform on incoming bytes.
				using (System.Security.Cryptography.CryptoStream cryptostreamDecr = new System.Security.Cryptography.CryptoStream(fsread, desdecrypt, System.Security.Cryptography.CryptoStreamMode.Read))
				{
					// OpenOrCreate does not truncate an existing file, so a longer old file would
					// keep its trailing bytes. Callers here pass new GUID-based names.
					using (System.IO.FileStream eWrite = new System.IO.FileStream(sOutputFilename, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write))
					{
						cryptostreamDecr.CopyTo(eWrite);

						eWrite.Flush();
						eWrite.Close();
					}

					cryptostreamDecr.Close();
				}

				fsread.Close();
			}
		}

		/// <summary>
		/// Decrypt and insert data from stream into database
		/// </summary>
		/// <param name="sInputFilename">Encrypted filename</param>
		/// <param name="sKey">Key to use</param>
		/// <param name="insertProductData">BuildInsertItems delegate</param>
		/// <param name="version">product version</param>
		/// <param name="strReadTagName">node name to read</param>

		public static void DecryptStreamProductAndInsert(string sInputFilename, string sKey, BuildInsertItems insertProductData, out string version, string strReadTagName = "TCSProductXml")
		{
			const int bufferSize = 8192;                   //process 8k at time

			// ApplicationData is the per-user roaming folder, so the temporary files live under
			// the current user's profile.
			string programData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			string pathTempFolder = programData + "\\MELROREL\\Install\\Patches";
			version = "";
			if (!Directory.Exists(pathTempFolder))
			{
				Directory.CreateDirectory(pathTempFolder);
			}

			byte[] buffer = new byte[bufferSize];

			//Create a file stream to read the encrypted file back.
			using (FileStream fsread = new FileStream(sInputFilename, FileMode.Open, FileAccess.Read))
			{
				using (XmlReader reader = XmlReader.Create(new StreamReader(fsread)))
				{
					// After a ReadElement... call, the reader is already on the node after the end
					// tag; the next Read() in this loop then moves past that node.
					while (reader.Read())
					{
						try
						{
							if (reader.NodeType == XmlNodeType.Element && reader.Name == "Version")
							{
								// Version may appear anywhere in the file. If it appears more than
								// once, the last value wins.
								version = reader.ReadElementContentAsString();
							}
							else if (reader.NodeType == XmlNodeType.Element && reader.Name == strReadTagName)
							{
								// Each element gets its own GUID-named pair of files, so several
								// product elements in one input never collide.
								string encryptedFilename = System.IO.Path.Combine(pathTempFolder, String.Format("{0}data.encrypt", Guid.NewGuid()));
								string decryptedFilename = System.IO.Path.Combine(pathTempFolder, String.Format("{0}data.xml", Guid.NewGuid()));
								string tableName = reader.GetAttribute("TableName");

								//Write base64 string into file and save it
								using (FileStream fsWrite = new FileStream(encryptedFilename, FileMode.Create, FileAccess.ReadWrite))
								{
									using (BinaryWriter bw = new BinaryWriter(fsWrite))
									{
										//Read node by node from xml file and use the data
										int cnt;
										// The value is decoded in chunks of up to 8192 bytes. The
										// call returns 0 once the element's content is exhausted.
										while ((cnt = reader.ReadElementContentAsBase64(buffer, 0, bufferSize)) > 0)
										{
											bw.Write(buffer, 0, cnt);
										}

										bw.Close();
									}
									fsWrite.Close();
								}

								//Let decrypt this file
								DecryptFile(encryptedFilename, decryptedFilename, sKey);

								DataSet ds = new DataSet();
								ds.ReadXml(decryptedFilename);

								if (insertProductData != null)
								{
									// Only the first table of the decrypted DataSet is passed on.
									// tableName is null when the element has no TableName
									// attribute.
									insertProductData(ds.Tables[0], tableName);
								}

								File.Delete(encryptedFilename);
								File.Delete(decryptedFilename);
							}
						}
						catch (Exception ex)
						{
							// A failing element is logged and skipped; reading continues with the
							// rest of the file.
							LoggerAsync.Current.LogError(ex);
						}
					}

					reader.Close();
				}

				fsread.Close();
			}
		}


		public static void DecryptStreamResourceAndInsert(string sInputFilename, string sKey, BuildInsertItems buildInsertItems, out string version, string strReadTagName = "TCSResourceXml")
		{
			string programData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			string pathTempFolder = programData + "\\MELROREL\\Install\\Patches";
			version = "";
			if (!Directory.Exists(pathTempFolder))
			{
				Directory.CreateDirectory(pathTempFolder);
			}

			DataTable dt = CreateResourceTable();
			DataTable dtCategory = CreateResourceCategoryTable();

			string decryptedFilename = System.IO.Path.Combine(pathTempFolder, $"{Guid.NewGuid()}data.xml");
			DecryptFile(sInputFilename, decryptedFilename, sKey);

			string strRessourceTableName = "";
			string strRessourceCategoryTableName = "";
			//Create a file stream to read the decrypted file back.

			using (FileStream fsread = new FileStream(decryptedFilename, FileMode.Open, FileAccess.Read))
			{
				using (XmlReader reader = XmlReader.Create(new StreamReader(fsread)))
				{
					DataRow dtRow = null;
					DataRow dtRowResourceCategory = null;

					while (reader.Read())
					{
						try
						{
							if (reader.NodeType == XmlNodeType.Element)
							{
								switch (reader.Name)
								{
									case "Version":
										version = reader.ReadElementContentAsString();
										break;

									case "TCSResourceCategory":
										strRessourceCategoryTableName = reader.GetAttribute("TableName");

										//Create additional row for resource categories
										dtRowResourceCategory = dtCategory.NewRow();
										// The row is added to the table before its fields are
										// read. If a later field fails to parse, the row stays in
										// the table with only the values set so far, and the
										// exception is logged.
										dtCategory.Rows.Add(dtRowResourceCategory);
										break;

									case "ResourceCategoryId":
										// This case also runs if no TCSResourceCategory element
										// came first; the null row then throws, and the catch
										// below logs it. Value is read from the sibling element
										// that directly follows.
										dtRowResourceCategory["ResourceCategoryId"] = Convert.ToInt32(reader.ReadElementContentAsString());
										dtRowResourceCategory["Value"] = reader.ReadElementContentAsString();
										break;

									case "TCSResourceXml":
										strRessourceTableName = reader.GetAttribute("TableName");

										//Create additional row for resource;
										dtRow = dt.NewRow();
										dt.Rows.Add(dtRow);
										break;


									case "ResourceId":
										// Each ReadElementContentAsString call consumes one whole
										// element and moves on, so the children after ResourceId
										// must appear in exactly this order: Name, Data,
										// Thumbnail, ThumbnailRollOver, Type, Size, CreatedOn,
										// ResourceName, ResourceSize, Length, ResourceCategory,
										// ImageName, Scanner, TCSVisible, ResourceCategoryId.
										// Reordering either the file or these lines shifts every
										// later value into the wrong column.
										dtRow["ResourceId"] = Guid.Parse(reader.ReadElementContentAsString());
										dtRow["Name"] = reader.ReadElementContentAsString();

										GetDataFromBase64("Data", reader, dtRow);
										GetDataFromBase64("Thumbnail", reader, dtRow);
										GetDataFromBase64("ThumbnailRollOver", reader, dtRow);

										dtRow["Type"] = Convert.ToChar(reader.ReadElementContentAsString());
										dtRow["Size"] = Convert.ToInt64(reader.ReadElementContentAsString());
										dtRow["CreatedOn"] = Convert.ToDateTime(reader.ReadElementContentAsString());
										dtRow["ResourceName"] = reader.ReadElementContentAsString();
										dtRow["ResourceSize"] = reader.ReadElementContentAsString();
										dtRow["Length"] = reader.ReadElementContentAsString();
										dtRow["ResourceCategory"] = reader.ReadElementContentAsString();
										dtRow["ImageName"] = reader.ReadElementContentAsString();
										dtRow["Scanner"] = reader.ReadElementContentAsString();
										dtRow["TCSVisible"] = Convert.ToBoolean(reader.ReadElementContentAsString());
										dtRow["ResourceCategoryId"] = Convert.ToInt32(reader.ReadElementContentAsString());
										break;
								}
							}
						}
						catch (Exception ex)
						{
							LoggerAsync.Current.LogError(ex);
						}
					}

					reader.Close();
				}

				fsread.Close();
			}

			// Category rows are passed on only when the input file name contains "000". For any
			// other file they are parsed and then discarded.
			if ((dtCategory.Rows.Count > 0) && (sInputFilename.Contains("000")) && (buildInsertItems != null))
			{
				// Both tables are sent with isAppend true. Categories always go before resources.
				buildInsertItems(dtCategory, strRessourceCategoryTableName,true);
			}

			if ((dt.Rows.Count > 0) && (buildInsertItems != null))
			{
				buildInsertItems(dt, strRessourceTableName, true);
			}

			File.Delete(decryptedFilename);
			
		}

		public static void DecryptStreamResourceLanguageAndInsert(string sInputFilename, string sKey, BuildInsertItems buildInsertItems, out string version, string strReadTagName = "TCSResourceLanguageXml")
		{
			string programData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			string pathTempFolder = programData + "\\MELROREL\\Install\\Patches";
			version = "";
			if (!Directory.Exists(pathTempFolder))
			{
				Directory.CreateDirectory(pathTempFolder);
			}

			DataTable dt = CreateResourceLanguageTable();
			DataTable dtCategory = CreateResourceCategoryLanguageTable();

			string decryptedFilename = System.IO.Path.Combine(pathTempFolder, $"{Guid.NewGuid()}datalang.xml");
			DecryptFile(sInputFilename, decryptedFilename, sKey);

			string strRessourceTableName = "";
			string strRessourceCategoryTableName = "";
			//Create a file stream to read the decrypted file back.

			using (FileStream fsread = new FileStream(decryptedFilename, FileMode.Open, FileAccess.Read))
			{
				using (XmlReader reader = XmlReader.Create(new StreamReader(fsread)))
				{
					DataRow dtRow = null;
					DataRow dtRowResourceCategory = null;

					while (reader.Read())
					{
						try
						{
							if (reader.NodeType == XmlNodeType.Element)
							{
								switch (reader.Name)
								{
									case "Version":
										version = reader.ReadElementContentAsString();
										break;

									case "TCSResourceLanguageCategory":
										strRessourceCategoryTableName = reader.GetAttribute("TableName");

										//Create additional row for resource categories
										dtRowResourceCategory = dtCategory.NewRow();
										dtCategory.Rows.Add(dtRowResourceCategory);
										break;

									case "LanguageMappingId":
										dtRowResourceCategory["LanguageMappingId"] = Guid.Parse(reader.ReadElementContentAsString());
										dtRowResourceCategory["Lang"] = reader.ReadElementContentAsString();
										// Non-numeric or empty text becomes DBNull, which the
										// column allows.
										dtRowResourceCategory["SourceIntId"] = int.TryParse(reader.ReadElementContentAsString(), out int sourceId) ? (object)sourceId : DBNull.Value;
										dtRowResourceCategory["SourceGuidId"] = Guid.TryParse(reader.ReadElementContentAsString(), out Guid sourceGuidId) ? (object)sourceGuidId : DBNull.Value;

										string sourceStringKey = reader.ReadElementContentAsString();
										// An empty key is stored as DBNull rather than an empty
										// string.
										dtRowResourceCategory["SourceStringKey"] = string.IsNullOrEmpty(sourceStringKey) ? (object)DBNull.Value : sourceStringKey;

										dtRowResourceCategory["TableName"] = reader.ReadElementContentAsString();
										dtRowResourceCategory["FieldName"] = reader.ReadElementContentAsString();
										dtRowResourceCategory["Value"] = reader.ReadElementContentAsString();
										break;

									case "TCSResourceLanguageXml":
										strRessourceTableName = reader.GetAttribute("TableName");

										//Create additional row for resource;
										dtRow = dt.NewRow();
										dt.Rows.Add(dtRow);
										break;

									case "ResourcesLanguageId":
										// Same fixed-order rule as the resource case:
										// ResourcesLanguageId, ResourcesId, Lang, CreatedDate,
										// IsActive and ResourceName are consumed one element per
										// call, followed by Size and the three blobs.
										dtRow["ResourcesLanguageId"] = Guid.Parse(reader.ReadElementContentAsString());
										dtRow["ResourcesId"] = Guid.Parse(reader.ReadElementContentAsString());
										dtRow["Lang"] = reader.ReadElementContentAsString();
										dtRow["CreatedDate"] = Convert.ToDateTime(reader.ReadElementContentAsString());
										dtRow["IsActive"] = Convert.ToBoolean(reader.ReadElementContentAsString());
										dtRow["ResourceName"] = reader.ReadElementContentAsString();

										// An empty Size element would make Convert.ToInt64 throw,
										// so it is stepped over and Size stays DBNull.
										if (!reader.IsEmptyElement)
										{
											dtRow["Size"] = Convert.ToInt64(reader.ReadElementContentAsString());
										}
										else
										{
											reader.Read();
										}

										// An empty blob element is stepped over so the column
										// stays DBNull instead of holding an empty byte array.
										if (reader.IsEmptyElement)
										{
											reader.Read();
										}
										else
										{
											GetDataFromBase64("Data", reader, dtRow);
										}

										if (reader.IsEmptyElement)
										{
											reader.Read();
										}
										else
										{
											GetDataFromBase64("Thumbnail", reader, dtRow);
										}

										if (reader.IsEmptyElement)
										{
											reader.Read();
										}
										else
										{
											GetDataFromBase64("ThumbnailRollOver", reader, dtRow);
										}
										break;
								}
							}
						}
						catch (Exception ex)
						{
							LoggerAsync.Current.LogError(ex);
						}
					}

					reader.Close();
				}

				fsread.Close();
			}

			if ((dtCategory.Rows.Count > 0) && (buildInsertItems != null))
			{
				buildInsertItems(dtCategory, strRessourceCategoryTableName, true);
			}

			if ((dt.Rows.Count > 0) && (buildInsertItems != null))
			{
				buildInsertItems(dt, strRessourceTableName, true);
			}

			File.Delete(decryptedFilename);

		}
		private static void GetDataFromBase64(string columnName, XmlReader reader, DataRow dtRow)
		{
			// The element is always consumed, even when dtRow is null, so the reader stays aligned
			// with the following elements.
			string str = reader.ReadElementContentAsString();
			if (dtRow != null)
			{
				dtRow[columnName] = Convert.FromBase64String(str);
			}
			str = null;
			// This forces a full garbage collection after every blob column, three times per row.
			System.GC.Collect();
		}

		private static DataTable CreateResourceTable()
		{
			// The column names must match the strings used with dtRow[...] above. The table name
			// passed to the insert delegate comes from the XML TableName attribute, not from this
			// TableName.
			DataTable table = new DataTable() { TableName = "Resource" };

			DataColumn col = new DataColumn("ResourceId", typeof(System.Guid));
			table.Columns.Add(col);

			col = new DataColumn("ResourceName", typeof(string));
			table.Columns.Add(col);

			col = new DataColumn("ResourceSize", typeof(string));
			table.Columns.Add(col);

			col = new DataColumn("Length", typeof(string));
			table.Columns.Add(col);

			col = new DataColumn("Name", typeof(string));
			table.Columns.Add(col);

			col = new DataColumn("ResourceCategory", typeof(string));
			table.Columns.Add(col);

			col = new DataColumn("ImageName", typeof(string));
			table.Columns.Add(col);

			col = new DataColumn("Scanner", typeof(string));
			table.Columns.Add(col);

			col = new DataColumn("Size", typeof(long));
			table.Columns.Add(col);

			col = new DataColumn("Data", typeof(Byte[])) { AllowDBNull = true };
			table.Columns.Add(col);

			col = new DataColumn("Thumbnail", typeof(Byte[])) { AllowDBNull = true };
			table.Columns.Add(col);

			col = new DataColumn("ThumbnailRollOver", typeof(Byte[])) { AllowDBNull = true };
			table.Columns.Add(col);

			col = new DataColumn("Type", typeof(char));
			table.Columns.Add(col);

			col = new DataColumn("CreatedOn", typeof(System.DateTime));
			table.Columns.Add(col);

			col = new DataColumn("TCSVisible", typeof(bool));
			table.Columns.Add(col);

			col = new DataColumn("ResourceCategoryId", typeof(int));
			table.Columns.Add(col);

			return table;
		}

		private static DataTable CreateResourceCategoryTable()
		{
			DataTable table = new DataTable() { TableName = "ResourceCategories" };

			DataColumn col = new DataColumn("ResourceCategoryId", typeof(int));
			table.Columns.Add(col);

			col = new DataColumn("Value", typeof(string));
			table.Columns.Add(col);
			return table;
		}

		private static DataTable CreateResourceLanguageTable()
		{
			DataTable table = new DataTable() { TableName = "ResourcesLanguage" };

			DataColumn col = new DataColumn("ResourcesLanguageId", typeof(System.Guid));
			table.Columns.Add(col);

			col = new DataColumn("ResourcesId", typeof(System.Guid));
			table.Columns.Add(col);

			col = new DataColumn("Lang", typeof(string));
			table.Columns.Add(col);

			col = new DataColumn("CreatedDate", typeof(System.DateTime));
			table.Columns.Add(col);

			col = new DataColumn("IsActive", typeof(bool));
			table.Columns.Add(col);

			col = new DataColumn("ResourceName", typeof(string));
			table.Columns.Add(col);

			// Size allows DBNull because an empty Size element leaves it unset.
			col = new DataColumn("Size", typeof(long)) { AllowDBNull = true };
			table.Columns.Add(col);

			col = new DataColumn("Data", typeof(Byte[])) { AllowDBNull = true };
			table.Columns.Add(col);

			col = new DataColumn("Thumbnail", typeof(Byte[])) { AllowDBNull = true };
			table.Columns.Add(col);

			col = new DataColumn("ThumbnailRollOver", typeof(Byte[])) { AllowDBNull = true };
			table.Columns.Add(col);

			return table;
		}

		private static DataTable CreateResourceCategoryLanguageTable()
		{
			DataTable table = new DataTable() { TableName = "LookupMappingLanguage" };

			DataColumn col = new DataColumn("LanguageMappingId", typeof(System.Guid));
			table.Columns.Add(col);

			col = new DataColumn("Lang", typeof(string));
			table.Columns.Add(col);

			col = new DataColumn("SourceIntId", typeof(int)) { AllowDBNull = true };
			table.Columns.Add(col);

			col = new DataColumn("SourceGuidId", typeof(System.Guid)) { AllowDBNull = true };
			table.Columns.Add(col);

			col = new DataColumn("SourceStringKey", typeof(string)) { AllowDBNull = true };
			table.Columns.Add(col);

			col = new DataColumn("TableName", typeof(string));
			table.Columns.Add(col);

			col = new DataColumn("FieldName", typeof(string));
			table.Columns.Add(col);

			col = new DataColumn("Value", typeof(string));
			table.Columns.Add(col);

			return table;
		}

		public static string DecryptDataProduct(string sInputFilename, string sKey)
		{
			// The same 8-character key rule applies. The entire plaintext is returned as one
			// string.
			System.Security.Cryptography.DESCryptoServiceProvider DES = new System.Security.Cryptography.DESCryptoServiceProvider();

			//A 64 bit key and IV is required for this provider.
			//Set secret key For DES algorithm.
			DES.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
			//Set initialization vector.
			DES.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);

			//Create a file stream to read the encrypted file back.
			System.IO.FileStream fsread = new System.IO.FileStream(sInputFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			//Create a DES decryptor from the DES instance.
			System.Security.Cryptography.ICryptoTransform desdecrypt = DES.CreateDecryptor();
			//Create crypto stream set to read and do a 
			//DES decryption transform on incoming bytes.
			System.Security.Cryptography.CryptoStream cryptostreamDecr = new System.Security.Cryptography.CryptoStream(fsread, desdecrypt, System.Security.Cryptography.CryptoStreamMode.Read);

			System.IO.StreamReader reader = new System.IO.StreamReader(cryptostreamDecr);

			string strData = reader.ReadToEnd();

			return strData;
		}

		/// <summary>
		/// Get line count for file
		/// </summary>
		/// <param name="sInputFilename">File to read</param>
		/// <returns>integer quantity</returns>
		public static int LineCount(string sInputFilename, string sKey)
		{
			StringBuilder sb = new StringBuilder();

			System.Security.Cryptography.DESCryptoServiceProvider DES = new System.Security.Cryptography.DESCryptoServiceProvider();

			//A 64 bit key and IV is required for this provider.
			//Set secret key For DES algorithm.
			DES.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
			//Set initialization vector.
			DES.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);

			//Create a file stream to read the encrypted file back.
			System.IO.FileStream fsread = new System.IO.FileStream(sInputFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			//Create a DES decryptor from the DES instance.
			System.Security.Cryptography.ICryptoTransform desdecrypt = DES.CreateDecryptor();
			//Create crypto stream set to read and do a 
			//DES decryption transform on incoming bytes.
			System.Security.Cryptography.CryptoStream cryptostreamDecr = new System.Security.Cryptography.CryptoStream(fsread, desdecrypt, System.Security.Cryptography.CryptoStreamMode.Read);

			// The whole file is decrypted just to count its lines.
			int lineCount = 0;

			using (StreamReader reader = new StreamReader(cryptostreamDecr))
			{
				while (reader.ReadLine() != null)
				{
					lineCount++;
				}
			}

			desdecrypt = null;

			return lineCount;
		}

		public static string GetVersion(string xml)
		{
			string ret = "";
			// For example, "<Version>1.2</Version><X>" is cut to "<Version>1.2" and then, after
			// the 9-character "<Version>", to "1.2". If there is no closing tag, or it sits at
			// index 0, the result is "".
			int index = xml.LastIndexOf("</Version>");

			if (index > 0)
			{
				ret = xml.Substring(0, index);
			}

			if (ret.Contains("<Version>"))
			{
				index = ret.LastIndexOf("<Version>");
				ret = ret.Substring(index + 9);
			}

			return ret.Trim();
		}

		/// <summary>
		/// Import data from encrypt data file using the number of lines to increment progress bar
		/// </summary>
		/// <param name="sInputFilename">File to read</param>
		/// <param name="sKey">Decription key</param>
		/// <param name="progressBar">Progress bar UI</param>
		/// <param name="objInstall">SQLExpressInstall object</param>
		/// <param name="connectionString">Connection string to use</param>
		/// <param name="tb">Text box to show current status</param>
		/// <param name="value">Status text</param>
		/// <param name="totalFiles">Total files</param>
		/// <param name="curFile">Current file number</param>
		public static string ImportDataRsources(
			Window wnd, 
			Delegate _delegate, 
			ProgressBar progressBar, 
			SQLExpressInstall objInstall, 
			string sInputFilename, 
			string sKey, 
			string connectionString, 
			TextBlock tb, 
			string value, 
			int totalFiles, 
			int curFile)
		{
			string errmessage = "";

			StringBuilder sb = new StringBuilder();

			System.Security.Cryptography.DESCryptoServiceProvider DES = new System.Security.Cryptography.DESCryptoServiceProvider();

			//A 64 bit key and IV is required for this provider.
			//Set secret key For DES algorithm.
			DES.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
			//Set initialization vector.
			DES.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);

			//Create a file stream to read the encrypted file back.
			System.IO.FileStream fsread = new System.IO.FileStream(sInputFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			//Create a DES decryptor from the DES instance.
			System.Security.Cryptography.ICryptoTransform desdecrypt = DES.CreateDecryptor();
			//Create crypto stream set to read and do a 
			//DES decryption transform on incoming bytes.
			System.Security.Cryptography.CryptoStream cryptostreamDecr = new System.Security.Cryptography.CryptoStream(fsread, desdecrypt, System.Security.Cryptography.CryptoStreamMode.Read);

			
			string addMessage = "";

			// The file is decrypted a second time here only to get the line count for the progress
			// bar.
			int maxLines = Helper.LineCount(sInputFilename, sKey);

			progressBar.Minimum = 0;
			// Each file owns a band of 100 units, so curFile is zero-based. For example, with
			// totalFiles 3 and curFile 1, this file moves the bar from 100 toward 200.
			progressBar.Maximum = 100 * totalFiles;

			using (StreamReader reader = new StreamReader(cryptostreamDecr))
			{
				int val = 100 * curFile;

				string line = "";
				while ((line = reader.ReadLine()) != null)
				{
					// This is integer division: with 40 lines each line adds 2, giving 180 at the
					// end. If the file has no lines, the loop body never runs, so this cannot
					// divide by zero.
					val += 100 / maxLines;
					SetProgressBarValue(wnd, _delegate, val);

					TCSInstaller.Helper.SetText(tb, value);

					if (!string.IsNullOrEmpty(Helper.GetVersion(line)))
					{
						// The returned string is the last version found, not an error text.
						errmessage = Helper.GetVersion(line);
					}

					int index = line.LastIndexOf("</Version>");
					if (index > 0)
					{
						// 10 is the length of "</Version>"; everything up to and including that
						// tag is dropped.
						line = line.Substring(index + 10);
					}

					line = line.Replace("<TCS:ResourceXml>", "").Replace("</TCS:ResourceXml>", "");

					if (line.Trim().Length > 0)
					{
						Resource resource = StringToResourceInfo(line);
						resource.ConnectionString = connectionString;

						addMessage = "";
						// A failed Add shows a message box and the loop continues with the next
						// line.
						if (!resource.Add(objInstall, out addMessage))
						{
							System.Windows.MessageBox.Show(addMessage, "MELROREL Installation Center", MessageBoxButton.OK, MessageBoxImage.Error);
						}

						line = null;
						resource.Dispose();
						GC.Collect();
					}
				}
			}

			return errmessage;
		}

		/// <summary>
		/// Convert string xml to datatable
		/// </summary>
		/// <param name="xml">XML string</param>
		/// <returns>DataTable</returns>
		public static DataTable XmlToDataTable(string xml)
		{
			StringReader read = new StringReader(xml);
			DataTable table = new DataTable();
			// DataTable.ReadXml requires an inline schema in the XML; without one it throws.
			table.ReadXml(read);

			return table;
		}


		/// <summary>
		/// Convert string to ResourceInfo
		/// </summary>
		/// <param name="str">String to convert</param>
		/// <returns>ResourceInfo</returns>
		public static Resource StringToResourceInfo(string str)
		{
			Resource resource = new Resource();

			// The separator is a plain semicolon. No field may contain one; base64 text never
			// does.
			string[] valArray = System.Text.RegularExpressions.Regex.Split(str, @";");

			// Lines with fewer than 15 fields yield an empty Resource with no properties set.
			if (valArray.Length < 15)
			{
				return resource;
			}

			resource.ResourceId = valArray[0];

			resource.ResourceName = valArray[1];
			resource.ResourceSize = valArray[2];
			resource.Length = valArray[3];
			resource.Name = valArray[4];
			resource.ResourceCategory = valArray[5];
			resource.ImageName = valArray[6];
			resource.Scanner = valArray[7];

			// Field 12 holds Type. Fields 8 to 11 and 13 to 14 follow, each parsed with its own
			// fallback.
			resource.Type = valArray[12];

			// Empty or unparsable fields fall back instead of throwing: Size becomes 0, the blobs
			// become null, CreatedOn gets the fixed default below, and TCSVisible becomes false.
			if (string.IsNullOrEmpty(valArray[8]))
			{
				resource.Size = 0;
			}
			else
			{
				try
				{
					resource.Size = Convert.ToInt32(valArray[8]);
				}
				catch
				{
					resource.Size = 0;
				}
			}

			if (string.IsNullOrEmpty(valArray[9]))
			{
				resource.Data = null;
			}
			else
			{
				try
				{
					resource.Data = Convert.FromBase64String(valArray[9]);
				}
				catch
				{
					resource.Data = null;
				}
			}

			if (string.IsNullOrEmpty(valArray[10]))
			{
				resource.Thumbnail = null;
			}
			else
			{
				try
				{
					resource.Thumbnail = Convert.FromBase64String(valArray[10]);
				}
				catch
				{
					resource.Thumbnail = null;
				}
			}

			if (string.IsNullOrEmpty(valArray[11]))
			{
				resource.ThumbnailRollOver = null;
			}
			else
			{
				try
				{
					resource.ThumbnailRollOver = Convert.FromBase64String(valArray[11]);
				}
				catch
				{
					resource.ThumbnailRollOver = null;
				}
			}

			if (string.IsNullOrEmpty(valArray[13]))
			{
				resource.CreatedOn = new DateTime(2000, 1, 1);
			}
			else
			{
				try
				{
					resource.CreatedOn = Convert.ToDateTime(valArray[13]);
				}
				catch
				{
					resource.CreatedOn = new DateTime(2000, 1, 1);
				}
			}

            if (string.IsNullOrEmpty(valArray[14]))
            {
                resource.TCSVisible = false;
            }
            else
            {
                try
                {
                    resource.TCSVisible = Convert.ToBoolean(valArray[14]);
                }
                catch
                {
                    resource.TCSVisible = false;
                }
            }

			valArray = null;

			return resource;
		}

		/// <summary>
		/// Query from the registry entry to find out if reboot is required from a previous update installation
		/// </summary>
		/// <returns></returns>
		public static bool RebootRequired()
		{
			//Get a system information object
			WUApiLib.ISystemInformation systemInfo = new WUApiLib.SystemInformation();
			//Get the reboot required bool
			return systemInfo.RebootRequired;
		}

		#region SC Class

		/// <summary>
		/// Starts a service
		/// </summary>
		/// <param name="serviceName">Service name</param>
		/// <param name="timeoutMilliseconds">Operation timeout</param>
		/// <returns>true if operation successful</returns>
		public static bool StartService(string serviceName, int timeoutMilliseconds)
		{
			ServiceController service = new ServiceController(serviceName);
			try
			{
				TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

				service.Start();
				// If the service does not reach Running in time, WaitForStatus throws, and the
				// method returns false. Start also throws when the service is already running.
				service.WaitForStatus(ServiceControllerStatus.Running, timeout);

				return true;
			}
			catch (Exception ex)
			{
				LoggerAsync.Current.LogError(ex);
				return false;
			}
		}


		/// <summary>
		/// Stops a service
		/// </summary>
		/// <param name="serviceName">Service name</param>
		/// <param name="timeoutMilliseconds">Operation timeout</param>
		/// <returns>true if operation successful</returns>
        public static bool StopService(string serviceName, int timeoutMilliseconds ) 
		{
			ServiceController service = new ServiceController(serviceName);
			try
			{
				TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

				service.Stop();
				service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
				return true;
			}
			catch(Exception ex)
			{
				LoggerAsync.Current.LogError(ex);
				return false;
			}
		}

		public static bool RestartService(string serviceName, int timeoutMilliseconds, out string message)
		{
			message = "";
			try
			{
				TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);
				ServiceController service = new ServiceController(serviceName);
				// If the service is in neither state (for example a pending state), neither branch
				// runs and the method returns true without doing anything.
				if (service.Status == ServiceControllerStatus.Running)
				{
					service.Stop();
					service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
				}
				if (service.Status == ServiceControllerStatus.Stopped)
				{
					service.Start();
					service.WaitForStatus(ServiceControllerStatus.Running, timeout);
				}

				return true;
			}
			catch(Exception ex)
			{
				// On any failure the error text is kept and a plain Start is tried as a fallback.
				// If that also fails, both messages are joined with CRLF and the method returns
				// false.
				message = message + ex.Message;
				//restart alternative
				try
				{
					TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);
					ServiceController service = new ServiceController(serviceName);
					service.Start();
					service.WaitForStatus(ServiceControllerStatus.Running, timeout);
				
					return true;
				}
				catch (Exception ex2)
				{
					message = message + "\r\n" + ex2.Message;
				}
			}

			return false;
		}

		/// <summary>
		/// Sets the recovery options for the specified service
		/// </summary>
		/// <param name="serviceName">Service name to change</param>
		/// <param name="delayMilliSeconds">Operation timeout</param>
		/// <returns>true if operation successful</returns>
		public static bool SetRecoveryOptions(string serviceName, int delayMilliSeconds)
		{
			try
			{
				using (Process proc = new Process())
				{
					ProcessStartInfo psi = proc.StartInfo;
					psi.FileName = "sc";
					psi.WindowStyle = ProcessWindowStyle.Hidden;
					psi.Verb = "runas";
					// sc requires a space after each "=". Quotes are stripped so the name cannot
					// close its quoted argument. For example, "Svc" with 60000 gives: failure
					// "Svc" reset= 0 actions= restart/60000/restart/60000/noaction/0, meaning two
					// restarts after 60000 ms each and then no further action.
					psi.Arguments = string.Format("failure \"{0}\" reset= 0 actions= restart/{1}/restart/{1}/noaction/0", (serviceName ?? "").Replace("\"", ""), delayMilliSeconds);
					log.Info("Install using [" + psi.FileName + "]");
					log.Info("Command: [" + psi.Arguments + "]");

					proc.Start();
					proc.WaitForExit();
					int exitCode = proc.ExitCode;
					// A non-zero sc exit code is only logged; the method still returns true. Only
					// an exception produces false.
					if (exitCode != 0)
					{
						LoggerAsync.Current.LogError("SetRecoveryOptions --- sc failed --- ExitCode: " + exitCode);
					}
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.Message);
				log.Error(ex.StackTrace);
				log.Error(ex.Source);

				if (ex.InnerException != null)
				{
					log.Error(ex.InnerException.Message);
					log.Error(ex.InnerException.StackTrace);
					log.Error(ex.InnerException.Source);
				}

				LoggerAsync.Current.LogError(ex);
				return false;
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Returns WMI namespace path
		/// </summary>
		/// <returns>Path in string format</returns>
		public static string GetCorrectWmiNameSpace()
		{
			string wmiSPath = @"root\Microsoft\sqlserver";

			List<String> Root_Namespaces = new List<string>(); 
			try
			{
				ManagementClass admin = new ManagementClass(new ManagementScope(wmiSPath), new ManagementPath("__namespace"), null);
				foreach (ManagementObject tmp in admin.GetInstances())
				{
					Root_Namespaces.Add(tmp["Name"].ToString());
				}
			}
			catch (ManagementException e)
			{
				// A ManagementException is swallowed, which leaves the list empty, so the method
				// returns an empty string.
				Console.WriteLine("Exception = " + e.Message);
			}

			if (Root_Namespaces.Count > 0)
			{
				for (int i = 0; i < Root_Namespaces.Count; i++)
				{
					// Only a namespace named exactly ComputerManagement11 (compared
					// case-insensitively) is accepted; any other name leaves the path without a
					// ComputerManagement suffix.
					if (Root_Namespaces[i].Equals("ComputerManagement11", StringComparison.InvariantCultureIgnoreCase))
					{
						wmiSPath = wmiSPath + @"\" + Root_Namespaces[i];
						break;
					}
				}

				if (!wmiSPath.Contains("ComputerManagement"))
				{
					wmiSPath = string.Empty;
				}
			}
			else
			{
				wmiSPath = string.Empty;
			}

			return wmiSPath;
		}

		/// <summary>
		/// Check TCP port
		/// </summary>
		/// <param name="instanceName">TCS instance name</param>
		/// <param name="port">TCS port</param>
		/// <param name="message">Operation result</param>
		/// <returns>true if port was set</returns>
		public static bool CheckTcpPort(string instanceName, int port, out string message)
		{
			LoggerAsync.Current.LogInfo(String.Format("CheckTcpPort start({0}, {1})", instanceName, port));

			message = "";

            string wmiSPath = GetCorrectWmiNameSpace();

			if (string.IsNullOrEmpty(wmiSPath))
			{
				message = string.Format(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_PortCheck_Error, port);
				LoggerAsync.Current.LogError(message);
				return false;
			}

			// For example: \\HOST\root\Microsoft\sqlserver\ComputerManagement11.
			string scope = "\\\\" + Environment.MachineName + "\\" + wmiSPath;

			// The backslash is escaped before the quote so the backslash added for a quote is not
			// doubled. For example, a\b's becomes a\\b\'s inside the WQL string literal.
			string wqlInstanceName = (instanceName ?? "").Replace("\\", "\\\\").Replace("'", "\\'");

			string qry = "SELECT * FROM ServerNetworkProtocolProperty WHERE ProtocolName = 'Tcp' AND InstanceName = '" + wqlInstanceName + "' AND PropertyName = 'TcpPort' AND IPAddressName = 'IPAll'";

			LoggerAsync.Current.LogInfo("CheckTcpPort. Run WMI query: " + qry + " with Path [" + scope + "]");

			ManagementObjectSearcher objSearcher = new ManagementObjectSearcher(scope, qry);
			// Only the first returned object decides the result.
			foreach (ManagementObject obj in objSearcher.Get())
			{
				try
				{
					//check tcp port number
					if (obj.GetPropertyValue("PropertyStrVal").ToString().Trim() == port.ToString())
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				catch (Exception ex)
				{
					LoggerAsync.Current.LogFatalError("CheckTcpPort finish: false", ex);
					message = string.Format(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_PortCheck_Error, port);
					return false;
				}
			}

			LoggerAsync.Current.LogInfo("CheckTcpPort finish: true");
			// When the query returns no objects at all, the method reports true.
			return true;
		}

		public static string SetVBScript(string instanceName, int port, out string message)
		{
			message = "";

            string wmiSPath = GetCorrectWmiNameSpace();

			if (string.IsNullOrEmpty(wmiSPath))
			{
				message = string.Format(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_PortCheck_Error, port);
				return string.Empty;
			}

			string vbsInstanceName = (instanceName ?? "").Replace("\"", "\"\"").Replace("\r", "").Replace("\n", "");

			StringBuilder sb = new StringBuilder();

			sb.Append(@"strInstance = """ + vbsInstanceName + @"""" + "\r\n");
			sb.Append(@"strPort = """ + port.ToString() + @"""" + "\r\n");
			sb.Append(@"Set objWMIService = GetObject(""winmgmts:\\.\" + wmiSPath + @""")" + "\r\n");
			// The trailing 48 is the sum of the WMI flags ReturnImmediately (16) and ForwardOnly
			// (32).
			sb.Append(@"Set colItems = objWMIService.ExecQuery(""SELECT * FROM ServerNetworkProtocolProperty WHERE ProtocolName = 'Tcp' AND InstanceName = '""&strInstance&""' AND PropertyName = 'TcpPort' AND IPAddressName = 'IPAll'"",,48)" + "\r\n");
			// objShare only supplies the SetStringValue in-parameter template. The value is
			// actually written by ExecMethod on the IPAll object path below.
			sb.Append(@"Set objShare = objWMIService.Get(""ServerNetworkProtocolProperty.InstanceName='""&strInstance&""',IPAddressName='IP1',PropertyName='TcpPort',PropertyType='1',ProtocolName='Tcp'"")" + "\r\n");
			sb.Append(@"Set objInParam = objShare.Methods_(""SetStringValue"").inParameters.SpawnInstance_()" + "\r\n");
			sb.Append(@"objInParam.Properties_.Item(""StrValue"") =  strPort" + "\r\n");
			sb.Append(@"Set objOutParams = objWMIService.ExecMethod(""ServerNetworkProtocolProperty.InstanceName='""&strInstance&""',IPAddressName='IPAll',PropertyName='TcpPort',PropertyType='1',ProtocolName='Tcp'"", ""SetStringValue"", objInParam)" + "\r\n");
			sb.Append(@"If (objOutParams.ReturnValue = 0) Then" + "\r\n");
			sb.Append(@"Set colItems = objWMIService.ExecQuery(""SELECT * FROM ServerNetworkProtocolProperty WHERE ProtocolName = 'Tcp' AND InstanceName = '""&strInstance&""' AND PropertyName = 'TcpPort' AND IPAddressName = 'IPAll'"",,48)" + "\r\n");
			// TcpDynamicPorts is cleared only when setting TcpPort returned 0, so a failed port
			// write leaves the dynamic ports as they were.
			sb.Append(@"objInParam.Properties_.Item(""StrValue"") =  """"" + "\r\n");
			sb.Append(@"Set objOutParams = objWMIService.ExecMethod(""ServerNetworkProtocolProperty.InstanceName='""&strInstance&""',IPAddressName='IPAll',PropertyName='TcpDynamicPorts',PropertyType='1',ProtocolName='Tcp'"", ""SetStringValue"", objInParam)" + "\r\n");
			sb.Append(@"End If" + "\r\n");

			return sb.ToString();
		}

		/// <summary>
		/// Turns TCP on and sets the port exclusively
		/// </summary>
		/// <param name="instanceName">TCS instance name</param>
		/// <param name="port">TCS port</param>
		/// <param name="Message">Operation result</param>
		/// <returns>true for succesfull operation</returns>
		public static bool SetTCP(string instanceName, int port, out string Message)
		{
			Message = "";

			string vbScript = "";
			vbScript = SetVBScript(instanceName, port, out Message);

			// An empty script means the SQL Server WMI namespace was not found (see SetVBScript).
			// Any message SetVBScript produced is replaced by the one below.
			if (string.IsNullOrEmpty(vbScript))
			{
				Message = string.Format(TeltaTec.Resources.Strings.TCSInstaller_MainWindow_PortCheck_Error, port);
				return false;
			}

			//Set TCP on and set the port
			string vbsFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "vbs.vbs");

			// The script always goes to the same fixed file name under common application data, so
			// two overlapping calls overwrite each other's script.
			StreamWriter wr = new StreamWriter(vbsFile);
			wr.Write(vbScript);
			wr.Close();

			ProcessStartInfo startInfo = new ProcessStartInfo();
			startInfo.CreateNoWindow = false;
			startInfo.UseShellExecute = false;
			startInfo.FileName = "cscript";
			// //B runs cscript in batch mode, which suppresses script error and prompt display. A
			// true result therefore means only that cscript ran; the script's own ReturnValue is
			// not read here.
			startInfo.Arguments = "//B //Nologo " + vbsFile;
			startInfo.WindowStyle = ProcessWindowStyle.Hidden;

			try
			{
				using (Process exeProcess = Process.Start(startInfo))
				{
					// If cscript has already exited, setting PriorityClass throws
					// InvalidOperationException, which the first catch turns into a false result.
					exeProcess.PriorityClass = ProcessPriorityClass.High;
					exeProcess.WaitForExit();
				}
			}
			catch(System.InvalidOperationException ex)
			{
				Message = TeltaTec.Resources.Strings.TCSInstaller_MainWindow_PortSetup_Error;
				LoggerAsync.Current.LogError(ex);
				return false;
			}
			catch (System.ArgumentNullException ex)
			{
				Message = TeltaTec.Resources.Strings.TCSInstaller_MainWindow_PortSetup_Error;
				LoggerAsync.Current.LogError(ex);
				return false;
			}
			catch (System.ComponentModel.Win32Exception ex)
			{
				Message = TeltaTec.Resources.Strings.TCSInstaller_MainWindow_PortSetup_Error;
				LoggerAsync.Current.LogError(ex);
				return false;
			}
			catch (System.IO.FileNotFoundException ex)
			{
				Message = TeltaTec.Resources.Strings.TCSInstaller_MainWindow_PortSetup_Error;
				LoggerAsync.Current.LogError(ex);
				return false;
			}
			catch (Exception ex)
			{
				Message = TeltaTec.Resources.Strings.TCSInstaller_MainWindow_PortSetup_Error;
				LoggerAsync.Current.LogError(ex);
				return false;
			}
			finally
			{
				// The finally block also runs after the catch blocks return, so vbs.vbs is removed
				// on both the success and the failure path.
				FileInfo tempFile = new FileInfo(vbsFile);

				if (tempFile.Exists)
				{
					tempFile.Delete();
				}
			}

			return true;
		}

		public static bool EnableTCP(string instanceName)
        {
            try
            {
				// Any exception while building or running the script gives false.
				bool ret = RunScript(SetPSScript(instanceName));
				return ret;
			}
			catch
            { 
				return false; 
            }
        }

		public static string SetPSScript(string instanceName)
        {
			LoggerAsync.Current.LogInfo($"SetPSScript({instanceName}) start");
			// The backtick is escaped first so that the backticks added for quotes and dollar
			// signs are not doubled again. The value sits inside a double-quoted PowerShell
			// string, where all three characters are special.
			string psInstanceName = (instanceName ?? "").Replace("`", "``").Replace("\"", "`\"").Replace("$", "`$");
			StringBuilder sb = new StringBuilder();
			sb.Append(@"[reflection.assembly]::LoadWithPartialName(""Microsoft.SqlServer.Smo"")" + "\r\n");
			sb.Append(@"[reflection.assembly]::LoadWithPartialName(""Microsoft.SqlServer.SqlWmiManagement"")" + "\r\n");
			sb.Append(@"[reflection.assembly]::LoadWithPartialName(""Microsoft.SqlServer.Management.Smo.WMI.ManagedComputer"")" + "\r\n");
			// The "." argument passed to ManagedComputer means the local machine.
			sb.Append(@"$MachineObject = new-object ('Microsoft.SqlServer.Management.Smo.WMI.ManagedComputer') ." + "\r\n");
			sb.Append(@"$ProtocolUri = ""ManagedComputer[@Name='"" + (get-item env:\computername).Value + ""']/ServerInstance[@Name='" + psInstanceName + @"']/ServerProtocol""" + "\r\n");
			sb.Append(@"$tcp = $MachineObject.getsmoobject($ProtocolUri + ""[@Name='Tcp']"")" + "\r\n");
			sb.Append(@"$tcp.IsEnabled = $true" + "\r\n");
			sb.Append(@"$tcp.alter()" + "\r\n");
			LoggerAsync.Current.LogInfo($"SetPSScript end: {sb}");

			return sb.ToString();
		}

		public static bool RunScript(string scriptText)
		{
			// The full script text goes into the log.
			LoggerAsync.Current.LogInfo($"RunScript({scriptText}) start");

			try
			{
				// create Powershell runspace
				System.Management.Automation.Runspaces.Runspace runspace = System.Management.Automation.Runspaces.RunspaceFactory.CreateRunspace();

				// open it
				runspace.Open();

				// create a pipeline and feed it the script text
				System.Management.Automation.Runspaces.Pipeline pipeline = runspace.CreatePipeline();
				pipeline.Commands.AddScript(scriptText);

				// add an extra command to transform the script output objects into nicely formatted strings
				pipeline.Commands.Add("Out-String");

				// Invoke throws only on terminating errors. Non-terminating errors in the script
				// still give true, and the output is discarded.
				pipeline.Invoke();
				runspace.Close();

				LoggerAsync.Current.LogInfo($"RunScript end: true");

				return true;
			}
			catch(Exception e)
			{
				LoggerAsync.Current.LogFatalError($"RunScript({scriptText})", e);
				return false;
			}
		}

		/// <summary>
		/// Returns the return scren size
		/// </summary>
		/// <returns></returns>
		public static System.Windows.Size GetScreenSize()
		{
			float screenWidth;
			float screenHeight;

			// GetDC with a zero handle returns a DC for the entire screen; the bounds are in
			// device pixels.
			using (Graphics g = Graphics.FromHdc(GetDC(IntPtr.Zero)))
			{
				screenWidth = g.VisibleClipBounds.Width;
				screenHeight = g.VisibleClipBounds.Height;
			}
			ReleaseDC(IntPtr.Zero);

			return new System.Windows.Size((double)screenWidth, (double)screenHeight);
		}

		#region User32
		/// <summary>
		/// Returns a DC for the user32 module
		/// </summary>
		/// <param name="hwnd">Windows handle</param>
		/// <returns></returns>
		[DllImport("user32.dll")]
		static extern IntPtr GetDC(IntPtr hwnd);

		/// <summary>
		/// Releases the DC for the user32 module
		/// </summary>
		/// <param name="hwnd">Windows handle</param>
		/// <returns></returns>
		[DllImport("user32.dll")]
		static extern int ReleaseDC(IntPtr hwnd);
		#endregion User32

		/// <summary>
		/// Removes all characters that are non alphanumeric
		/// </summary>
		/// <param name="input">String to process</param>
		/// <returns>Processed string</returns>
		public static string RemoveSpecialCharacters(string input)
		{
			// Only ASCII letters and digits survive. For example, "Ünit-1" becomes "nit1".
			return System.Text.RegularExpressions.Regex.Replace(input, "[^0-9a-zA-Z]+", "");
		}

		/// <summary>
		/// Sets the text on a TextBlock control
		/// </summary>
		/// <param name="tb">TextBlock control to set value</param>
		/// <param name="value">Text to set</param>
		public static void SetText(TextBlock tb, string value)
		{
			// value must not be null, or ToString throws.
			tb.Text = value.ToString();
			tb.Refresh();
		}

		/// <summary>
		/// Sets the value on a progress bar usitn Dispatcher
		/// </summary>
		/// <param name="wnd">Window which is using the progress bar control</param>
		/// <param name="_delegate">A delegate method to be used</param>
		/// <param name="value">Value to set</param>
		public static void SetProgressBarValue(Window wnd, Delegate _delegate, double value)
		{
			// The delegate is called with the dependency property and the value, so its signature
			// must accept both. Invoke blocks until the UI thread has run it at Background
			// priority.
			wnd.Dispatcher.Invoke(_delegate, System.Windows.Threading.DispatcherPriority.Background, new object[] { ProgressBar.ValueProperty, value });
		}

		public static void SetProgressBarValue(Window wnd, Delegate _delegate, bool value)
		{
			wnd.Dispatcher.Invoke(_delegate, System.Windows.Threading.DispatcherPriority.Background, new object[] { ProgressBar.IsIndeterminateProperty, value });
		}

		/// <summary>
		/// Creates an images using its path
		/// </summary>
		/// <param name="path">Image path location</param>
		/// <returns>BitmapImage file</returns>
		public static System.Windows.Media.Imaging.BitmapImage CreateImage(string path)
		{
			System.Windows.Media.Imaging.BitmapImage img = new System.Windows.Media.Imaging.BitmapImage();
			img.BeginInit();
			img.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
			img.EndInit();

			return img;
		}

		/// <summary>
		/// Runs a file as Administrator
		/// </summary>
		/// <param name="fileName">File to run</param>
        /// <param name="message"></param>
        public static bool RunElevated(string fileName, out string message)
		{
			message = "";

			ProcessStartInfo processInfo = new ProcessStartInfo();
			processInfo.Verb = "runas";
			processInfo.FileName = fileName;
			try
			{
				// The method returns right after start-up and does not wait for the process to
				// finish. Exceptions other than Win32Exception propagate to the caller.
				Process.Start(processInfo);
				return true;
			}
			catch (System.ComponentModel.Win32Exception ex)
			{
				message = TeltaTec.Resources.Strings.TCSInstaller_MainWindow_RunAsAdmin_Error;
				LoggerAsync.Current.LogError(ex);
				//Do nothing. Probably the user canceled the UAC window
			}

			return false;
		}

		public static string GetServicePack()
		{
			OSVERSIONINFO o = new OSVERSIONINFO();
			// The size must be set before the call. With the default ANSI marshaling this is 5 × 4
			// + 128 = 148 bytes.
			o.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFO));
			GetVersionEx(ref o);
			return o.szCSDVersion;
		}

		/// <summary>
		/// Removes all characters that are non numericals
		/// </summary>
		/// <param name="str">String to process</param>
		/// <returns>Processed string</returns>
		public static string RemoveNonNumeric(string str)
		{
			// In .NET, \d also matches non-ASCII Unicode digits, so those are kept as well.
			System.Text.RegularExpressions.Regex objNotNumberPattern = new System.Text.RegularExpressions.Regex("[^\\d]");
			return objNotNumberPattern.Replace(str, "");
		}

		/// <summary>
		/// Converts string to byte array
		/// </summary>
		/// <param name="str">String to encode</param>
		/// <returns>Byte array</returns>
		public static byte[] GetBytes(string str)
		{
			// This is a raw UTF-16 copy at 2 bytes per char: "AB" becomes 4 bytes.
			byte[] bytes = new byte[str.Length * sizeof(char)];
			System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Converts byte array back to string
		/// </summary>
		/// <param name="bytes">Byte array to encode</param>
		/// <returns>String</returns>
		public static string GetString(byte[] bytes)
		{
			// The byte count must be even. With 5 bytes the array holds only 4, and BlockCopy
			// throws.
			char[] chars = new char[bytes.Length / sizeof(char)];
			System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
			return new string(chars);
		}

		/// <summary>
		/// Finds all files on the specified path
		/// </summary>
		/// <param name="path">Location to find all files, including subdirectories</param>
		/// <param name="filesList">ArrayList which will keep the listed files</param>
		public static void FindFiles(string path, ref ArrayList filesList)
		{
			try
			{
				// Files in subfolders are added before the folder's own files. A folder that
				// throws is logged, and the rest of that folder is skipped while its siblings
				// continue.
				foreach (string f in Directory.GetDirectories(path))
				{
					FindFiles(f, ref filesList);
				}

				string[] dirs = Directory.GetFiles(path);
				filesList.AddRange(dirs);
			}
			catch (Exception ex)
			{
				LoggerAsync.Current.LogError(ex);
			}
		}

		/// <summary>
		/// Finds all files on the specified path
		/// </summary>
		/// <param name="path">Location to find all files</param>
		/// <param name="includeSubFolders">If subdirectories are required, change the flag to true</param>
		/// <returns>String array of files</returns>
		public static string[] GetFiles(string path, bool includeSubFolders)
		{
			ArrayList filesList = new ArrayList();
			if (includeSubFolders)
			{
				FindFiles(path, ref filesList);
			}
			else
			{
				try
				{
					string[] dirs = Directory.GetFiles(path);
					filesList.AddRange(dirs);
				}
				catch (Exception ex)
				{
					LoggerAsync.Current.LogError(ex);
				}
			}

			// If an error occurs, the result is whatever was collected before it, possibly an
			// empty array.
			return (string[])filesList.ToArray(typeof(string));
		}

		/// <summary>
		/// Finds all files on the specified path
		/// </summary>
		/// <param name="path">Location to find all files, including subdirectories</param>
		/// <param name="filesList">ArrayList which will keep the listed files</param>
		/// <param name="searchpatern"></param>
		public static void FindFiles(string path, ref ArrayList filesList, string searchpatern)
		{
			try
			{
				foreach (string f in Directory.GetDirectories(path))
				{
					FindFiles(f, ref filesList, searchpatern);
				}

				string[] dirs = Directory.GetFiles(path, searchpatern);
				filesList.AddRange(dirs);
			}
			catch (Exception ex)
			{
				LoggerAsync.Current.LogError(ex);
			}
		}

		/// <summary>
		/// Finds all files on the specified path
		/// </summary>
		/// <param name="path">Location to find all files</param>
		/// <param name="includeSubFolders">If subdirectories are required, change the flag to true</param>
		/// <returns>String array of files</returns>
		public static string[] GetFiles(string path, bool includeSubFolders, string searchpatern)
		{
			ArrayList filesList = new ArrayList();
			if (includeSubFolders)
			{
				FindFiles(path, ref filesList, searchpatern);
			}
			else
			{
				try
				{
					string[] dirs = Directory.GetFiles(path, searchpatern);
					filesList.AddRange(dirs);
				}
				catch (Exception ex)
				{
					LoggerAsync.Current.LogError(ex);
				}
			}

			return (string[])filesList.ToArray(typeof(string));
		}

		/// <summary>
		/// Returns the x86 path for Windows
		/// </summary>
		/// <returns>Path to Windows x86</returns>
		public static string GetProgramFilesx86()
		{
			// A 64-bit process, or a 32-bit process on 64-bit Windows (where
			// PROCESSOR_ARCHITEW6432 is set), gets the x86 folder. A 32-bit OS has only
			// ProgramFiles.
			if (8 == IntPtr.Size || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")))
			{
				return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
			}
			return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
		}
	}
}
