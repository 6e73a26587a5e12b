/*
 * Lets separate processes hand chart rendering to one another over .NET remoting.
 * ChartRendererServiceManagerRC and ChartRendererManagerRC are remotable shells. Each forwards
 * calls to a static instance that already exists in its host process. A renderer process builds
 * one ChartRendererManager, calls ConnectToServiceManager to get a proxy to the service manager's
 * shell, and then serves Render calls. After each render it reports back through that proxy: it
 * frees its connection on success or asks to be terminated on failure. Every call in both
 * directions carries a password, and Render checks it with an exact ordinal comparison.
 */
namespace Xceed.Chart.Server.Service
{
  using System;
  using System.Web.UI;
  using System.Web;
  using System.Web.UI.WebControls;
  using System.ComponentModel;
  using System.Security.Principal;
  using System.Security.Policy;
  using System.Security.Permissions;
  using System.IO;
  using System.Diagnostics;
  using System.Security.Cryptography;
  using System.Web.Configuration;
  using System.Xml.Schema;
  using System.Xml.Serialization;
  using System.Reflection.Emit;
  using System.Runtime.Serialization.Formatters.Binary;
  using System.Security.Authentication;
  using System.Runtime.Remoting;
  using System.Runtime.Remoting.Channels;
  using System.Runtime.Remoting.Channels.Http;
  using System.Runtime.Remoting.Lifetime;
  using System.Runtime.Remoting.Messaging;
  using System.Web.UI.Design;  

  /// <summary>
  /// Every call is forwarded to the service manager that was in
  /// ChartRendererServiceManager.m_ChartServerServiceManager when this object was constructed, so
  /// that static must be set before remoting creates an instance.
  /// </summary>
  public class ChartRendererServiceManagerRC : MarshalByRefObject
  {
    protected ChartRendererServiceManager m_ServiceManager;

    public ChartRendererServiceManagerRC()
    {
      this.m_ServiceManager = ChartRendererServiceManager.m_ChartServerServiceManager;
    }
    
    public void TerminateChartRenderer(string sPassword, int nID)
    {
      m_ServiceManager.TerminateChartRenderer(sPassword, nID);
    }

    public void FreeConnectionToChartRenderer(string sPassword, int nID)
    {
      m_ServiceManager.FreeConnectionToChartRenderer(sPassword, nID);
    }

    public ChartRendererInfo GetConnectionToChartRenderer(string sPassword, byte[] arrChartRenderRequest)
    {    
      return m_ServiceManager.GetConnectionToChartRenderer(sPassword, arrChartRenderRequest);;
    }
    
    public byte[] GetServiceState(string sPassword)
    {
      return m_ServiceManager.GetServiceState(sPassword);
    }
  }

  /// <summary>
  /// Forwards Render to whatever ChartRendererManager.m_ChartRendererManager held at construction,
  /// so a ChartRendererManager must already have been constructed in this process.
  /// </summary>
  public class ChartRendererManagerRC : MarshalByRefObject
  {
    ChartRendererManager m_ChartRendererManager;

    public ChartRendererManagerRC()
    {
      m_ChartRendererManager = ChartRendererManager.m_ChartRendererManager;
    }
    
    public ChartRenderResult Render(string sPassword, byte[] arrRenderRequest)
    {
      return m_ChartRendererManager.Render(sPassword, arrRenderRequest);
    }
  }
  
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class ChartRendererManager : MarshalByRefObject
  {
    ChartServerControl    m_ChartControl;
    int                   m_nID;

    String                m_sServiceManagerURL;
    ChartRendererServiceManagerRC m_ServiceManager;

    HttpChannel           m_HttpChannel;
    String                m_sPassword;

    /// <summary>
    /// Holds the most recently constructed instance; a second constructor call replaces the first.
    /// </summary>
    public static ChartRendererManager m_ChartRendererManager;
    
    public ChartRendererManager(int nID, string sPassword, string sServiceManagerURL)
    {  
      m_ChartControl        = new ChartServerControl(GetType());
      // Publishing this instance here is what lets a later ChartRendererManagerRC find it.
      m_ChartRendererManager = this;
      m_nID                 = nID;
      m_sPassword           = sPassword;
      m_sServiceManagerURL  = sServiceManagerURL;
    }

    public void ConnectToServiceManager()
    {
      lock (this)
      {
        // Activator.GetObject only builds a proxy and does not contact the server, so a bad URL
        // shows up at the first call made through m_ServiceManager, such as in Render.
        m_HttpChannel = new HttpChannel();
        ChannelServices.RegisterChannel(m_HttpChannel, false);
        m_ServiceManager = (ChartRendererServiceManagerRC)Activator.GetObject(
          typeof(ChartRendererServiceManagerRC), m_sServiceManagerURL);	  
        ChannelServices.UnregisterChannel(m_HttpChannel);
      }
    }

    public ChartRenderResult Render(string sPassword, byte[] arrRenderRequest)
    {
      // Locks on the instance, so concurrent Render calls on one renderer run one at a time
      // against the single shared chart control.
      lock(this)
      {        
        ChartRenderResult      Results = new ChartRenderResult();

        // On a password mismatch the request is never deserialized, and the result carries the
        // error with Valid left as the new result had it.
        if (!String.Equals(sPassword, m_sPassword, StringComparison.Ordinal))
        {
          Results.SetError(new UnauthorizedAccessException("Invalid password."));
          return Results;
        }

        try
        {
          try
          {
            ChartRenderRequest     RenderRequest;
            MemoryStream           MemStream;

            RenderRequest  = (ChartRenderRequest)BinarySerializer.Deserialize(arrRenderRequest);

            // Prepare and Configure Control      
            MemStream = new MemoryStream(RenderRequest.ChartState);
            // Replaces the control's charts, legends and other state with the serialized state
            // from the request before the refresh and the render.
            m_ChartControl.State.LoadFromStream(MemStream);
            m_ChartControl.m_Chart.Refresh();

            m_ChartControl.ServerConfiguration.GeneralSettings.TempDirectory = RenderRequest.VirtualTempDirectory;

            RenderRequest.Response.EmbedInHtmlRemote(m_ChartControl, ref RenderRequest, ref Results);  

            // The connection is freed before Valid is set, so if this call throws, the inner catch
            // records the error and terminates the renderer instead.
            m_ServiceManager.FreeConnectionToChartRenderer(m_sPassword, m_nID);

            Results.Valid = true;
          }
          catch (Exception exp)
          { 
            Results.SetError(exp);

            // Any failure while rendering makes this renderer ask the service manager to terminate
            // it by its ID.
            m_ServiceManager.TerminateChartRenderer(m_sPassword, m_nID);
          }
        }
        catch (Exception fatal)
        {
          Results.SetError(fatal);

          Process.GetCurrentProcess().Kill();
        }

        return Results;
      }
    }
  }
}//namespace Xceed.Chart.Server.Service
