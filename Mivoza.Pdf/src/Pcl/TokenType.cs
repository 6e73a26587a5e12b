/*
 * Token kinds for PDF syntax, numbered 0 to 23 in declaration order.
 */
namespace Mivoza.Pdf.Pcl
{
	internal enum TokenType
	{
		INDIR_NUMERIC, 
		REALNUMBER, 
		INDIR_REF, 
		BOOL_TRUE, 
		BOOL_FALSE, 
		TRAILER,
		BEG_INDIR_OBJ, 
		END_INDIR_OBJ, 
		NULL, 
		BEG_INDIR_STREAM, 
		ENDSTREAM, 
		STARTXREF, 
		XREF, 
		KEYWORD, 
		EOF, 
		UNKNOWN, 
		/// <summary>
		/// Paired dictionary, array and procedure kinds sit next to each other, for example
		/// BEG_DICT 16 and END_DICT 17.
		/// </summary>
		BEG_DICT, 
		END_DICT,
		BEG_ARRAY, 
		END_ARRAY, 
		BEG_PROC, 
		END_PROC, 
		IDENT, 
		STRING
	}
}
