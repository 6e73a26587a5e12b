/*
 * Defines the base response that decides how a rendered chart reaches the page. A subclass
 * overrides the response type, the capability queries and the EmbedInHtml variants, whose base
 * versions do nothing. Two shared helpers do the common file work: GenerateImage renders the chart
 * scene into a bitmap file in the temp directory, and GetTempImageControl builds an img control
 * whose URL points at that same file.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Web.UI;
using System.Web.UI.WebControls;

using Xceed.Chart.GraphicsCore;
using Xceed.Chart.Utilities;
using Xceed.Chart.Server.Service;

[assembly: CLSCompliant(true)]
namespace Xceed.Chart.Server
{
  /// <summary>
  /// The XmlInclude attributes let XmlSerializer write and read these derived types wherever a
  /// member is declared as Response.
  /// </summary>
  [Serializable]
  [ClassInterface( ClassInterfaceType.AutoDual )]
  [XmlInclude( typeof( ImageResponse ) )]
  [XmlInclude( typeof( HTMLImageMapResponse ) )]
  [XmlInclude( typeof( SVGResponse ) )]
  public class Response : ICloneable
  {
    public Response()
    {
    }

    public virtual ResponseType GetResponseType()
    {
      return ResponseType.Image;
    }

    /// <summary>
    /// Copying is delegated to ReflectorReplicator rather than MemberwiseClone.
    /// </summary>
    public object Clone()
    {
      ReflectorReplicator replicator = new ReflectorReplicator();
      return replicator.Replicate( this );
    }

    public virtual string GetResponseDescription()
    {
      return "";
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    public virtual bool IsDirectStreamToBrowser()
    {
      return false;
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    public virtual bool IsGeneratingTemporaryFile()
    {
      return true;
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    public virtual bool RequiresSubscribedEventsCache()
    {
      return false;
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    public virtual void EmbedInHtml( ChartServerControl Chart, Size szDimensions, HtmlTextWriter output )
    {
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    public virtual void EmbedInHtmlClient( ChartServerControl Chart, ref ChartRenderResult result, HtmlTextWriter output )
    {
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    public virtual void EmbedInHtmlRemote( ChartServerControl Chart, ref ChartRenderRequest request, ref ChartRenderResult result )
    {
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    public virtual void GenerateFileAndHtmlRemote( ChartServerControl Chart, ref ChartRenderRequest request, ref ChartRenderResult result )
    {
    }

    /// <summary>
    /// The chart's appearance, accessibility and visibility settings are copied onto a new img
    /// control. Its URL is built from the same file ID plus extension that GenerateImage uses, so
    /// the two refer to the same file.
    /// </summary>
    protected static System.Web.UI.WebControls.Image GetTempImageControl( ChartServerControl Chart, string sFileID, ImageDescription imageDescription )
    {
      System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
      image.CopyBaseAttributes( Chart );
      image.AlternateText = Chart.AlternateText;
      image.BorderColor = Chart.BorderColor;
      image.BorderStyle = Chart.BorderStyle;
      image.BorderWidth = Chart.BorderWidth;
      image.CssClass = Chart.CssClass;
      image.TabIndex = Chart.TabIndex;
      image.ToolTip = Chart.ToolTip;
      image.Visible = Chart.Visible;

      image.ImageUrl = Chart.GetServerPath( sFileID + imageDescription.GetExtension() );

      return image;
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    internal string GenerateImage( ChartServerControl Chart, string sFileName,
                                   string sPhysicalTempDirectory, Size szDimensions, ImageDescription imageDescription )
    {
      // For example, directory "C:\app\XceedTemp", file "F" and extension ".png" give
      // "C:\app\XceedTemp\F.png".
      string sFullFileName = sPhysicalTempDirectory + @"\" + sFileName + imageDescription.GetExtension();

      // An empty size renders nothing and writes no file, yet the path is still returned.
      if( !szDimensions.IsEmpty )
      {
        // The bitmap is sized exactly to the requested dimensions, with a 32-bit ARGB pixel
        // format.
        Bitmap bitmap = new Bitmap( szDimensions.Width, szDimensions.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb );

        Chart.ChartControlScene.RenderToBitmapAndLeaveSurface( bitmap );

        imageDescription.SaveImage( bitmap, sFullFileName );

        bitmap.Dispose();
      }

      return sFullFileName;
    }
  }
}
