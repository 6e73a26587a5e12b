/*
 * Runs a pool of child renderer processes and hands them out to callers. Start launches the
 * configured number of processes and a monitor object on its own thread. MonitorProcesses kills
 * and replaces processes that died or exceeded the enabled limits, and Stop ends both. Callers
 * pass the shared password, get a free process from GetConnectionToChartRenderer (which marks it
 * busy), and release it with FreeConnectionToChartRenderer. Start, Stop, MonitorProcesses and the
 * password-checked methods lock this instance. Each process gets a numeric ID counted up from the
 * renderer start port, and an ID is not reused while an earlier holder is still alive.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Threading;
using System.Xml;
using System.Windows.Forms;

namespace Xceed.Chart.Server.Service
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ChartRendererServiceManager:IDisposable
	{
		/// <summary>
		/// Settings stay at their defaults until InitFromXML reads the file, and the renderer
		/// executable is looked for in this program's directory. The last manager constructed
		/// becomes the static instance.
		/// </summary>
		public ChartRendererServiceManager()
		{
			m_bServiceRunning = false;
			m_arrChartRenderers = new ArrayList();

			m_sPathToRenderer = GetAppPath() + "\\Xceed.Chart.Renderer.exe";

			InitDefaults();

			m_ChartServerServiceManager = this;
		}
		/// <summary>
		/// The finalizer and Dispose both call Stop, which returns at once when the service is not
		/// running.
		/// </summary>
		~ChartRendererServiceManager()
		{
			Dispose();
		}

		public void Dispose()
		{
			Stop();
		}

		public ArrayList ChartRenderers
		{
			get{return m_arrChartRenderers;}
		}
		public string MachineName
		{
			get{return m_sMachineName;}
		}
		public string Password
		{
			get{return m_sPassword;}
		}
		public int Port
		{
			get{return m_nPort;}
		}
		public int RendererStartPort
		{
			get{return m_nRendererStartPort;}
		}
		public bool EnableMaxRenderCount
		{
			get{return m_bEnableMaxRenderCount;}
		}
		public int MaxRenderCount
		{
			get{return m_nMaxRenderCount;}
		}
		public bool EnableMaxMemUsage
		{
			get{return m_bEnableMaxMemUsage;}
		}
		public int MaxMemUsage
		{
			get{return m_nMaxMemUsage;}
		}
		public bool EnableMaxRenderTime
		{
			get{return m_bEnableMaxRenderTime;}
		}
		public TimeSpan MaxRenderTime
		{
			get{return m_MaxRenderTime;}
		}
		public int MonitorTimeSpan
		{
			get{return m_nMonitorTimeSpan;}
		}

		//Main operations
		public void InitFromXML()
		{
			// Defaults are reset first, so attributes absent from the file fall back to them. Any
			// error, including a missing file or a bad number, is swallowed, and attributes parsed
			// before the error keep their new values.
			lock(this)
			{
				InitDefaults();

				string sFullPath;
				XmlDocument doc;
				XmlTextReader reader;
						
				try
				{
					sFullPath = GetAppPath() + "\\Xceed.Chart.Renderer.Service.Config.xml";
					doc = new XmlDocument();
					reader = new XmlTextReader(sFullPath);
					reader.WhitespaceHandling = WhitespaceHandling.None;
					reader.XmlResolver = null;
					
					// load the document from the xml file
					doc.Load(reader);

					// parse all nodes of the file
					foreach(XmlNode node in doc.ChildNodes)
					{
						// Only top-level nodes are visited, and ParseConfigNode ignores all but
						// the configuration root, so settings must be attributes of that root
						// element.
						ParseConfigNode(node);
					}
	
					reader.Close();
				}
				catch(Exception)
				{}

			}
		}
		public void Stop()
		{
			lock(this)
			{
				if(!m_bServiceRunning)
					return;

				// The flag is cleared first, so a MonitorProcesses call waiting on the lock
				// returns without touching the pool.
				m_bServiceRunning = false;

				if(m_MonitorThread != null)
				{
					m_MonitorThread.Abort();
					m_MonitorThread = null;
					m_ServiceManagerMonitor = null;
				}

				StopChartRenderers(m_nKillTimeout);
			}
		}
		public void Start()
		{
			lock(this)
			{
				if(m_bServiceRunning)
					return;
				try
				{
					// Processes are launched before the monitor thread, and the running flag is
					// set only after both succeed.
					CreateChartRenderers(m_nRenderProcessCount);

					m_ServiceManagerMonitor = new ChartRendererServiceManagerMonitor(this);
					ThreadStart threadStart =
						new ThreadStart(m_ServiceManagerMonitor.StartMonitor);
					m_MonitorThread = new Thread(threadStart);
					m_MonitorThread.Start();

					m_bServiceRunning = true;
				}
				catch(Exception)
				{
					Stop();
				}
			}
		}
		
		//Methods related to ServiceManager monitoring
		public void MonitorProcesses()
		{
			lock(this)
			{
				if(!m_bServiceRunning)
					return;

				bool bShouldRemove;
				ChartRendererProcess process;
				int i;

				for(i = 0; i < m_arrChartRenderers.Count; i ++)
				{
					process = (ChartRendererProcess)m_arrChartRenderers[i];
						
					// Checks run in this order and the first hit decides: a dead process, a render
					// count above the limit, memory above the limit, or a busy process whose
					// current render has run longer than the limit. Each limit applies only when
					// its enable flag is set. For example, with a limit of 10000, a RenderCount of
					// 10001 removes the process and 10000 does not.
					bShouldRemove = false;

					//Should the process be removed?
					if(!process.IsAlive())
						bShouldRemove = true;
					else
						if(m_bEnableMaxRenderCount && m_nMaxRenderCount < process.RenderCount)
							bShouldRemove = true;
						else
							if(m_bEnableMaxMemUsage && m_nMaxMemUsage < process.GetMemoryUsage())
								bShouldRemove = true;
							else
								if(m_bEnableMaxRenderTime && process.IsBusy)
								{
									// Measured from LastStartRenderTime, which
									// GetConnectionToChartRenderer sets when it hands the process
									// out.
									TimeSpan time = DateTime.Now - process.LastStartRenderTime;
									if(time > m_MaxRenderTime)
										bShouldRemove = true;
								}
				
					//Remove the process
					if(bShouldRemove)
					{
						// Killed processes are remembered so that GetFreeID will not reuse their
						// IDs while they may still be alive.
						m_arrKilledRenderers.Add(process);
						process.Kill(m_nKillTimeout);
						m_arrChartRenderers.RemoveAt(i);				
						// Stepping back after RemoveAt keeps the element that shifted into slot i
						// from being skipped.
						i--;
					}
				}
				
				// Tops the pool back up to the configured count; for example, with 3 configured
				// and 1 removed, one new process is created.
				if(m_arrChartRenderers.Count < m_nRenderProcessCount)
				{
					CreateChartRenderers(
						m_nRenderProcessCount - m_arrChartRenderers.Count);							
				}
			}
		}
		
		//Methods related to ChartRenderer interface
		public void TerminateChartRenderer(string sPassword, int nID)
		{
			lock(this)
			{
				// A wrong password is ignored with no error returned.
				if(sPassword != m_sPassword)
					return;

				ChartRendererProcess process;
				int i;
				for(i = 0; i < m_arrChartRenderers.Count; i ++)
				{
					process = (ChartRendererProcess)m_arrChartRenderers[i];

					if(process.ID == nID)
					{
						//Terminate and remove the process
						m_arrKilledRenderers.Add(process);
						process.Kill(m_nKillTimeout);						
						m_arrChartRenderers.RemoveAt(i);

						//Add a new process (if the renderer is running)
						if(!m_bServiceRunning)
							break;
						
						process = new ChartRendererProcess(GetFreeID(), this);
						process.Start(m_sPathToRenderer, m_sPassword, GetConnectionURL());
						m_arrChartRenderers.Add(process);

						//Job is done.Exit
						break;
					}
				}
			}
		}
		public void FreeConnectionToChartRenderer(string sPassword, int nID)
		{
			lock(this)
			{
				if(sPassword != m_sPassword)
					return;

				ChartRendererProcess process;
				int i;
				for(i = 0; i < m_arrChartRenderers.Count; i ++)
				{
					process = (ChartRendererProcess)m_arrChartRenderers[i];
					if(process.ID == nID)
					{
						// Only the busy flag is cleared; LastProcessedSize stays, so the process
						// remains the preferred match for charts of that size.
						process.IsBusy = false;
						return;
					}
				}
			}
		}
		public ChartRendererInfo GetConnectionToChartRenderer(string sPassword, byte[] arrChartRenderRequest)
		{
			lock(this)
			{
				if(sPassword != m_sPassword)
					return new ChartRendererInfo(false, "Invalid password.", "");
				if(!m_bServiceRunning)
					return new ChartRendererInfo(false, "The Xceed Chart for ASP.NET Renderer Service is not started.", "");
				
				//Retrieve chart renderer information
				ChartRendererRequest renderInfo = (ChartRendererRequest)BinarySerializer.Deserialize(arrChartRenderRequest);

				//Get the best chart renderer and update its status
				ChartRendererProcess process = GetBestChartRenderer(renderInfo.Size);
				ChartRendererInfo returnInfo = null;
				// When all renderers are busy, the caller gets an invalid answer rather than
				// waiting.
				if(process == null)
				{
					returnInfo = new ChartRendererInfo(false, "No available renderer.", "");
				}
				else
				{
					// Marking the process busy inside the lock keeps two callers from getting the
					// same one; the time and count feed the limits checked in MonitorProcesses.
					process.IsBusy = true;
					process.LastProcessedSize = renderInfo.Size;
					process.LastStartRenderTime = DateTime.Now;
					process.RenderCount++;
					returnInfo = new ChartRendererInfo(true, "", process.GetConnectionURL());
				}

				return returnInfo;
			}
		}
		public byte[] GetServiceState(string sPassword)
		{
			lock(this)
			{
				XmlDocument xDoc = new XmlDocument();
				// A wrong password gets an empty document rather than an error.
				if(sPassword != m_sPassword)
					return BinarySerializer.Serialize(xDoc);
				
				XmlNode rootNode = xDoc.CreateElement("ServiceState");
				xDoc.AppendChild(rootNode);
				foreach(ChartRendererProcess process in m_arrChartRenderers)
				{
					// Dead processes are left out of the report.
					if(process.IsAlive())
					{
						XmlNode processNode = xDoc.CreateElement("ChartRenderer");
						rootNode.AppendChild(processNode);

						XmlAttribute processPID = xDoc.CreateAttribute("ProcessID");
						processPID.Value = process.GetProcessID().ToString();
						processNode.Attributes.Append(processPID);

						XmlAttribute state = xDoc.CreateAttribute("State");
						state.Value = (process.IsBusy?"Busy ":"Free ");
						processNode.Attributes.Append(state);

						XmlAttribute URL = xDoc.CreateAttribute("URL");
						URL.Value = process.GetConnectionURL();
						processNode.Attributes.Append(URL);

						XmlAttribute memory = xDoc.CreateAttribute("Memory");
						memory.Value = process.GetMemoryUsage().ToString();
						processNode.Attributes.Append(memory);
					}
				}

				return BinarySerializer.Serialize(xDoc);
			}
		}

		//Helpers
		public void CreateChartRenderers(int nCount)
		{
			// Takes no lock itself; each process is added before the next GetFreeID call, so IDs
			// within one batch never clash.
			ChartRendererProcess process;
			for(int i = 0; i < nCount; i ++)
			{
				process = new ChartRendererProcess(GetFreeID(), this);
				process.Start(m_sPathToRenderer, m_sPassword, GetConnectionURL());
				m_arrChartRenderers.Add(process);
			}
		}
		protected void StopChartRenderers(int nKillTimeout)
		{
			ChartRendererProcess process;
			for(int i = 0; i < m_arrChartRenderers.Count; i ++)
			{
				process = (ChartRendererProcess)m_arrChartRenderers[i];
				process.Kill(nKillTimeout);
			}

			// Unlike MonitorProcesses, this does not record the stopped processes in the killed
			// list.
			m_arrChartRenderers.Clear();
		}
		/// <summary>
		/// Returns the first free process whose last chart had the same size, otherwise the last
		/// free process in list order, or null when all are busy. For example, with free A (last
		/// 400x300) and B (last 200x100), a 200x100 request gets B, and a 640x480 request also gets
		/// B as the last free one.
		/// </summary>
		protected ChartRendererProcess GetBestChartRenderer(Size szSize)
		{
			ChartRendererProcess chartRenderer = null;
			ChartRendererProcess process;
			for(int i = 0; i < m_arrChartRenderers.Count; i ++)
			{
				process = (ChartRendererProcess)m_arrChartRenderers[i];
				
				if(process.IsBusy)
					continue;

				if(process.LastProcessedSize == szSize)
					return process;

				chartRenderer = process;
			}
			
			return chartRenderer;
		}
		public string GetConnectionURL()
		{
			// Combines machine name and service port into an http URL with a fixed path; each
			// renderer receives it when started.
			return ("http://" + m_sMachineName + ":" + m_nPort + "/ChartRendererServiceManagerRC");
		}

		/// <summary>
		/// Used when no configuration file is read; the render count, memory and time limits have
		/// values but are disabled.
		/// </summary>
		protected void InitDefaults()
		{
			m_sMachineName = "localhost";
			m_sPassword = "";
			m_nPort = 8086;
			m_nRendererStartPort = 8087;
			m_nRenderProcessCount = 1;

			m_bEnableMaxRenderCount = false;
			m_nMaxRenderCount = 10000;

			m_bEnableMaxMemUsage = false;
			m_nMaxMemUsage = 104857600;

			m_bEnableMaxRenderTime = false;
			m_MaxRenderTime = new TimeSpan(0, 0, 0, 30, 0);

			m_nMonitorTimeSpan = 1000;
			m_nKillTimeout =  1000;
		}
		protected void ParseConfigNode(XmlNode node)
		{
			// Names are compared lower-cased, so attribute names are case-insensitive. Unknown
			// attributes are ignored, and a value that fails to parse throws to the caller.
			if(node.Name.ToLower() != "configuration")
				return;			
			
			foreach(XmlAttribute attr in node.Attributes)
			{
				switch(attr.Name.ToLower())
				{
					case "machinename":
						m_sMachineName = attr.Value;
						break;
					case "password":
						m_sPassword = attr.Value;
						break;
					case "servicemanagerport":
						m_nPort = Int32.Parse(attr.Value);
						break;
					case "rendererstartport":
						m_nRendererStartPort = Int32.Parse(attr.Value);
						break;
					case "renderprocesscount":
						m_nRenderProcessCount = Int32.Parse(attr.Value);
						break;
					case "killtimeout":
						m_nKillTimeout = Int32.Parse(attr.Value);
						break;

					case "enablemaxrendercount":
						m_bEnableMaxRenderCount = Boolean.Parse(attr.Value);
						break;
					case "maxrendercount":
						m_nMaxRenderCount = Int32.Parse(attr.Value);
						break;

					case "enablemaxmemusage":
						m_bEnableMaxMemUsage = Boolean.Parse(attr.Value);
						break;
					// The file gives kilobytes and the field holds bytes; for example, 2048
					// becomes 2097152.
					case "maxmemusage":
						//Max MemUsage is in KB
						m_nMaxMemUsage = (Int32.Parse(attr.Value) * 1024);
						break;

					case "enablemaxrendertime":
						m_bEnableMaxRenderTime = Boolean.Parse(attr.Value);
						break;
					// Parsed by TimeSpan.Parse, so a value such as 00:00:30 means thirty seconds.
					case "maxrendertime":
						m_MaxRenderTime = TimeSpan.Parse(attr.Value);
						break;

					case "monitortimespan":
						m_nMonitorTimeSpan = Int32.Parse(attr.Value);
						break;					
				}
			}
		}
		/// <summary>
		/// First drops killed processes that have exited, then counts up from the start port until
		/// the value matches neither a pooled process nor a tracked killed one. With start 8087,
		/// pool IDs 8087 and 8089, and 8088 killed but alive, it returns 8090.
		/// </summary>
		protected int GetFreeID()
		{
			for(int j = m_arrKilledRenderers.Count - 1; j >= 0; j --)
				if(!((ChartRendererProcess)m_arrKilledRenderers[j]).IsAlive())
					m_arrKilledRenderers.RemoveAt(j);
			bool bRecherche = true;
			int nRendererStartPort = m_nRendererStartPort;
			// Each bump restarts the scan over both lists, so a value is returned only after a
			// full pass finds no clash.
			while(bRecherche)
			{
				bRecherche = false;
				ChartRendererProcess process;
				for(int i = 0; i < m_arrChartRenderers.Count; i ++)
				{
					process = (ChartRendererProcess)m_arrChartRenderers[i];
					if(process.ID == nRendererStartPort)
					{
						bRecherche = true;
						nRendererStartPort ++;
						break;
					}					
				}
				for(int i = 0; i < m_arrKilledRenderers.Count && !bRecherche; i ++)
				{
					if(((ChartRendererProcess)m_arrKilledRenderers[i]).ID == nRendererStartPort)
					{
						bRecherche = true;
						nRendererStartPort ++;
					}
				}
			}
			return nRendererStartPort;
		}
		static string GetAppPath()
		{
			// The directory of the running executable: everything before the last backslash.
			string sPath = Application.ExecutablePath;
			int i = sPath.LastIndexOf("\\");
			return sPath.Substring(0, i);
		}

		protected ArrayList m_arrChartRenderers;
		/// <summary>
		/// Processes killed but possibly not yet exited, kept only for ID bookkeeping.
		/// </summary>
		protected ArrayList m_arrKilledRenderers = new ArrayList();
		protected string m_sPathToRenderer;
		protected bool m_bServiceRunning;
		
		//Settings 
		protected string m_sMachineName;
		protected string m_sPassword;
		protected int m_nPort;
		protected int m_nRendererStartPort;
		protected int m_nKillTimeout;
		protected int m_nRenderProcessCount;
		protected bool m_bEnableMaxRenderCount;
		protected int m_nMaxRenderCount;
		protected bool m_bEnableMaxMemUsage;
		protected int m_nMaxMemUsage;
		protected bool m_bEnableMaxRenderTime;
		protected TimeSpan m_MaxRenderTime;
		protected int m_nMonitorTimeSpan;

		//Service monitoring
		protected ChartRendererServiceManagerMonitor m_ServiceManagerMonitor;
		protected Thread m_MonitorThread;
		
		/// <summary>
		/// Public static reference that each constructor sets to the newest instance.
		/// </summary>
		public static ChartRendererServiceManager m_ChartServerServiceManager;
	}
}
