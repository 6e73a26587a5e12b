/*
 * Calls the manager's process check repeatedly, pausing for the manager's MonitorTimeSpan between
 * passes.
 */
using System;
using System.Threading;
using System.ComponentModel;

namespace Xceed.Chart.Server.Service
{
  // for internal use only
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class ChartRendererServiceManagerMonitor
  {
    public ChartRendererServiceManagerMonitor( ChartRendererServiceManager manager )
    {
      m_Manager = manager;
    }

    /// <summary>
    /// This loop never returns and swallows every exception from MonitorProcesses, so it must run
    /// on its own thread.
    /// </summary>
    public void StartMonitor()
    {
      while( true )
      {
        try
        {
          m_Manager.MonitorProcesses();
        }
        catch( Exception )
        {
        }

        Thread.Sleep( m_Manager.MonitorTimeSpan );
      }
    }

    protected ChartRendererServiceManager m_Manager;
  }
}
