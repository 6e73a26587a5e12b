/*
 * Carries the outcome of a chart render from EmbedInHtmlRemote to EmbedInHtmlClient: a file ID or
 * encoded image bytes, an image map ID, HTML content, a validity flag and an error message.
 */
using System;
using System.Drawing.Imaging;

namespace Xceed.Chart.Server.Service
{
	#region ChartRenderResult

	[Serializable]
	[System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]	
	public class ChartRenderResult
	{
		public					ChartRenderResult()		{}
		public					ChartRenderResult( string sFileID, string sImageMapID, string sHTMLContent, byte[] BitmapData )
		{
			m_sFileID			= sFileID;
			m_sImageMapID		= sImageMapID;
			m_sHTMLContent		= sHTMLContent;
			m_BitmapData		= BitmapData;
		}

		/// <summary>
		/// A result starts out invalid until a caller sets Valid.
		/// </summary>
		private bool			m_bValid		= false;
		private string			m_sError;
		public string			m_sFileID;
		public string			m_sImageMapID;
		public string			m_sHTMLContent;
		private byte[]			m_BitmapData;


		public bool				Valid
		{
			get { return m_bValid; }
			set { m_bValid = value; }
		}


		public string			Error
		{
			get { return m_sError; }
			set { m_sError = value; }
		}

		public byte[]			BitmapData
		{
			get { return m_BitmapData; }
			set { m_BitmapData = value; }
		}

	
		public void				SetError( Exception ex )
		{
			// Combines the exception's message and stack trace into one readable string.
			m_sError			=	"Xceed Chart for ASP.NET Renderer encountered the following error [" +
									ex.Message + "] Stack trace [" + ex.StackTrace + "]";
	
		}
	}

	#endregion	
}
