using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Web.Caching;

using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;

using Xceed.Chart.Core;
using Xceed.Chart.GraphicsCore;
using Xceed.Chart.Standard;
using Xceed.Chart.Server;
using Xceed.Chart.Server.Service;
using Xceed.Chart.Utilities;

namespace Xceed.Chart.Server
{
	/// <summary>
	/// Xceed Chart for ASP.NET Web Forms / Server Site component
	/// (refer to 4.2.1 ASP.NET Server Version Features)
	/// </summary>

	[ToolboxData("<{0}:ChartServerControl runat=server></{0}:ChartServerControl>")]
	[ParseChildren(true,"StringHolderCollection")] 
	[ControlBuilderAttribute(typeof(ChartServerControlBuilder))]
	[DesignerSerializer(typeof(ChartServerControlSerializer),typeof(CodeDomSerializer))] 
	[Designer("Xceed.Chart.Server.ChartServerDesigner, Xceed.Chart.Server")]
	[ToolboxBitmap(typeof(ChartServerControl))]	
	public class ChartServerControl : System.Web.UI.WebControls.Image, IPostBackEventHandler, IDisposable
	{
		private const string c_rootPath = @"~";
		private const char  c_UrlSeparatorChar	= '/';
		private const char  c_PathSeparatorChar	= '\\';		

		internal static string c_sPostbackEventArgumentsTemplate = "PostbackEventArguments";

		#region Private attributes

		private EventHandler			m_evLegendDataItem;
		private EventHandler			m_evLegend;
		private EventHandler			m_evLabel;
		private EventHandler			m_evWatermark;
		private EventHandler			m_evAxisStripe;
		private EventHandler			m_ev3DAxis;
		private EventHandler			m_evWall;
		private EventHandler			m_evControlBackground;
		private EventHandler			m_evChartDataPoint;
		private EventHandler			m_evChartSurfaceDataPoint;
		internal	ChartControlBase	m_Chart;
		private		ImageExport			m_ImageExport;

		private ServerConfiguration		m_ServerConfiguration;
		private ChartServerControlState	m_ControlState;
		private StringHolderCollection  m_StringHolderCollection;
		private StringHolderCollection	m_arrItems = new StringHolderCollection();
		private bool					m_bSaveChartState;
		
		#endregion
		#region Constructors

		/// <summary>
		/// Overloaded constructor, called from designer client code through designer serializer.
		/// </summary>	
		[EditorBrowsable(EditorBrowsableState.Never)]
		[StrongNameIdentityPermission(SecurityAction.LinkDemand,PublicKey="002400000480000094000000060200000024000052534131000400000100010071E9D3E8FB4B521B04EA8F76D94C5FE657793FF51E88DD9DD1AD6D056525454770A74B63478A1B63ED2AD979E65BEE25DE44BA686242CE430F0C7DF1475C18BEB5467555F740961A969E5E411CA4567C73B471F32815041356C9A106309D46EF9F232CB4BB0B0746475B5DB8CE1D4FCF17D99A80A0F7205DFD03D43B109583C2")]
		[StrongNameIdentityPermission(SecurityAction.InheritanceDemand,PublicKey="002400000480000094000000060200000024000052534131000400000100010071E9D3E8FB4B521B04EA8F76D94C5FE657793FF51E88DD9DD1AD6D056525454770A74B63478A1B63ED2AD979E65BEE25DE44BA686242CE430F0C7DF1475C18BEB5467555F740961A969E5E411CA4567C73B471F32815041356C9A106309D46EF9F232CB4BB0B0746475B5DB8CE1D4FCF17D99A80A0F7205DFD03D43B109583C2")]
		public ChartServerControl( Type callerType )
		{
			InitChartServerControl();
		}

		/// <summary>
		/// Creates an instance of a pre-configured <see cref="ChartServerControl"/> control.
		/// By default, the server control has an empty surface bound to it
		/// (Refer to <see cref="Xceed.Chart.Core.Chart.Surface"/>). There is no border. The background
		/// is painted with a white solid brush. Default height/width of the control is 300x200 pixels.
		/// </summary>	
		public ChartServerControl()
		{
			// The license check is skipped at design time, so the designer can create the control
			// without a runtime license.
			if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
			{			
				Licenser.VerifyLicense();
			}

			InitChartServerControl();
		}

		/// <summary>
		/// Release of unmanaged GDI+ resources should be done by the Graphics class,
		/// the GDI object should have been released at this point but in some specific
		/// cases (ex: in Calculate sample) the Graphics object is not correctly released.
		/// </summary>
		~ChartServerControl()
		{
			// This runs only when Dispose was not called, as a fallback for releasing the chart's
			// graphics resources.
			if( m_Chart != null )
				m_Chart.Dispose();
		}

		/// <summary>
		/// Releases resources used by the <b>Xceed Chart for ASP.NET Web Forms Server Control</b>.
		/// </summary>
		public override void Dispose()
		{
			// Finalization is suppressed first. This prevents the finalizer from disposing the
			// chart a second time after an explicit Dispose.
			GC.SuppressFinalize( this );

			if( m_Chart != null )
				m_Chart.Dispose();
		}

		#endregion

		#region Events
		
		/// <summary>
		/// An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b> 
		/// object when a legend item is clicked.
		/// </summary>
		public event EventHandler LegendDataItem
		{
			add
			{
				EventHandler oldHandler, newHandler;	
				// This is a lock-free update. The new delegate is stored only if the field still
				// holds the value that was read, otherwise the loop retries. This prevents a
				// concurrent add or remove from being lost.
				while(true)
				{
					oldHandler		= m_evLegendDataItem;
					newHandler		= ( EventHandler )( Delegate.Combine( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evLegendDataItem, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}

			remove
			{
				EventHandler oldHandler, newHandler;
				while(true)
				{
					oldHandler		= m_evLegendDataItem;
					// Removing a handler that was never added leaves the delegate unchanged.
					// Removing the last handler sets the field back to null, which the OnInvoke
					// methods treat as no subscribers.
					newHandler		= ( EventHandler )( Delegate.Remove( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evLegendDataItem, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}
		}

		/// <summary>
		/// An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b>
		/// when a legend is clicked.
		/// </summary>
		public event EventHandler Legend
		{
			add
			{
				EventHandler oldHandler, newHandler;	
				while(true)
				{
					oldHandler		= m_evLegend;
					newHandler		= ( EventHandler )( Delegate.Combine( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evLegend, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}

			remove
			{
				EventHandler oldHandler, newHandler;
				while(true)
				{
					oldHandler		= m_evLegend;
					newHandler		= ( EventHandler )( Delegate.Remove( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evLegend, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}
		}

		/// <summary>
		/// An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b>
		/// when a label is clicked.
		/// </summary>
		public event EventHandler Label
		{
			add
			{
				EventHandler oldHandler, newHandler;	
				while(true)
				{
					oldHandler		= m_evLabel;
					newHandler		= ( EventHandler )( Delegate.Combine( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evLabel, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}

			remove
			{
				EventHandler oldHandler, newHandler;
				while(true)
				{
					oldHandler		= m_evLabel;
					newHandler		= ( EventHandler )( Delegate.Remove( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evLabel, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}
		}

		/// <summary>
		/// An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b> object
		/// when a watermark is clicked.
		/// </summary>
		public event EventHandler Watermark
		{
			add
			{
				EventHandler oldHandler, newHandler;	
				while(true)
				{
					oldHandler		= m_evWatermark;
					newHandler		= ( EventHandler )( Delegate.Combine( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evWatermark, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}

			remove
			{
				EventHandler oldHandler, newHandler;
				while(true)
				{
					oldHandler		= m_evWatermark;
					newHandler		= ( EventHandler )( Delegate.Remove( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evWatermark, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}
		}

		/// <summary>
		/// An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b>
		/// when an axis stripe is clicked.
		/// </summary>
		public event EventHandler AxisStripe
		{
			add
			{
				EventHandler oldHandler, newHandler;	
				while(true)
				{
					oldHandler		= m_evAxisStripe;
					newHandler		= ( EventHandler )( Delegate.Combine( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evAxisStripe, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}

			remove
			{
				EventHandler oldHandler, newHandler;
				while(true)
				{
					oldHandler		= m_evAxisStripe;
					newHandler		= ( EventHandler )( Delegate.Remove( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evAxisStripe, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}
		}

		/// <summary>
		/// An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Control</b> object
		/// when an axis is clicked.
		/// </summary>
		public event EventHandler Axis
		{
			add
			{
				EventHandler oldHandler, newHandler;	
				while(true)
				{
					// This event is named Axis, but its backing field is m_ev3DAxis.
					oldHandler		= m_ev3DAxis;
					newHandler		= ( EventHandler )( Delegate.Combine( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_ev3DAxis, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}

			remove
			{
				EventHandler oldHandler, newHandler;
				while(true)
				{
					oldHandler		= m_ev3DAxis;
					newHandler		= ( EventHandler )( Delegate.Remove( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_ev3DAxis, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}
		}

		/// <summary>
		/// An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b>
		/// when a wall is clicked.
		/// </summary>
		public event EventHandler Wall
		{
			add
			{
				EventHandler oldHandler, newHandler;	
				while(true)
				{
					oldHandler		= m_evWall;
					newHandler		= ( EventHandler )( Delegate.Combine( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evWall, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}

			remove
			{
				EventHandler oldHandler, newHandler;
				while(true)
				{
					oldHandler		= m_evWall;
					newHandler		= ( EventHandler )( Delegate.Remove( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evWall, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}
		}

		/// <summary>
		/// An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b>
		/// when the control's background is clicked.
		/// </summary>
		public event EventHandler ControlBackground
		{
			add
			{
				EventHandler oldHandler, newHandler;	
				while(true)
				{
					oldHandler		= m_evControlBackground;
					newHandler		= ( EventHandler )( Delegate.Combine( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evControlBackground, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}

			remove
			{
				EventHandler oldHandler, newHandler;
				while(true)
				{
					oldHandler		= m_evControlBackground;
					newHandler		= ( EventHandler )( Delegate.Remove( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evControlBackground, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}
		}

		/// <summary>
		/// An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b> object
		/// when a data point is clicked.
		/// </summary>
		public event EventHandler DataPoint
		{
			add
			{
				EventHandler oldHandler, newHandler;	
				while(true)
				{
					oldHandler		= m_evChartDataPoint;
					newHandler		= ( EventHandler )( Delegate.Combine( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evChartDataPoint, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}

			remove
			{
				EventHandler oldHandler, newHandler;
				while(true)
				{
					oldHandler		= m_evChartDataPoint;
					newHandler		= ( EventHandler )( Delegate.Remove( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evChartDataPoint, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}
		}

		/// <summary>
		/// An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b>
		/// when a data point of a surface data series is clicked.
		/// </summary>
		public event EventHandler SurfaceDataPoint
		{
			add
			{
				EventHandler oldHandler, newHandler;	
				while(true)
				{
					oldHandler		= m_evChartSurfaceDataPoint;
					newHandler		= ( EventHandler )( Delegate.Combine( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evChartSurfaceDataPoint, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}

			remove
			{
				EventHandler oldHandler, newHandler;
				while(true)
				{
					oldHandler		= m_evChartSurfaceDataPoint;
					newHandler		= ( EventHandler )( Delegate.Remove( oldHandler, value ));

					EventHandler temp = Interlocked.CompareExchange(
						ref m_evChartSurfaceDataPoint, 
						newHandler,
						oldHandler );
					if (temp == oldHandler)
						break;
				}
			}
		}
		#endregion
		
		#region Event Invocation
		
		/// <summary>
		///  Raises the event of an <b>Xceed Chart for ASP.NET Web Forms Server Control</b> 
		/// when a label is clicked.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]		
		public void OnInvokeLabel( int index )
		{
			// With no subscribers, the event is not raised and no argument object is built.
			if (m_evLabel == null)
			{
				return ;
			}

			ParamMapEventArgs e = new ParamMapEventArgs();
			// Handlers read the values by these key strings, so renaming a key breaks existing
			// handlers.
			e.Params.Add("labelIndex", index);
			m_evLabel( this, e);
		}

		/// <summary>
		///  Raises the event of an <b>Xceed Chart for ASP.NET Web Forms Server Control</b> 
		/// when a watermark is clicked.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]		
		public void OnInvokeWatermark( int index )
		{
			if (m_evWatermark == null)
			{
				return ;
			}

			ParamMapEventArgs e = new ParamMapEventArgs();
			e.Params.Add("watermarkIndex", index);
			m_evWatermark( this, e);
		}

		/// <summary>
		///  Raises the event of an <b>Xceed Chart for ASP.NET Web Forms Server Control</b> 
		/// when a legend is clicked.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]		
		public void OnInvokeLegend( int index )
		{
			if (m_evLegend == null)
			{
				return ;
			}

			ParamMapEventArgs e = new ParamMapEventArgs();
			e.Params.Add("legendIndex", index);
			m_evLegend( this, e);
		}

		/// <summary>
		///  An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b> 
		/// when a legend item is clicked.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]			
		public void OnInvokeLegendDataItem( int legendIndex, int index )
		{
			if (m_evLegendDataItem == null)
			{
				return ;
			}

			ParamMapEventArgs e = new ParamMapEventArgs();
			e.Params.Add("legendIndex", legendIndex);
			e.Params.Add("legendItemIndex", index);
			m_evLegendDataItem( this, e);
		}

		/// <summary>
		///  An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b> 
		/// when an axis stripe is clicked.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]	
		public void OnInvokeAxisStripe( int chartIndex, int axisIndex, int index )
		{
			if (m_evAxisStripe == null)
			{
				return ;
			}

			ParamMapEventArgs e = new ParamMapEventArgs();
			e.Params.Add("chartIndex", chartIndex);
			e.Params.Add("axisIndex", axisIndex);
			e.Params.Add("stripeIndex", index);
			m_evAxisStripe( this, e);
		}

		/// <summary>
		///  An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b> 
		/// when a 3D axis is clicked.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]	
		public void OnInvokeAxis( int chartIndex, int index )
		{
			if (m_ev3DAxis == null)
			{
				return ;
			}

			ParamMapEventArgs e = new ParamMapEventArgs();
			e.Params.Add("chartIndex", chartIndex);
			e.Params.Add("axisIndex", index);
			m_ev3DAxis( this, e);
		}

		/// <summary>
		///  An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b> 
		/// when a wall is clicked.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]	
		public void OnInvokeWall( int chartIndex, int index )
		{
			if (m_evWall == null)
			{
				return ;
			}

			ParamMapEventArgs e = new ParamMapEventArgs();
			e.Params.Add("chartIndex", chartIndex);
			e.Params.Add("wallIndex", index);
			m_evWall( this, e);
		}

		/// <summary>
		///  Raises the event of an <b>Xceed Chart for ASP.NET Web Forms Server Control</b> 
		/// when a data point is clicked.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]	
		public void OnInvokeDataPoint( int chartIndex, int serieIndex, int dataPointIndex )
		{
			if (m_evChartDataPoint == null)
			{
				return ;
			}

			ParamMapEventArgs e = new ParamMapEventArgs();
			e.Params.Add("chartIndex", chartIndex);
			e.Params.Add("serieIndex", serieIndex);
			// The three indices are passed in the order chart, series, data point, matching the
			// order of the postback indices.
			e.Params.Add("dataPointIndex", dataPointIndex );
			m_evChartDataPoint( this, e);
		}
	
		/// <summary>
		///  An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b>
		/// when a surface data point is clicked.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnInvokeSurfaceDataPoint( int chartIndex, int serieIndex, int surfaceDataPointX, int surfaceDataPointY )
		{
			if( m_evChartSurfaceDataPoint == null ) return;

			ParamMapEventArgs e = new ParamMapEventArgs();
			e.Params.Add( "chartIndex", chartIndex );
			e.Params.Add( "serieIndex", serieIndex );
			// Surface points are addressed by an X and Y grid index instead of a single data point
			// index.
			e.Params.Add( "surfaceDataPointX", surfaceDataPointX );
			e.Params.Add( "surfaceDataPointY", surfaceDataPointY );
			m_evChartSurfaceDataPoint( this, e );
		}

		/// <summary>
		///  An event invoked by an <b>Xceed Chart for ASP.NET Web Forms Server Control</b> 
		/// when a control's background object is clicked.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]	
		public void OnInvokeBackground()
		{
			if (m_evControlBackground == null)
			{
				return ;
			}

			// The background event carries no parameters.
			ParamMapEventArgs e = new ParamMapEventArgs();
			m_evControlBackground( this, e);
		}

		#endregion
		#region Control Properties
		/// <summary>
		/// Retrieves the database binding management object associated with the control.
		/// </summary>
		[Description("Controls the database integration of the chart control"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Category("Xceed Chart for .NET")]
		public DataBindingManager DataBindingManager
		{
			// Every chart-content property delegates to m_Chart, so they all fail if m_Chart is
			// null.
			get{ return m_Chart.DataBindingManager; }
		}

		/// <summary>
		/// Chart control background.
		/// (Refer to 6.1.35 Background Class)
		/// </summary>
		[Description("Chart background"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Category("Xceed Chart for .NET")]
		[BinarySerializationProperty]
		public Background Background
		{
			get { return m_Chart.Background; }
			set { m_Chart.Background = value; }
		}

		/// <summary>
		/// Retrieves the setting of the chart control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Category("Xceed Chart for .NET"),
		Description("Retrieves the chart settings related to rendering."),
		BinarySerializationProperty]
		public Settings Settings
		{
			get { return m_Chart.Settings; }
			set { m_Chart.Settings = value; }
		}

		/// <summary>
		///	Server configuration parameters class (refer to 4.4.8 ServerConfiguration Class)
		/// <p>Sets ServerConfiguration object associated with chart control. This object allows setting
		/// server renderer configuration through the designer. This object should be configured at the time
		/// control is created. Setting server configuration through Visual Studio .NET designer overrides the
		/// configuration options stored in web.config file. If server configuration needs to be changed at
		/// run-time, use ChartServerControlState.LoadFromFile method of State property to deserialize chart from
		/// binary format that includes chart server configuration too.</p>
		/// <p>Note: ServerConfiguration object is controlling behavior of the serverside component Xceed.Chart.Server.
		/// To gain control over Xceed.Chart.Core one needs to make changes in to Settings object. Also note that
		/// ChartServerControl object is aggregating ChartControlBase object. These objects are attached to the same
		/// chart surface and have the same behavior by default (during construction, this surface is allocated 
		/// through the ChartRendererService process through ChartRendererServiceManager remote object.</p>
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Category("Xceed Chart for .NET"),
		Description("Retrieves the current server configuration of the control.")]
		public ServerConfiguration ServerConfiguration
		{
			set
			{
				// A null value is ignored. Server-dependent properties can be resolved only when
				// there is a current HTTP request.
				if(value == null)
					return;

				m_ServerConfiguration = value;
				if(HttpContext.Current != null)
					m_ServerConfiguration.ConfigureServerDependendProperties(HttpContext.Current.Server);
			}
			get { return m_ServerConfiguration; }
		}

		/// <summary>
		/// The charts collection of the <b>Xceed Chart for ASP.NET Web Forms Server Control</b>.
		/// (Refer to 6.1.13 ChartCollection Class)
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Category("Xceed Chart for .NET"),
		BinarySerializationProperty,
		Description("Retrieves the charts collection of the component")]
		public ChartCollection Charts
		{
			get { return m_Chart.Charts;}
			set { m_Chart.Charts = value; }
		}

		/// <summary>
		/// Legend collection of the chart control.
		/// (Refer to 6.1.22 LegendCollection Class)
		/// </summary>
		[Category("Xceed Chart for .NET"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		BinarySerializationProperty,
		Description("Chart background")]
		public LegendCollection Legends
		{
			get { return m_Chart.Legends; }
			set { m_Chart.Legends = value; }
		}

		/// <summary>
		/// Contains the labels collection of <b>Xceed Chart for ASP.NET Web Forms Server Control</b>.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Category("Xceed Chart for .NET"),
		Description("Labels collection - contains the labels displayed in the control canvas"),
		BinarySerializationProperty]
		public ChartLabelCollection Labels
		{
			get { return m_Chart.Labels; }
			set { m_Chart.Labels = value; }
		}

		/// <summary>
		/// Contains the watermarks collection of <b>Xceed Chart for ASP.NET Web Forms Server Control</b>.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Category("Xceed Chart for .NET"),
		Description("Watermarks collection - contains the watermarks displayed in the control canvas"),
		BinarySerializationProperty]
		public WatermarkCollection Watermarks
		{
			get { return m_Chart.Watermarks; }
			set { m_Chart.Watermarks = value; }
		}

		/// <summary>
		/// Use this property to 'remember' chart control state between page requests.
		/// Most likely you'll need this feature only when updating the control's state from
		/// a databased. This will avoid reloading the state before each post-back event.
		/// </summary>
		[Category("Xceed Chart for .NET"),
		Description("Whether or not the control should save its state on the server across roundtrips.")]
		public bool SaveChartState
		{
			get { return m_bSaveChartState; }
			set { m_bSaveChartState = value; }
		}		

		
		/// <summary>
		/// Used be the server control to write out sub-tags. This is to be used
		/// only by CodeDOM
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceModeAttribute(PersistenceMode.InnerDefaultProperty),
		Browsable(false)]
		public StringHolderCollection StringHolderCollection
		{
			get
			{
				// This returns the holders filled by markup parsing. AddParsedSubObject fills a
				// separate collection.
				return m_arrItems;
			}
		}

		public void LoadCollection(StringHolderCollection value)
		{
			if (value == null)
				return;

			try
			{
				MemoryStream portableStream = new MemoryStream();
				// The holders are written to a stream and loaded as a serialized chart state. Any
				// failure leaves the chart as it was, with no error reported.
				value.SaveToStream(portableStream);
				portableStream.Seek(0, SeekOrigin.Begin);

				State.LoadFromStream(portableStream);

				portableStream.Close();
			}

			catch 
			{
			}
		}

		#endregion
		#region Public methods
		/// <summary>
		/// Control's serialization object. (Refer to 4.4.13 ChartServerControlState Class)
		/// The State object provides property LoadFromFile that sets all chart control content,
		/// ServerConfiguration object and ImageExport object (this .NET version removes the need to use
		/// setter for ServerConfiguration that is still available for backward code compatibility).
		/// (Refer to also  Xceed.Chart.Core.ChartControlBase.State, 4.4.8 ServerConfiguration Class,
		/// Xceed.Chart.Core.ImageExport Class).
		/// ChartServerControlState instance can also be used to save chart control to the persistence media -
		/// use SaveToXxx method where XXX stands for format (binary, QIF and XML).
		/// Note: after ChartServerControl object is restored from the state object (by loading chart with different
		/// size) this object needs to be informed that the surface may be changed in size. Call
		/// <B>ChartControlScene.UpdateSurfaceSize(Viewport)</B> to do this job.
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ChartServerControlState State
		{
			get { return m_ControlState;}
			set		
			{		
				// A null state is ignored, and the current state object is kept.
				if(value == null)
					return;

				// The new state object is bound to the existing chart instead of replacing the
				// chart. The non-serialized objects and back pointers are then rebuilt so the
				// chart stays usable.
				m_ControlState = value;
				m_ControlState.m_BaseControl = m_Chart;
				m_Chart.CreateNonSerializedObjects();
				m_Chart.UpdateBackpointers(null);
			}
		}

		/// <summary>
		/// ImageExport object associated with the control (Refer to 6.1.8 ImageExport Class)
		/// <p>Chart control has the ImageExport object serialized with the chart object. It can be used to export
		/// chart picture in various formats when chart control is serialized to file or memory using
		/// State property. This object can also be used with the object ServerConfiguration in order to save a chart
		/// snapshot for future reference (Refer to 8.2 ASP Chart Image Generator Service)</p>
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ),
		Category( "Xceed Chart for .NET" ),
		Description( "Image export object - allows you to export chart images in various image formats." )]
		public ImageExport ImageExport
		{
			get { return m_ImageExport;	}
		}

		/// <summary>
		/// A method to clear all data series, legends, watermarks, and labels owned by the chart control.
		/// </summary>
		public void Clear()
		{
			m_Chart.Clear();
		}

		/// <summary>
		/// Updates the ChartControl with its data sources.
		/// </summary>
		public void UpdateFromDataSources()
		{
			m_Chart.DataBindingManager.UpdateChartControl();
		}
		
		/// <summary>
		/// Eventually the method should become internal - all code that uses it is now located inside server control.
		/// Use this method to save chart state to temporary file. In this way view-state doesn't need to be used.
		/// This method should be useful when designing efficient web farms that are supporting MS .NET Remoting.
		/// </summary>
		public void SaveChartStateToTempFile()
		{
			// Without view state enabled, the stored file name would not reach the next request.
			EnableViewState = true;
			// The first call stores the file name in view state and later calls reuse it, so the
			// same file is overwritten instead of a new one being made on every save.
			string sFileName = (string)ViewState["ChartServerControlState"];
			if(sFileName == null)
			{
				sFileName = m_ServerConfiguration.GeneralSettings.FileNamePrefix + Guid.NewGuid().ToString() + ".nsv";
				ViewState["ChartServerControlState"] = sFileName;
			}
			State.SaveToFile( GetTempFilePath( sFileName ) );
		}
			
		/// <summary>
		///	Loads XML Configuration file (refer to 4.4.9 ServerConfiguration XML Configuration File)
		/// When web renderer application is executing the rendering process, and corresponding property
		/// UseOutOfProcessRendering is set to true, a new application domain is used for rendering. ASP.NET
		/// by default loads the complete web.config file for all the web applications. It is likely that some of
		/// the options in the web.config file will cause the potential problems to the web renderer. For instance,
		/// web.config file may specify the default uri of the start page as well as custom error pages etc.
		/// Web renderer API provides the solution for this kind of applications. By setting the value of a
		/// parameter modifyXMLConfiguration loaded from XML configuration file gets modified to satisfy the
		/// web renderer execution. Only those configuration options get modified and customized for rendering that
		/// are directly or indirectly affecting the rendering. Completely recycled web.config file is provided with
		/// additional custom modifications if necessary.
		/// To completely bypass the possibility that web renderer is loading incorrect version of setup parameters
		/// it is recommended to use out-of-process rendering and than completely disable the default loading of the
		/// XML configuration files (set UseDefaultConfigSettings in web.config file).
		/// </summary>
		/// <param name="modifyXMLConfiguration">Out of process rendering argument that instructs ChartServerControl
		/// class to do certain modifications during loading of the XML massive for efficient run-time rendering in
		/// a new application domain.</param>
		public void LoadXMLConfiguration(bool modifyXMLConfiguration)
		{
			m_ServerConfiguration = null;
			// This reads the XceedChartWebForms section. When the section is missing, defaults are
			// created.
			m_ServerConfiguration = (ServerConfiguration)ConfigurationManager.GetSection("XceedChartWebForms");
			//If no chartweb section is in the current web.config
			if(m_ServerConfiguration == null)
			{
				m_ServerConfiguration = new ServerConfiguration();
				if(HttpContext.Current != null)
					m_ServerConfiguration.ConfigureServerDependendProperties(HttpContext.Current.Server);
			}
			else
			{
				// The section object returned by ConfigurationManager is shared by the
				// application. It is cloned so that the changes made below do not affect other
				// controls.
				if(!modifyXMLConfiguration)
					m_ServerConfiguration = (ServerConfiguration)m_ServerConfiguration.Clone();

				m_ServerConfiguration.ConfigureServerDependendProperties(HttpContext.Current.Server);
			}
		}

		/// <summary>
		/// Retrieves 'viewport' rectangle - a rectangle provided by the designer to complete
		/// the picture of control's aspect ratio. Calling this method will return the rectangle that
		/// covers the canvas rectangle plus legend(s) and other objects placed inside control space
		/// but not inside canvas. Width and Height (WhRatio) parameters together fully represent control's
		/// aspect ration. Used also by the <see cref="Xceed.Chart.GraphicsCore.GraphicsDevice.RenderObjects"/>
		/// method when setting the transformation matrix.
		/// </summary>
		/// <returns>Control's viewport rectangle.</returns>
		public RectangleF GetControlViewport()
		{
			return m_Chart.GetControlViewport();
		}

		#endregion
		#region Internal properties and methods using remoting
		/// <summary>
		/// Used only in ASP-X server component client Web Form - the methods called subsequently will
		/// talk to these objects internally when transferring data. When one makes a cast to scene object
		/// the new remote wrapper object will be constructed so we are not really calling remoted Scene object here.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal GraphicsDeviceBase ChartControlScene
		{
			get { return m_Chart.m_ChartControlScene; }
		}

		/// <summary>
		/// Connects to remote object via .NET Remoting framework. After serialization, check
		/// TransparentProxy against null to verify whether network connection has been
		/// successfully established.
		/// </summary>
		/// <param name="objType">type of the remotely accessible object.</param>
		/// <param name="sConnectionURL">remoting endpoint URL defined through the client's web.config</param>
		/// <returns>connection object to the remote endpoint</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object ConnectToRemoteObject( Type objType, string sConnectionURL  )
		{
			object iface = null;	
			// The channel is registered only while the proxy is created and is unregistered in
			// finally, so repeated calls do not leave channels registered. Activator.GetObject
			// makes a proxy without contacting the server, so a connection error shows up only on
			// the first call through it.
			HttpChannel HttpChan = new HttpChannel();			
			try
			{				
				ChannelServices.RegisterChannel( HttpChan, false );
				iface = Activator.GetObject( objType, sConnectionURL );
			}
			finally
			{
				ChannelServices.UnregisterChannel( HttpChan );
			}
			return iface;
		}

		/// <summary>
		/// Embeds control in HTML page by sending HTTP request to the remote renderer service.
		/// </summary>
		/// <param name="dimensions">Dimensions of the chart graphic output.</param>
		/// <param name="output">HTML output stream.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EmbedInHtmlRemote( Response response, Size dimensions, HtmlTextWriter output)
		{
			// Overwrites Render if remote rendering 
			try
			{
				string sError="";
				GeneralSettings gs = m_ServerConfiguration.GeneralSettings;
                
				ChartRendererServiceManagerRC iSrvMgr = (ChartRendererServiceManagerRC)ConnectToRemoteObject(
					typeof(ChartRendererServiceManagerRC),
					m_ServerConfiguration.GeneralSettings.ServiceManagerURL + "/"
					+ "ChartRendererServiceManagerRC");
				// Try to connect to remote renderer and send query
				// Throw an exception if no connected renderer is available, and server max retry count is exceeded

				int iRetryCount;
				// The loop counts down the attempts. A successful render breaks out with
				// iRetryCount still above zero, so the error is written only after every attempt
				// has failed. With MaxRenderRequestAttempts at 0 or below, the loop never runs,
				// and that value decides whether the check below fires.
				for (iRetryCount = gs.MaxRenderRequestAttempts; iRetryCount > 0; iRetryCount--)
				{
				
					try
					{
						// Connect to remote object and try to get information object
						// Connect to object that provides information regarding the remote 
						// Chart Renderer REmoted object.

						ChartRendererRequest _request = new ChartRendererRequest(dimensions);
						// The service manager decides which renderer handles the request. An
						// invalid reply is kept as the error message and the loop retries.
						ChartRendererInfo _info = iSrvMgr.GetConnectionToChartRenderer(
							gs.ServiceManagerPassword,
							BinarySerializer.Serialize(_request));				

						if (_info.Valid == false)
						{
							sError = _info.Error;
						}
						else
						{										
							ChartRendererManagerRC iRenOgr = (ChartRendererManagerRC)ConnectToRemoteObject(
								typeof(ChartRendererManagerRC),
								_info.ConnectionURL);
			
							// Send request to chart renderer and receive information - this is the beginning of rendering 
							// Transform serializable state object into stream for increased speed transfer
							MemoryStream portableStream = new MemoryStream();
							// The full chart state is serialized and sent with each attempt, so
							// the remote renderer never shares objects with this instance.
							State.SaveToStream(portableStream);
							portableStream.Seek(0, SeekOrigin.Begin);

							// The subscribed-event mask and the postback template are sent only
							// when the response type caches events. Otherwise 0 and null are sent.
							ChartRenderRequest info = new ChartRenderRequest(response, dimensions, portableStream.ToArray(), 
								ServerConfiguration.GeneralSettings.TempDirectory, GetPhysicalTempDirectory(),
								response.RequiresSubscribedEventsCache() ? GetSubscribedEvents(): 0, 
								response.RequiresSubscribedEventsCache() ? GetPostbackEventTemplate() : null);
				
							ChartRenderResult ret = iRenOgr.Render(
								gs.ServiceManagerPassword,
								BinarySerializer.Serialize(info));
	
							if (ret.Valid == false)
							{
								sError = ret.Error;
							}
							else
							{
								//	if successful
								response.EmbedInHtmlClient(this, ref ret, output);
								// The break skips the Sleep below, so the pause between attempts
								// happens only after a failed attempt.
								break;
							}
					
						}
					}
					catch (Exception e)
					{
						// The exception is turned into the message for this attempt, and the loop
						// moves on to the next attempt instead of stopping.
						sError = e.Message + " Check out whether the Xceed Chart for ASP.NET Renderer Service is started.";
					}
					// Let other threads to do the job
					Thread.Sleep(gs.TimeoutBetweenRenderRequests);										
				}
				// If every attempt fails, only the last attempt's error text is written into the
				// page.
				if (iRetryCount == 0)
				{
					output.Write(sError);
				}
			}
			catch (Exception e)
			{
				// Any failure outside the attempt loop, such as a missing configuration, is also
				// written as text into the page instead of being thrown.
				output.Write(e.Message);
			}
		}	
		#endregion
		#region Protected methods
		/// <summary>
		/// Saves (in case temporary files are used for rendering) resulting HTML file on the remote server,
		/// or embeds control into HTML page instead of rendering picture directly when uses want to
		/// execute in out-of-process fashion or Remoting architecture is used.
		/// If no remote rendering, method outputs image content to output HTML stream.
		/// </summary>	
		/// <param name="output">Web Form rendering buffer.</param>
		protected override void Render(HtmlTextWriter output)
		{
			Size dimensions = GetControlDimensions();
			Response response = m_ServerConfiguration.GetBrowserSensitiveResponse(HttpContext.Current.Request.Browser);

			
			// Out-of-process rendering sends the state to the renderer service. In-process
			// rendering draws directly and then clears the scene caches, so cached drawing objects
			// do not carry over to the next render.
			if (m_ServerConfiguration.GeneralSettings.UseOutOfProcessRendering) 
				EmbedInHtmlRemote(response, dimensions, output);
			else
			{
				response.EmbedInHtml(this, dimensions, output);
				ChartControlScene.ClearCachedObjects();
			}
			
			//We use the rendering as a trigger to call the expiration function
			if(response.IsGeneratingTemporaryFile())
				CleanUpTempFiles();
		}

		
		/// <summary>
		/// Restores the base view state and, if a temporary file name was saved, loads the chart state
		/// from that temporary file.
		/// </summary>	
		/// <param name="savedState">Array of objects of which the first object is the base view state and
		/// the second one is the name of the temporary file (or null).</param>
		protected override void LoadViewState(object savedState) 
		{
			// A null means nothing was saved. The array layout must stay in step with
			// SaveViewState: index 0 is the base state and index 1 is the file name or null.
			if(savedState == null)
				return;

			object[] states = (object[])savedState;
		
			// Load based State.
			if (states[0] != null)
				base.LoadViewState(states[0]);

			//if the XML string containing chart state is not empty, then load the chart state 
			//from the temp file.
			//this information is instrumental in transfering the chart back and forth from the applet
			if (states[1] != null)
			{
				string sFileName = (string)states[1];

				try
				{
					// The name read from view state is passed through GetTempFilePath, so a name
					// that points outside the temp directory throws here. The exception is then
					// logged as a warning, and the chart keeps its current state.
					State.LoadFromFile(GetTempFilePath(sFileName));
				}
				catch(Exception e)
				{
					SaveLogWarningMessage(e.Message);
				}
			}

		}

		/// <summary>
		/// Saves the current chart server control state as a named temporary file. Used only when state is saved
		/// across web requests. You can set SaveChartState to true when you want to pass the chart instance
		/// from one request to the next.
		/// </summary>	
		/// <returns>Array of objects of which the first object is the base view state and
		/// the second one is the name of the temporary file (or null).</returns>
		protected override object SaveViewState() 
		{
			// When SaveChartState is off, index 1 is null, so LoadViewState does not read a file.
			object[] allStates = new object[2];

			// Save based State.
			object baseState = base.SaveViewState();
			allStates[0] = baseState;
			
			//Save the Xml string containing chart control state
			//Allow the site administrator to save
			if(EnableViewState && m_bSaveChartState)
			{
				// Every call makes a new GUID-named file, so each postback leaves another file in
				// the temp directory. Only CleanUpTempFiles removes these files.
				string sFileName = m_ServerConfiguration.GeneralSettings.FileNamePrefix + Guid.NewGuid().ToString() + ".nsv";
				// The path is built by plain concatenation here, because the name was generated on
				// the line above rather than received from the client.
				State.SaveToFile(GetPhysicalTempDirectory() + "\\" + sFileName);
				allStates[1] = sFileName;
			}
			else
				allStates[1] = null;

			return allStates;
		}

		#endregion
		#region Private implementation

		/// <summary>
		/// Delegates to the state object in charge of displaying an error - internal use only. 
		/// This method is in only for backward compatibility.
		/// </summary>
		/// <returns>True if error has been successfully initialized, false if no error.</returns>
		internal bool ShowEditor()
		{
			return (m_Chart.ShowEditor());
		}

		/// <summary>
		/// Adds Parsed Subobject (from ParsedSubObject objects supported by System.Web)
		///  to the control .
		/// </summary>
		/// <param name="obj">Object to be added</param>
		protected override void AddParsedSubObject(object obj)
		{
			if(m_StringHolderCollection == null)
				m_StringHolderCollection = new StringHolderCollection();
			
			// The count holder is always put at index 0. Its Count includes itself. For example, a
			// count of 4 means the count holder plus 3 string holders.
			if(obj is StringHolderCount)
				m_StringHolderCollection.Insert(0, obj);

			if(obj is StringHolder)
			{
				// m_StringHolderCollection was already created at the top, so this check never
				// finds null.
				if(m_StringHolderCollection == null)
					m_StringHolderCollection = new StringHolderCollection();
				m_StringHolderCollection.Add(obj);
			}

			if(m_StringHolderCollection.Count != 0 && m_StringHolderCollection[0] is StringHolderCount)
			{
				// Once every expected holder has been parsed, the collection is turned into chart
				// state. The collection is then reset to null so the next block starts a new one.
				if( m_StringHolderCollection.Count == ((StringHolderCount)(m_StringHolderCollection[0])).Count)
				{
					LoadCollection(m_StringHolderCollection);
					m_StringHolderCollection = null;
				}
			}

			base.AddParsedSubObject(obj);
		}

		/// <summary>
		/// Makes relative path from absolute path.
		/// </summary>
		/// <param name="sFullPath">absolute path equivalent to the root folder on Web site.</param>
		/// <returns>returns the relative path from the root.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal string MakeRelative(string sFullPath)
		{
			string Running = HttpContext.Current.Server.MapPath (c_rootPath);
			DirectoryInfo info = Directory.GetParent(Running);
			string Parent = info == null ? null : info.FullName;

			// This strips the parent of the site root from the full path and switches to URL
			// separators. For example, with the root at C:\web\site, C:\web\site\temp\a.png
			// becomes /site/temp/a.png.
			string Final = sFullPath.Replace(Parent, string.Empty);
			Final = Final.Replace(c_PathSeparatorChar,c_UrlSeparatorChar);
			return Final;
		}

		/// <summary>
		/// Retrieves a flags enumeration (one bit per chart surface event) listing events that have been subscribe to by user
		/// at runtime (event-driven, server-side rendering) or created in Visual Studio .NET IDE design time (ASP.NET Chart Designer).
		/// The bit combination is than sent through receive URI to the server implementation of the Xceed Chart for ASP.NET Web Forms
		/// control. This design enables very efficient callback handling through HTML event caching and subscription mechanism to event
		/// callbacks in client programming language (in Visual Basic .NET or C#).
		/// </summary>
		/// <returns>Chart events subscribed to by user at design time or through programmatical event handlers.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal Xceed.Chart.GraphicsCore.ChartElement GetSubscribedEvents()
		{
			ArrayList arrSubscribedEvents = new ArrayList();
			int iSubscribedEvents = 0;// Enum.use default - no events subscribed.

			try
			{
				//List of array names as strings.
				string [] evItemNames = System.Enum.GetNames(typeof(Xceed.Chart.GraphicsCore.ChartElement));
				//List of array values.
				Array evItemValues = System.Enum.GetValues(typeof(Xceed.Chart.GraphicsCore.ChartElement));				

				// 1 - get all events exposed for the container class (public members only)
				EventInfo[] events = GetType().GetEvents();

				foreach(EventInfo ev in events)
				{
					// 2- for every event, try to invoke the getter, to check whether there are subscribers
					string evName;
					evName = ev.Name;
				
					// The backing delegate field of the event is read. A non-null result means at
					// least one handler is attached.
					object val = GetEventHandlerField(evName);

					if(val != null)
					{
						// find a corresponding item into item list
						for(int i=0; i< evItemNames.Length; i++)
						{
							// found, update then break from the loop
							if(evItemNames[i] == evName)
							{
								// The enum values are added together as bit flags. For example,
								// two subscribed events with values 1 and 4 give a mask of 5. This
								// is correct only if every value is a distinct single bit and each
								// event is counted once.
								iSubscribedEvents += (int)evItemValues.GetValue(i);
								break;
							}
						}
						// not found, ignore
					}
					// no subscribers
				}
			}
			catch(Exception e)
			{

			}
			
			return (Xceed.Chart.GraphicsCore.ChartElement)iSubscribedEvents;
		}

		/// <summary>
		/// Returns the backing delegate of the named public event, or null if the name is not one of
		/// the chart events.
		/// </summary>
		private EventHandler GetEventHandlerField(string evName)
		{
			switch(evName)
			{
				case "LegendDataItem": return m_evLegendDataItem;
				case "Legend": return m_evLegend;
				case "Label": return m_evLabel;
				case "Watermark": return m_evWatermark;
				case "AxisStripe": return m_evAxisStripe;
				case "Axis": return m_ev3DAxis;
				case "Wall": return m_evWall;
				case "ControlBackground": return m_evControlBackground;
				case "DataPoint": return m_evChartDataPoint;
				case "SurfaceDataPoint": return m_evChartSurfaceDataPoint;
			}
			return null;
		}

		/// <summary>
		/// Generates the client postback script reference with the 'PostbackEventArguments' placeholder argument,
		/// which is later replaced by the encoded arguments passed to the RaisePostBackEvent method
		/// (check for IPostBackEventHandler).
		/// </summary>
		/// <returns>Client callback template string.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal string GetPostbackEventTemplate()
		{
			// The placeholder text "PostbackEventArguments" is later replaced with the encoded
			// element description that RaisePostBackEvent parses.
			return Page.ClientScript.GetPostBackEventReference(this, c_sPostbackEventArgumentsTemplate);	
		}

		/// <summary>
		/// The method calculates the size of the surface from assigend width and height. That is it -
		/// there is no rocket science here.
		/// </summary>
		/// <returns>Size of the chart surface in pixels.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal Size GetControlDimensions()
		{
			Unit uX;
			uX = this.Width;
			// The Unit values are truncated to int without checking the unit type. For example, a
			// width of 50% gives 50 pixels.
			return new Size((int)uX.Value, (int)this.Height.Value);
		}

		/// <summary>
		/// This method makes it possible to use our own application invoke methods, e.g., occuring
		/// from any object that implements IPostBackEventHandler.RaisePostBackEvent method. How does it work?
		/// One has to declare a client callback method to be passed to the open URL command at HTML level.
		/// These arrive to this method as the string parameter eventArgument.
		/// </summary>
		/// <param name="eventArgument">Arguments passed from client event handler. Check the GetPostbackEventTemplate method for details</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RaisePostBackEvent(string eventArgument)
		{
			ObjectDescription objDesc = new ObjectDescription();
			objDesc.FromString(eventArgument);

			// A value of 0 means the argument named no chart element, so no event is raised.
			if(objDesc.m_nChartElement == (ChartElement)0)
				return;
			
			// Find meaningfull event string
			string[] evItemNames = System.Enum.GetNames(typeof(Xceed.Chart.GraphicsCore.ChartElement));
			//List of array values.
			Array evItemValues = System.Enum.GetValues(typeof(Xceed.Chart.GraphicsCore.ChartElement));				

			string evName = null;

			// This reverse-maps the numeric element to its enum name. The name is then turned into
			// a method name, for example "OnInvoke" + "Wall" gives OnInvokeWall. The OnInvoke
			// methods must keep that exact naming.
			for(int i=0; i< evItemNames.Length; i++)
			{
				// found, update then break from the loop
				if((ChartElement)evItemValues.GetValue(i) == objDesc.m_nChartElement)
				{
					evName = evItemNames[i];
					break;
				}
			}
			
			if(evName == null)
				return;			
			
			try
			{
				// Invoke proper event method
				BindingFlags invokeAttr = BindingFlags.Instance| BindingFlags.Public |
					BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.InvokeMethod;																
				
				// Fool around the new copying procedures that don't like empty collections.
				Object[] targs = null;
				// The indices from the argument become the call arguments in order. For example,
				// indices {0, 2, 5} with a DataPoint element call OnInvokeDataPoint(0, 2, 5). A
				// null array makes targs null.
				if(objDesc.m_arrIndices != null)
				{
					int iCount = objDesc.m_arrIndices.Length;
					targs = new Object[iCount];
					for(int i=0; i<iCount; i++)
						targs[i] = objDesc.m_arrIndices[i];
	
				}
				// ChartEventBinder chooses the first OnInvoke overload with the right argument
				// count. A missing method or a wrong argument count fails silently in the catch
				// below, so no event is raised.
				GetType().InvokeMember(
					"OnInvoke"+evName.ToString(),
					invokeAttr,
					new ChartEventBinder() ,
					this, 
					targs);			
			}
			catch (TargetInvocationException)
			{
				throw;
			}
			catch (Exception e)
			{
			}
		}

		/// <summary>
		/// Builds a unique temporary file name from the configured prefix and a GUID.
		/// </summary>
		/// <returns>unique filename part</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal string GetTemporaryFileName()
		{
			StringBuilder sb = new StringBuilder();
			string sUniquePart = (Guid.NewGuid()).ToString();
			// The dashes are removed, so the name is the prefix followed by 32 hexadecimal
			// characters, with no extension.
			sUniquePart = sUniquePart.Replace("-","");
			sb.Append(m_ServerConfiguration.GeneralSettings.FileNamePrefix);
			sb.Append(sUniquePart);
			return sb.ToString();
		}

		/// <summary>
		/// Deletes expired files from the temporary directory when auto delete is enabled.
		/// </summary>
		protected  void CleanUpTempFiles()
		{
			GeneralSettings settings = m_ServerConfiguration.GeneralSettings;

			if(settings.EnableAutoDelete == false)
				return;

			try
			{			
				long filesCounter = 0;
				long totalsize = 0;
			
				TimeSpan count = new TimeSpan(0);	
				TimeSpan maxLife = new TimeSpan(0);
				maxLife = settings.ExpireSpan;
				//Get all the files in the temporary directory one by one
				//we'll store the resulting information for potential needs
		
				DateTime fileCreationTime, nowTime;
		
				DirectoryInfo di = new DirectoryInfo(GetPhysicalTempDirectory());
				nowTime = DateTime.UtcNow;
		
				//Checks for files that have been there more than the expiration time
				//deletes them if it is the case. As we loop, we count the files.
		
				foreach (FileInfo file in di.GetFiles("*.*"))
				{
					try
					{
						// Both times are in UTC, so a daylight-saving change does not make a file
						// look younger or older than it is.
						fileCreationTime = file.CreationTime.ToUniversalTime();
						count = nowTime - fileCreationTime;

						// Files older than ExpireSpan are deleted. The rest are counted toward the
						// limits. A file that fails to delete is skipped and neither deleted nor
						// counted.
						if(count > maxLife)
						{
							file.Delete();
						}
						else
						{
							filesCounter ++;
							totalsize += file.Length;
						}
					}
					catch(Exception)
					{
					}
				}

				//if no file is left after the expiration time...
				if(filesCounter == 0 || totalsize > settings.MaxTempDirectorySize * 1024)
				{
					CleanUpUntilLimitsReached();
				}
			}
			catch(Exception)
			{
				//in case we can't open the directory, or something weird happens,
				//the error is ignored and the clientcontorl will try render the image
				//everything might not be correctly cleaned up.
			}

			return;
		}
	
		/// <summary>
		/// Writes a warning message to the application event log when event log warnings are enabled.
		/// </summary>
		/// <param name="message">Message to be logged</param>
		private void SaveLogWarningMessage(string message)
		{
			// Warnings are written only when GenerateEventLogWarnings is set. Any logging failure,
			// such as lacking rights to create the event source, is ignored.
			if (!m_ServerConfiguration.GeneralSettings.GenerateEventLogWarnings)
			{
				return;
			}

			try
			{
				// CreateEventSource needs administrative rights, so this step can throw under a
				// restricted account. That failure is swallowed in the catch below.
				if (!EventLog.SourceExists("ChartServerControl"))
				{
					EventLog.CreateEventSource("ChartServerControl", "Application");
				}

				EventLog log = new EventLog();
				log.Source = "ChartServerControl";
				log.WriteEntry(message, EventLogEntryType.Warning);
			}
			catch
			{
			}
		}

		/// <summary>
		/// The bizarre part, very unlikely situation and a big performance hit, but should never happen,
		/// especially if configuration files are set correctly.
		/// </summary>
		private void CleanUpUntilLimitsReached()
		{
			GeneralSettings settings = m_ServerConfiguration.GeneralSettings;
			long filesCounter = 0;
			long totalsize = 0;
			// Unlike the first pass, this pass deletes by age order whether or not a file has
			// expired. Deleting a file that has not expired is logged as a warning.
			TimeSpan maxLife = settings.ExpireSpan;
			DateTime nowTime = DateTime.UtcNow;

			//While the # of files is too big or the directory is too large
			do
			{
				filesCounter = 0;
				totalsize = 0;
				FileInfo oldestFile = null;

				DirectoryInfo di = new DirectoryInfo(GetPhysicalTempDirectory());
				foreach (FileInfo file in di.GetFiles("*.*"))
				{
					// The count and size are taken before the oldest file is deleted, so the loop
					// condition checks the directory as it was before this pass's deletion.
					filesCounter ++;
					totalsize += file.Length;

					//if file is the oldest file (used to delete the oldest file)
					if(oldestFile == null || oldestFile.CreationTime > file.CreationTime)
					{
						oldestFile = file;
					}
				}

				//if the directory does not exist, or there is nothing in it.
				if(oldestFile == null)
				{
					// A directory with no files ends the loop. Without this return, the loop would
					// keep going with nothing left to delete.
					return;
				}

				//if we have to delete a file that has not reached expiration time
				if(nowTime - oldestFile.CreationTime.ToUniversalTime() < maxLife)
				{
					SaveLogWarningMessage("ChartServerControl deleted a non-expired file [" + oldestFile.FullName + "]" );
				}

				// An exception from Delete, for example on a locked file, leaves this method.
				// CleanUpTempFiles then swallows it.
				oldestFile.Delete();
			}
			while(filesCounter > settings.MaxTempFilesCount || totalsize > settings.MaxTempDirectorySize * 1024);
		}

		/// <summary>
		/// Used internally to find out client-server path. The path can be used inside HTML to refer to
		/// resources that are located on the server-side. In this way preview images can be inserted inside
		/// HTML documents.
		/// </summary>
		/// <param name="sFileName">filename with file extension</param>
		/// <returns>path to the output html file (relative to the root folder).</returns>
		internal string GetServerPath(string sFileName)
		{
			// This is a URL-style path under the configured temp directory, for use in HTML. The
			// physical location comes from GetPhysicalTempDirectory.
			string sServerPath = ServerConfiguration.GeneralSettings.TempDirectory + "/" + sFileName;
			return sServerPath;
		}

		/// <summary>
		/// Retrieves physical directory (in physical IIS notation - drive:\folder) where chart file
		/// should be saved. This is used internally to preserve some settings - may change in the future.
		/// </summary>
		/// <returns>Physical folder name without 'prefix/' tag.</returns>
		internal string GetPhysicalTempDirectory()
		{
			string sTempDirectory = m_ServerConfiguration.GeneralSettings.TempDirectory;

			// MapPathSecure resolves the configured virtual directory against the application, so
			// the result depends on the current request's application.
			return MapPathSecure( sTempDirectory );
		}

		/// <summary>
		/// Combines the physical temporary directory with a file name and makes sure the
		/// resulting path stays inside that directory.
		/// </summary>
		/// <param name="sFileName">file name relative to the temporary directory</param>
		/// <returns>full path of the file inside the temporary directory</returns>
		private string GetTempFilePath(string sFileName)
		{
			// The file name comes back from the client inside view state, so it is resolved to an
			// absolute path and must stay under the temp directory. With a temp directory of
			// C:\site\temp, "a.nsv" gives C:\site\temp\a.nsv and is accepted. "..\web.config"
			// resolves to C:\site\web.config and throws ArgumentException.
			string sDirectory = Path.GetFullPath(GetPhysicalTempDirectory());
			string sPath = Path.GetFullPath(sDirectory + "\\" + sFileName);
			// The trailing separator is needed so that a sibling directory such as C:\site\temp2
			// does not pass the prefix test for C:\site\temp. The comparison ignores case because
			// Windows paths are case-insensitive.
			string sRoot = sDirectory.TrimEnd(c_PathSeparatorChar) + c_PathSeparatorChar;

			if (!sPath.StartsWith(sRoot, StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("Invalid temporary file name.", "sFileName");

			return sPath;
		}

		private void InitChartServerControl()
		{
			m_bSaveChartState = false;
			// The chart must exist before the state and export objects below, because both are
			// built over it.
			m_Chart = new ChartControlBase(null);

			m_Chart.Background.FrameType = FrameType.Solid;

			Width = new Unit(300, UnitType.Pixel);
			Height = new Unit(200, UnitType.Pixel);
			m_ControlState = new ChartServerControlState(this);
			m_ImageExport = new ImageExport(m_Chart);

			// The configuration is loaded while the control is constructed. Its settings are then
			// used by rendering, cleanup and the temp-file names.
			LoadXMLConfiguration(false);
			
			// The Load handler re-attaches data-binding events and refreshes data on every
			// request.
			Load += new EventHandler(ChartServerControl_Load);
		}

		/// <summary>
		/// Overriden to process string holder collection, if any, contained in the control.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			// Content declared in the markup is loaded before base initialization, so it is in
			// place before view state and the Load event run.
			if(StringHolderCollection.Count > 0)
				LoadCollection(StringHolderCollection);
			base.OnInit (e);
		}

		/// <summary>
		/// Overriden to re-attach the database event handlers
		/// </summary>
		private void ChartServerControl_Load(object sender, EventArgs e)
		{
			m_Chart.DataBindingManager.ReAttachEvents();
			UpdateFromDataSources();
		}
		#endregion
	} // ChartServerControl class finisher

	/// <summary>
	/// A special purpose binder for simple events
	/// </summary>
	class ChartEventBinder : Binder
	{
		/// <summary>
		/// The first candidate whose parameter count matches the argument count is chosen.
		/// Parameter types are not compared here. Any conversion of the arguments is left to
		/// ChangeType.
		/// </summary>
		public override MethodBase BindToMethod(
			BindingFlags bindingAttr, 
			MethodBase[] match, 
			ref Object[] args, 
			ParameterModifier[]  modifiers, 
			CultureInfo culture, 
			string[] names, 
			out Object state)
		{
			state = null;
			for (int i = 0; i < match.Length; ++i)
			{
				// This dereferences args, so a null argument array reaching this binder would
				// throw. RaisePostBackEvent passes null when there are no indices.
				if (match[i].GetParameters().Length == args.Length)
				{
					MethodInfo method = match[i] as MethodInfo;
					if (!object.ReferenceEquals(method, null))
					{
						return method;
					}
				}
			}
			return null;
		}

		public override FieldInfo BindToField(
			BindingFlags bindingAttr, 
			FieldInfo[]match, 
			Object value, 
			CultureInfo culture)
		{
			for (int i = 0; i < match.Length; ++i)
			{
				// value.GetType() assumes value is not null.
				if(match[i].FieldType.IsAssignableFrom(value.GetType()))
				{
					return match[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike BindToMethod, this requires an exact match on every parameter type.
		/// </summary>
		public override MethodBase SelectMethod(
			BindingFlags bindingAttr,
			MethodBase[] match,
			Type[] types,
			ParameterModifier[] modifiers)
		{
			for (int i = 0; i < match.Length; ++i)
			{
				ParameterInfo[] parameters = match[i].GetParameters();
				if (parameters.Length == types.Length)
				{
					int j;
					for (j = 0; j < parameters.Length; ++j)
					{
						if (parameters[j].ParameterType != types[j])
						{
							break;
						}
					}
					if (j == parameters.Length)
					{
						return match[i];
					}
				}
			}
			return null;
		}

		public override PropertyInfo SelectProperty(
			BindingFlags bindingAttr,
			PropertyInfo[] match,
			Type returnType,
			Type[] indexes,
			ParameterModifier[] modifiers)
		{
			for (int i = 0; i < match.Length; ++i)
			{
				// A property matches only if it is readable, its type equals returnType exactly,
				// and its index parameter types match one for one.
				if (match[i].CanRead == true &&
					match[i].PropertyType == returnType)
				{
					ParameterInfo[] parameters = match[i].GetIndexParameters();
					if (parameters.Length == indexes.Length)
					{
						int j;
						for (j = 0; j < parameters.Length; ++j)
						{
							if (parameters[j].ParameterType != indexes[j])
							{
								break;
							}
						}
						if (j == parameters.Length)
						{
							return match[i];
						}
					}
				}
			}
			return null;
		}


		public override object ChangeType(
			object value, 
			Type type, 
			CultureInfo culture)
		{
			// The value is passed through unchanged when it already fits the type. Otherwise
			// Convert.ChangeType is used, which throws on values that cannot be converted.
			if (type.IsInstanceOfType(value))
			{
				return value;
			}
			return Convert.ChangeType(value, type, culture);
		}

		public override void ReorderArgumentArray(
			ref object[] args, 
			object state)
		{
			// copy refers to the same array as args, so this loop leaves the argument order
			// unchanged.
			object[] copy = args;
			for (int i = 0; i < copy.Length; ++i)
			{
				args[i] = copy[i];
			}
		}
	}
} // namespace
