/*
 * Renders a chart as an image file plus an HTML image map. Each area of the map can raise client
 * script or postback events. It can work in-process with EmbedInHtml. It can also work in two
 * steps: EmbedInHtmlRemote renders the image and caches the map HTML in a ChartRenderResult, then
 * EmbedInHtmlClient writes the img tag and that cached HTML to the page. FillFileIDandMapID
 * settles the file and map IDs that tie the img tag to its map in every path.
 */
using System;
using Xceed.Chart.Server.Service;
using System.Runtime.InteropServices;
using Xceed.Chart.GraphicsCore;
using System.Xml.Serialization;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Xceed.Chart.Server
{
  [Serializable]
  [ClassInterface( ClassInterfaceType.AutoDual )]
  public class HTMLImageMapResponse : Response
  {
    /// <summary>
    /// Empty IDs mean they are generated per render by FillFileIDandMapID. The image is written as
    /// PNG unless ImageDescription is replaced.
    /// </summary>
    public HTMLImageMapResponse()
    {
      m_nClientSideScript = ClientSideScript.JScript;
      m_nGridCellSize = 5;
      m_bCreateImageFile = true;
      m_sImageMapID = "";
      m_sImageFileID = "";
      m_ImageDescription = ImageDescription.CreateImageDescription( ImageType.PNG );
    }

    [XmlAttribute]
    public ClientSideScript ClientSideScript
    {
      get
      {
        return m_nClientSideScript;
      }
      set
      {
        m_nClientSideScript = value;
      }
    }

    /// <summary>
    /// Passed unchanged to HTMLMapContext when the map is generated.
    /// </summary>
    [XmlAttribute]
    public int GridCellSize
    {
      get
      {
        return m_nGridCellSize;
      }
      set
      {
        m_nGridCellSize = value;
      }
    }

    [XmlAttribute]
    public bool CreateImageFile
    {
      get
      {
        return m_bCreateImageFile;
      }
      set
      {
        m_bCreateImageFile = value;
      }
    }

    /// <summary>
    /// When empty and CreateImageFile is true, the ID is derived from the file ID, as "MAP_" plus
    /// that ID.
    /// </summary>
    [XmlAttribute]
    public string ImageMapID
    {
      get
      {
        return m_sImageMapID;
      }
      set
      {
        m_sImageMapID = value;
      }
    }

    [XmlAttribute]
    public string ImageFileID
    {
      get
      {
        return m_sImageFileID;
      }
      set
      {
        m_sImageFileID = value;
      }
    }

    public ImageDescription ImageDescription
    {
      get
      {
        return m_ImageDescription;
      }
      set
      {
        m_ImageDescription = value;
      }
    }

    public override ResponseType GetResponseType()
    {
      return ResponseType.HTMLImageMap;
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    public override void EmbedInHtml( ChartServerControl Chart, System.Drawing.Size szDimensions, System.Web.UI.HtmlTextWriter output )
    {
      // The IDs are resolved first, so that the image file name, the img tag and the map all refer
      // to the same values.
      string sMapID = "";
      string sFileID = "";
      FillFileIDandMapID( Chart, ref sMapID, ref sFileID );

      // The file is written to the physical temp directory before the img tag is emitted, so the
      // tag's URL names a file that has already been rendered.
      if( m_bCreateImageFile )
      {
        GenerateImage( Chart, sFileID, Chart.GetPhysicalTempDirectory(), szDimensions, m_ImageDescription );
      }

      // The JScript flag is true only for ClientSideScript.JScript; every other choice passes
      // false.
      HTMLMapContext mapContext = new HTMLMapContext( sMapID, sFileID,
                                                      Chart.GetControlDimensions(), m_nGridCellSize, output,
                                                      Chart.GetSubscribedEvents(), Chart.GetPostbackEventTemplate(),
                                                      ( m_nClientSideScript == ClientSideScript.JScript ) );

      if( m_bCreateImageFile )
      {
        // embed image within HTML stream while we have HTML Map open
        System.Web.UI.WebControls.Image image = GetTempImageControl( Chart, sFileID, m_ImageDescription );
        // The id and usemap="#MapName" attributes link this img element to the map element that
        // GenerateImageMap writes next.
        image.Attributes.Add( "id", mapContext.ImageName );
        image.Attributes.Add( "usemap", "#" + mapContext.MapName );
        image.RenderControl( output );
        image.Dispose();
      }

      // generate image map
      Chart.ChartControlScene.GenerateImageMap( mapContext );
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    public override void EmbedInHtmlRemote( ChartServerControl Chart, ref ChartRenderRequest request, ref ChartRenderResult result )
    {
      // Have to save HTML to memory first - we can't render directly to output
      // because we can't embed both image and HTML Map generated in the same time
      System.IO.StringWriter strWriter = new System.IO.StringWriter();
      // The map HTML is captured here and handed back in result.m_sHTMLContent, for
      // EmbedInHtmlClient to write later.
      HtmlTextWriter writerOutput = new HtmlTextWriter( strWriter );

      string sMapID = "";
      string sFileID = "";
      FillFileIDandMapID( Chart, ref sMapID, ref sFileID );
      // The IDs travel back in the result, because EmbedInHtmlClient builds its img tag from them
      // instead of calling FillFileIDandMapID again.
      result.m_sFileID = sFileID;
      result.m_sImageMapID = sMapID;

      if( m_bCreateImageFile )
      {
        // Size and directory come from the request rather than from the control, since this step
        // may run away from the page that issued the request.
        GenerateImage( Chart, sFileID, request.PhysicalTempDirectory, request.ChartSize, m_ImageDescription );
      }

      // The request carries the subscribed events and the postback template, which is why
      // RequiresSubscribedEventsCache returns true.
      HTMLMapContext mapContext = new HTMLMapContext( sMapID, sFileID,
                                                      request.ChartSize, m_nGridCellSize, writerOutput,
                                                      request.SubscribedEvents, request.PostbackEventTemplate,
                                                      ( m_nClientSideScript == ClientSideScript.JScript ) );

      // generate image map
      Chart.ChartControlScene.GenerateImageMap( mapContext );

      // save memory cache
      result.m_sHTMLContent = strWriter.ToString();
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    public override void EmbedInHtmlClient( ChartServerControl Chart, ref ChartRenderResult result, HtmlTextWriter output )
    {
      // Uses the IDs stored by EmbedInHtmlRemote; the img id here is the file ID itself, and
      // usemap points at the cached map's ID.
      if( m_bCreateImageFile )
      {
        // embed image within HTML stream while we have HTML Map open

        System.Web.UI.WebControls.Image image = GetTempImageControl( Chart, result.m_sFileID, m_ImageDescription );
        image.Attributes.Add( "id", result.m_sFileID );
        image.Attributes.Add( "usemap", "#" + result.m_sImageMapID );
        // The image is placed under the chart only for the render call. It is then removed from
        // the same index 0, which leaves Chart.Controls as it was.
        Chart.Controls.AddAt( 0, image );
        image.RenderControl( output );
        Chart.Controls.RemoveAt( 0 );

        image.Dispose();
      }

      // output HTML Map from cache
      output.Write( result.m_sHTMLContent );
    }

    /// <summary>
    /// Explicit IDs always win. When an ID is empty and a file is created, it is generated: if
    /// GetTemporaryFileName returns F, the file ID is F and the map ID becomes "MAP_F". With
    /// CreateImageFile false, empty IDs stay empty.
    /// </summary>
    protected void FillFileIDandMapID( ChartServerControl chart, ref string sMapID, ref string sFileID )
    {
      if( ( m_sImageFileID.Length == 0 ) && m_bCreateImageFile )
      {
        sFileID = chart.GetTemporaryFileName();
      }
      else
      {
        sFileID = m_sImageFileID;
      }

      if( ( m_sImageMapID.Length == 0 ) && m_bCreateImageFile )
      {
        // create unique ID
        sMapID = "MAP_" + sFileID;
      }
      else
      {
        sMapID = m_sImageMapID;
      }
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    public override bool IsGeneratingTemporaryFile()
    {
      // No temporary file is produced when only the map is wanted.
      return this.m_bCreateImageFile;
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    public override bool RequiresSubscribedEventsCache()
    {
      // The map needs the chart's subscribed events to decide which areas raise events.
      return true;
    }

    protected int m_nGridCellSize;
    protected ClientSideScript m_nClientSideScript;
    protected bool m_bCreateImageFile;
    protected string m_sImageMapID;
    protected string m_sImageFileID;
    protected ImageDescription m_ImageDescription;
  }
}
