/*
 * Renders a chart as SVG for a web page in one of two modes, chosen by the stream flag. When
 * streaming, the SVG markup is written straight into the current HTTP response with an SVG content
 * type. Otherwise the chart is saved to a temporary .svg or .svgz file, and an embed tag pointing
 * at its relative path is written to the page. EmbedInHtml does both steps itself.
 * EmbedInHtmlRemote only fills a ChartRenderResult with either markup or a file ID, and
 * EmbedInHtmlClient turns such a result into output using the same flag and compression setting.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Xml.Serialization;
using Xceed.Chart.GraphicsCore.SVG;
using Xceed.Chart.Server.Service;
using Xceed.Chart.Utilities;

namespace Xceed.Chart.Server
{
	[Serializable]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class SVGResponse : Response
	{
		/// <summary>
		/// Defaults to file mode with fresh render settings; Compress keeps the bool default of
		/// false, so files get the .svg extension.
		/// </summary>
		public SVGResponse()
		{
			m_bStreamSVGToBrowser = false;
			m_SvgRenderSettings = new SVGRenderSettings();
		}

		[XmlAttribute]
		public bool StreamSVGToBrowser
		{
			get{return m_bStreamSVGToBrowser;}
			set{m_bStreamSVGToBrowser = value;}
		}
     
		[XmlAttribute]
		public bool Compress
		{
			get{return m_bCompress;}
			set{m_bCompress = value;}
		}

		public SVGRenderSettings SvgRenderSettings
		{
			get{return m_SvgRenderSettings;}
			set{m_SvgRenderSettings = value;}
		}

		public override Response.ResponseType GetResponseType()
		{
			return Response.ResponseType.SVG;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override void EmbedInHtml(ChartServerControl Chart, System.Drawing.Size szDimensions, System.Web.UI.HtmlTextWriter output)
		{
			// In stream mode nothing is written to the HtmlTextWriter; the markup goes to the
			// output of HttpContext.Current's response instead.
			if(m_bStreamSVGToBrowser)
			{
				string sSVG = Chart.ImageExport.RenderSVGDocument(szDimensions, m_SvgRenderSettings);
				StreamToBrowser(ref sSVG);
				return;
			}

			//must generate a temporary svg file
			string sFileName = Chart.GetTemporaryFileName();
			// The returned full path carries the .svg or .svgz extension chosen by Compress;
			// MakeRelative turns it into the src written below.
			string sFullPath = GenerateSVGFile(Chart, sFileName, Chart.GetPhysicalTempDirectory(), szDimensions);
   
			output.Write("<embed src = \"");
			
			string sRelativePath = Chart.MakeRelative(sFullPath);

			output.Write(sRelativePath);

			output.Write("\" width = \"" + szDimensions.Width + "\" height=\"" + szDimensions.Height + "\" type=\"image/svg+xml\">");

		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override void EmbedInHtmlClient(ChartServerControl Chart, ref ChartRenderResult result, System.Web.UI.HtmlTextWriter output)
		{
			if(m_bStreamSVGToBrowser)
			{
				StreamToBrowser(ref result.m_sHTMLContent);
				return;
			}

			//must generate a temporary svg file
			Size szDimensions = Chart.GetControlDimensions();
			// No file is written here: the path is rebuilt from the file ID that EmbedInHtmlRemote
			// stores, plus the extension for the current Compress value, so both calls need the
			// same setting. The size comes from the control, not from a request.
			string sFullPath = Chart.GetServerPath(result.m_sFileID + (m_bCompress? ".svgz" : ".svg"));
   
			output.Write("<embed src = \"");
			
			string sRelativePath = Chart.MakeRelative(sFullPath);

			output.Write(sRelativePath);

			output.Write("\" width = \"" + szDimensions.Width + "\" height=\"" + szDimensions.Height + "\" type=\"image/svg+xml\">");

		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override void EmbedInHtmlRemote(ChartServerControl Chart, ref ChartRenderRequest request, ref ChartRenderResult result)
		{
			if(m_bStreamSVGToBrowser)
			{
				// The markup is only stored in the result; it is EmbedInHtmlClient that streams
				// m_sHTMLContent.
				result.m_sHTMLContent = Chart.ImageExport.RenderSVGDocument(request.ChartSize, m_SvgRenderSettings);

				return;
			}

			//render the content into a svg document and saves it to a temporary file
			string sFileName = Chart.GetTemporaryFileName();

			GenerateSVGFile(Chart, sFileName, request.PhysicalTempDirectory, request.ChartSize);

			// Only the bare name is stored, without directory or extension; EmbedInHtmlClient adds
			// the extension back and resolves the path.
			result.m_sFileID = sFileName;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override bool IsDirectStreamToBrowser()
		{
			return m_bStreamSVGToBrowser;
		}

		/// <summary>
		/// Always the negation of IsDirectStreamToBrowser, since the two modes are exclusive.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override bool IsGeneratingTemporaryFile()
		{
			return !m_bStreamSVGToBrowser;
		}

		/// <summary>
		/// Encodes the string through a StreamWriter into a memory buffer, then copies the bytes to
		/// the current HTTP response, so it needs a live HttpContext.
		/// </summary>
		private void StreamToBrowser(ref string sSVG)
		{
			MemoryStream textStream = new MemoryStream();

			StreamWriter writer = new StreamWriter(textStream);

			writer.Write(sSVG);
			// Flush pushes the writer's buffered text into the MemoryStream; without it, Length
			// could be short and the response truncated.
			writer.Flush();
   
			HttpContext.Current.Response.ContentType = "image/svg+xml";

			// GetBuffer can return an array larger than the data, so only Length bytes are copied.
			HttpContext.Current.Response.OutputStream.Write(textStream.GetBuffer(), 0, (int)textStream.Length);
   
			writer.Close();
			textStream.Close();
		}

		/// <summary>
		/// Builds the path as directory, a backslash, the name and the extension; for example,
		/// directory T, name abc and Compress on give T\abc.svgz.
		/// </summary>
		private string GenerateSVGFile(ChartServerControl Chart, string sFileName, string sPhysicalTempDirectory, Size szDimensions)
		{
			StringBuilder buff = new StringBuilder();
			buff.Append(sPhysicalTempDirectory);
			buff.Append("\\");
			buff.Append(sFileName);
			if(m_bCompress)
				buff.Append(".svgz");
			else
				buff.Append(".svg");

			string sFullPath = buff.ToString();

			// An empty size skips saving, but the path is still returned and used by the callers.
			if(!szDimensions.IsEmpty)
				Chart.ImageExport.SaveToSVGFile(sFullPath, szDimensions, m_bCompress, m_SvgRenderSettings);

			return sFullPath;
		}

		internal static string c_sStreamSVGToBrowser = "streamSVGToBrowser";

		protected bool m_bStreamSVGToBrowser;
		protected bool m_bCompress;

    	protected SVGRenderSettings m_SvgRenderSettings;
	}
}
