/*
 * Delivers a chart as an image, JPEG unless ImageDescription is replaced. StreamImageToBrowser
 * picks between two modes. In file mode the chart is written to a temporary file in the physical
 * temp directory, and an Image control that references it is rendered into the page HTML. In
 * streaming mode the encoded image bytes are written directly to the current HTTP response, with
 * the format's MIME type. EmbedInHtml handles both modes in one step. EmbedInHtmlRemote and
 * EmbedInHtmlClient split the same work through a ChartRenderResult: the first fills the result
 * with either image bytes or a file ID, and the second writes that result out.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization;

using Xceed.Chart.Core;
using Xceed.Chart.DataBinding;
using Xceed.Chart.GraphicsCore;
using Xceed.Chart.Properties;
using Xceed.Chart.Server.Service;
using Xceed.Chart.Server.Services;
using Xceed.Chart.Server.UI;
using Xceed.Chart.Standard;
using Xceed.Chart.UI;
using Xceed.Chart.Utilities;
using Xceed.Chart.XmlSerialization;
using Xceed.Chart.XmlSerialization.Chart;
using Xceed.Chart.XmlSerialization.ChartDesigner;
using Xceed.Chart.XmlSerialization.ChartEngine;

namespace Xceed.Chart.Server
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Serializable()]
	public class ImageResponse : Xceed.Chart.Server.Response, ICloneable
	{
		public				ImageResponse()
		{
			// JPEG is the starting format, and any later assignment to ImageDescription replaces
			// it.
			m_ImageDescription			= ImageDescription.CreateImageDescription( ImageType.Jpeg );
		}
		protected bool			m_bStreamImageToBrowser			= false;

		[XmlAttribute]
		public bool				StreamImageToBrowser
		{
			get { return m_bStreamImageToBrowser; }
			set { m_bStreamImageToBrowser = value; }
		}

		protected ImageDescription			m_ImageDescription;

		public ImageDescription				ImageDescription
		{
			get { return m_ImageDescription; }
			set { m_ImageDescription = value; }
		}


		public override ResponseType GetResponseType()
		{
			return ResponseType.Image;
		}

		[EditorBrowsable( EditorBrowsableState.Never )]	
		public override	bool IsGeneratingTemporaryFile()
		{	
			// A temporary file is produced exactly when the image is not streamed.
			return	!m_bStreamImageToBrowser;
		}


		[EditorBrowsable( EditorBrowsableState.Never )]	
		public override void EmbedInHtml(ChartServerControl chartControl, Size szDimensions, HtmlTextWriter output)
		{	
			if ( m_bStreamImageToBrowser == false  )
			{
				// File mode: a new temporary name is obtained, and the image is generated under
				// that name before an Image control is built to reference it.
				string							filename	= chartControl.GetTemporaryFileName();
				GenerateImage( chartControl,
					filename,
					chartControl.GetPhysicalTempDirectory(),
					szDimensions,
					m_ImageDescription );

				System.Web.UI.WebControls.Image	TempImage	= GetTempImageControl( chartControl, filename,
					m_ImageDescription );
				// The Image control sits at index 0 of the chart's Controls only while it renders;
				// it is then removed from index 0 and disposed, leaving the control tree as it
				// was.
				chartControl.Controls.AddAt( 0, TempImage );
				TempImage.RenderControl( output );
				chartControl.Controls.RemoveAt( 0 );
				TempImage.Dispose();
			}
			else
			{
				// Streaming mode renders into a 32-bit ARGB bitmap of the requested size, then
				// encodes it through the image description into memory.
				Bitmap				tmpBmp	= new Bitmap( szDimensions.Width, szDimensions.Height, 
					System.Drawing.Imaging.PixelFormat.Format32bppArgb );
				chartControl.ChartControlScene.RenderToBitmapAndLeaveSurface( tmpBmp );

				System.Web.HttpContext.Current.Response.ContentType		= m_ImageDescription.GetMimeType();
				MemoryStream					imageStream		= new MemoryStream();
				m_ImageDescription.StreamImage( tmpBmp, imageStream );
				// GetBuffer exposes the stream's whole internal buffer, which can be longer than
				// the data, so only Length bytes are written.
				System.Web.HttpContext.Current.Response.OutputStream.Write( imageStream.GetBuffer(),
					0, (int) imageStream.Length );
				imageStream.Close();
				tmpBmp.Dispose();
			}
		}




		[EditorBrowsable( EditorBrowsableState.Never )]	
		public override void EmbedInHtmlClient( ChartServerControl Chart,
			ref ChartRenderResult result, HtmlTextWriter output)
		{	
			if(  m_bStreamImageToBrowser )
			{
				// If the result carries no bitmap bytes, nothing is written to the response.
				if ( result.BitmapData != null )
				{
					System.Web.HttpContext.Current.Response.ContentType		= m_ImageDescription.GetMimeType();
					System.Web.HttpContext.Current.Response.OutputStream.Write( result.BitmapData,
						0, result.BitmapData.Length );
				}
			}
			else
			{
				// File mode depends on m_sFileID having been set, as EmbedInHtmlRemote does in its
				// file branch.
				System.Web.UI.WebControls.Image	TempImage	= GetTempImageControl( Chart,
					result.m_sFileID, m_ImageDescription );

				Chart.Controls.AddAt( 0, TempImage );
				TempImage.RenderControl( output );
				Chart.Controls.RemoveAt( 0 );
				TempImage.Dispose();
			}
		}


		[EditorBrowsable( EditorBrowsableState.Never )]	
		public override void EmbedInHtmlRemote(ChartServerControl Chart, 
			ref ChartRenderRequest renderRequest, ref ChartRenderResult renderResult)
		{
			if ( m_bStreamImageToBrowser )
			{
				Bitmap				tmpBmp	= new Bitmap( renderRequest.ChartSize.Width, renderRequest.ChartSize.Height,
					System.Drawing.Imaging.PixelFormat.Format32bppArgb );
				Chart.ChartControlScene.RenderToBitmapAndLeaveSurface( tmpBmp );

				MemoryStream					imageStream		= new MemoryStream();
				m_ImageDescription.StreamImage( tmpBmp, imageStream );
				// ToArray copies exactly the encoded bytes, which EmbedInHtmlClient later writes
				// to the response.
				renderResult.BitmapData			= imageStream.ToArray();
				imageStream.Close();
				tmpBmp.Dispose();
			}
			else
			{
				// The file name is stored in the result so the client step can build the image
				// reference from it.
				renderResult.m_sFileID	= Chart.GetTemporaryFileName();
				GenerateImage(
					Chart,
					renderResult.m_sFileID,
					renderRequest.PhysicalTempDirectory,
					renderRequest.ChartSize,
					m_ImageDescription );
			}
		}
	}
}
