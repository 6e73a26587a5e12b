/*
 * Holds the serializable rendering options of a chart control: render device and target surface,
 * 2D scale, jittering, antialiasing, selection caching and chunked rendering of large bitmaps.
 * UpdateBackpointers binds it to a control. From then on, most property setters also push the new
 * value to the control's scene device, and SyncDeviceWithSettings pushes them all at once.
 * Changing the device, the surface or the background transparency goes through
 * ChangeRenderSurface. It rebuilds the device when the device type changes, reinitializes it on
 * the outer control, resyncs every value and refreshes. Serialization stores ten of the fields
 * under short keys, and TransparentBackground is not among them.
 */
namespace Xceed.Chart.Core
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using System.Windows.Forms;

	using Xceed.Chart.GraphicsCore;
	using Xceed.Chart.Utilities;

	[Serializable()]
	[Editor( typeof( ObjectEditor ), typeof( UITypeEditor ) )]
	[System.Runtime.InteropServices.ClassInterface( System.Runtime.InteropServices.ClassInterfaceType.AutoDual )]
	public class Settings : ISerializable, ICloneable, IRebindable
	{
		#region Constructors
		[EditorBrowsable( EditorBrowsableState.Never )]
		public Settings()
		{
			// The device and surface are set here rather than in SetDefaultValues, so Clear resets
			// everything else but keeps the current device and surface.
			m_nRenderDevice = RenderDevice.GDIPlus;
			m_nRenderSurface = TargetRenderSurface.Window;
			SetDefaultValues();
		}

		/// <summary>
		/// Deserialization constructor. It reads the keys written by GetObjectData. m_Control and
		/// m_Parent are not serialized, so they stay null until UpdateBackpointers runs, and until
		/// then the setters only store values. TransparentBackground keeps its field initializer,
		/// false.
		/// </summary>
		public Settings( SerializationInfo info, StreamingContext context )
		{
			m_nRenderSurface = (TargetRenderSurface)info.GetValue( "rsf", typeof( TargetRenderSurface ) );
			m_nRenderDevice = (RenderDevice)info.GetValue( "rdv", typeof( RenderDevice ) );
			m_bDoublePassBlending = (bool)info.GetBoolean( "dpb" );
			m_fScale2DObjects = (float)info.GetSingle( "s2o" );
			m_bEnableJittering = info.GetBoolean( "ejt" );
			m_nJitteringSteps = info.GetInt32( "jts" );
			m_fJitteringDeviation = info.GetSingle( "jtd" );
			m_bEnableAntialiasing = info.GetBoolean( "eaa" );
			m_bCacheSelectionRendering = info.GetBoolean( "csr" );
			m_bRenderLargeBitmapsOnPortions = info.GetBoolean( "lbp" );
		}
		#endregion

		#region ISerializable Members
		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		[SecurityPermission( SecurityAction.Demand, SerializationFormatter = true )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// These key names must match the ones read by the deserialization constructor, or
			// restoring a saved instance fails.
			info.AddValue( "rsf", m_nRenderSurface );
			info.AddValue( "rdv", m_nRenderDevice );
			info.AddValue( "dpb", m_bDoublePassBlending );
			info.AddValue( "s2o", m_fScale2DObjects );
			info.AddValue( "ejt", m_bEnableJittering );
			info.AddValue( "jts", m_nJitteringSteps );
			info.AddValue( "jtd", m_fJitteringDeviation );
			info.AddValue( "eaa", m_bEnableAntialiasing );
			info.AddValue( "csr", m_bCacheSelectionRendering );
			info.AddValue( "lbp", m_bRenderLargeBitmapsOnPortions );
		}
		#endregion

		#region ICloneable Members

		public object Clone()
		{
			ReflectorReplicator replicator = new ReflectorReplicator();
			Settings clonedDeviceConfig = (Settings)replicator.Replicate( this );
			return clonedDeviceConfig;
		}
		#endregion

		#region IRebindable Members

		[EditorBrowsable( EditorBrowsableState.Never )]
		public virtual void UpdateBackpointers( IRebindableParent parent )
		{
			m_Parent = parent;
			// The control is looked up through the parent. The cast throws if ConvertTo returns an
			// object of another type. The replicator is then given this object and the parent.
			m_Control = (ChartControlBase)m_Parent.ConvertTo( typeof( ChartControlBase ) );

			ReflectorReplicator replicator = new ReflectorReplicator();
			replicator.UpdateBackpointers( this, parent );
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public virtual void ClearBackpointers()
		{
			// Only m_Parent is reset here. m_Control keeps its value, so setters go on forwarding
			// to the last bound control.
			m_Parent = null;

			ReflectorReplicator replicator = new ReflectorReplicator();
			replicator.ClearBackpointers( this );
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public virtual void CreateNonSerializedObjects()
		{
			ReflectorReplicator replicator = new ReflectorReplicator();
			replicator.CreateNonSerializedObjects( this );
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public virtual IRebindableParent GetParent()
		{
			return m_Parent;
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public virtual void SetParent( IRebindableParent parent )
		{
			m_Parent = parent;
		}
		#endregion

		#region Protected variables

		/// <summary>
		/// Runtime links to the bound control and parent. They are excluded from serialization and
		/// restored through UpdateBackpointers.
		/// </summary>
		[NonSerialized()]
		protected ChartControlBase m_Control = null;
		[NonSerialized()]
		protected IRebindableParent m_Parent = null;

		protected bool m_bDoublePassBlending = false;
		protected RenderDevice m_nRenderDevice;
		protected TargetRenderSurface m_nRenderSurface;
		protected float m_fScale2DObjects = 1.0F;
		protected bool m_bEnableJittering = false;
		protected float m_fJitteringDeviation = 1;
		protected int m_nJitteringSteps = 2;
		protected bool m_bEnableAntialiasing = true;
		protected bool m_bCacheSelectionRendering = true;
		protected bool m_bRenderLargeBitmapsOnPortions = true;
		/// <summary>
		/// This field is not reset by SetDefaultValues and is not written by GetObjectData.
		/// </summary>
		protected bool m_bTransparentBackground = false;
		#endregion

		#region Public Properties

		[Description( "An additional scale to the 2D objects of the chart." )]
		[Category( "General" )]
		[DefaultValue( 1.0F )]
		public float Scale2DObjects
		{
			get
			{
				return m_fScale2DObjects;
			}
			set
			{
				// Any value is accepted; there is no range check before it reaches the device.
				m_fScale2DObjects = value;
				if( m_Control != null )
				{
					m_Control.m_ChartControlScene.Scale2DObjects = value;
				}
			}
		}

		[Category( "General" )]
		[Description( "Enable the jittering (full scene antialiasing) feature of the control." )]
		[DefaultValue( false )]
		public bool EnableJittering
		{
			get
			{
				return m_bEnableJittering;
			}
			set
			{
				m_bEnableJittering = value;
				if( m_Control != null )
				{
					m_Control.m_ChartControlScene.EnableJittering = value;
				}
			}
		}

		[Category( "General" )]
		[Description( "The maximum deviation of the jittering samples from the original image in pixels. " )]
		[DefaultValue( 1.0F )]
		public float JitteringDeviation
		{
			get
			{
				return m_fJitteringDeviation;
			}
			set
			{
				m_fJitteringDeviation = value;
				if( m_Control != null )
				{
					m_Control.m_ChartControlScene.JitteringDeviation = value;
				}
			}
		}

		[Category( "General" )]
		[Description( "The number of image samples rendered by the control to produce a jittered image." )]
		[DefaultValue( 2 )]
		public int JitteringSteps
		{
			get
			{
				return m_nJitteringSteps;
			}
			set
			{
				// The value is clamped to 1..16 before being stored and forwarded. For example, 0
				// becomes 1, 20 becomes 16, and 8 stays 8.
				m_nJitteringSteps = value;
				if( m_nJitteringSteps < 1 )
				{
					m_nJitteringSteps = 1;
				}
				if( m_nJitteringSteps > 16 )
				{
					m_nJitteringSteps = 16;
				}

				if( m_Control != null )
				{
					m_Control.m_ChartControlScene.JitteringSteps = m_nJitteringSteps;
				}
			}
		}

		[Category( "General" )]
		[Description( "Enables the antialising feature of the control." )]
		[DefaultValue( true )]
		public bool EnableAntialiasing
		{
			get
			{
				return m_bEnableAntialiasing;
			}
			set
			{
				m_bEnableAntialiasing = value;
				if( m_Control != null )
				{
					m_Control.m_ChartControlScene.EnableAntialiasing = value;
				}
			}
		}

		[Category( "General" )]
		[Description( "Whether or not to cache the internal image map created by the control." )]
		[DefaultValue( true )]
		public bool CacheSelectionRendering
		{
			get
			{
				return m_bCacheSelectionRendering;
			}
			set
			{
				m_bCacheSelectionRendering = value;
				if( m_Control != null )
				{
					m_Control.m_ChartControlScene.CacheSelectionRendering = value;
				}
			}
		}

		[Description( "Instructs the control to render large bitmaps on smaller chunks in order to minimize the memory footprint of the control." )]
		[Category( "General" )]
		[DefaultValue( true )]
		public bool RenderLargeBitmapsOnPortions
		{
			get
			{
				return m_bRenderLargeBitmapsOnPortions;
			}
			set
			{
				m_bRenderLargeBitmapsOnPortions = value;
				if( m_Control != null )
				{
					m_Control.m_ChartControlScene.RenderLargeBitmapsOnPortions = value;
				}
			}
		}

		[Description( "Whether or not to render antialiased lines in transparent polygons in a single pass." )]
		[Category( "General" )]
		[DefaultValue( false )]
		public bool DoublePassBlending
		{
			get
			{
				return m_bDoublePassBlending;
			}
			set
			{
				// This value is only stored. It is not forwarded to the device here or in
				// SyncDeviceWithSettings.
				m_bDoublePassBlending = value;
			}
		}

		[Description( "Whether or not to render the chart to a bitmap or use a double buffer window." )]
		[Category( "General" )]
		[DefaultValue( TargetRenderSurface.Window )]
		public TargetRenderSurface RenderSurface
		{
			get
			{
				return m_nRenderSurface;
			}
			set
			{
				// Assigning the current value returns early and skips the device reinitialization
				// and refresh.
				if( m_nRenderSurface == value )
				{
					return;// Nothing to do.
				}

				m_nRenderSurface = value;

				// Passing false keeps the existing device and only reinitializes, resyncs and
				// refreshes it.
				ChangeRenderSurface( false );
			}
		}

		[Description( "Controls the device used for rendering (GDI+ / OpenGL)." )]
		[Category( "General" )]
		[DefaultValue( RenderDevice.GDIPlus )]
		public RenderDevice RenderDevice
		{
			get
			{
				return m_nRenderDevice;
			}
			set
			{
				if( m_nRenderDevice == value )
				{
					return;// Nothing to do.
				}

				m_nRenderDevice = value;

				// Passing true makes ChangeRenderSurface recreate the device before reinitializing
				// it.
				ChangeRenderSurface( true );
			}
		}

		[Description( "Controls the opacity of the background." )]
		[Category( "General" )]
		public bool TransparentBackground
		{
			get
			{
				return m_bTransparentBackground;
			}
			set
			{
				if( m_bTransparentBackground == value )
				{
					return;// Nothing to do.
				}

				m_bTransparentBackground = value;

				ChangeRenderSurface( false );
			}
		}

		public int SourceFactor
		{
			set
			{
				// Write-only. Unlike the other setters it has no null check, so it needs a bound
				// control.
				m_Control.m_ChartControlScene.m_nSourceFactor = value;
			}
		}

		public int DestinationFactor
		{
			set
			{
				m_Control.m_ChartControlScene.m_nDestinationFactor = value;
			}
		}

		#endregion

		internal void Clear()
		{
			// SetDefaultValues resets every stored option except the device, surface and
			// transparency. The sync then requires a bound control, because SyncDeviceWithSettings
			// reads m_Control without a null check.
			SetDefaultValues();
			SyncDeviceWithSettings();
		}

		internal void SetDefaultValues()
		{
			m_bDoublePassBlending = false;
			m_fScale2DObjects = 1.0F;
			m_bEnableJittering = false;
			m_nJitteringSteps = 2;
			m_fJitteringDeviation = 1;
			m_bEnableAntialiasing = true;
			m_bCacheSelectionRendering = true;
			m_bRenderLargeBitmapsOnPortions = true;
		}

		internal void SyncDeviceWithSettings()
		{
			// Writes every forwarded option in one pass, including TransparentBackground, which
			// its own setter handles only through ChangeRenderSurface.
			GraphicsDeviceBase device = m_Control.m_ChartControlScene;

			device.Scale2DObjects = m_fScale2DObjects;
			device.EnableJittering = m_bEnableJittering;
			device.JitteringDeviation = m_fJitteringDeviation;
			device.JitteringSteps = m_nJitteringSteps;
			device.EnableAntialiasing = m_bEnableAntialiasing;
			device.CacheSelectionRendering = m_bCacheSelectionRendering;
			device.RenderLargeBitmapsOnPortions = m_bRenderLargeBitmapsOnPortions;
			device.TransparentBackground = m_bTransparentBackground;
		}

		internal void ChangeRenderSurface( bool bChangeDevice )
		{
			// With no bound control the new value is only stored; the next bind and sync applies
			// it.
			if( m_Control == null )
				return;

			if( bChangeDevice == true )
			{
				// The device is rebuilt first, and the control's back pointers are then updated
				// with the control as its own parent. This happens before InitDevice so that the
				// later steps work on the new device.
				m_Control.RecreateDevice();
				m_Control.UpdateBackpointers( m_Control );
			}

			// InitDevice runs only when the outer control is a Windows Forms Control.
			if( m_Control.m_OuterControl is Control )
			{
				m_Control.InitDevice( (Control)m_Control.m_OuterControl );
			}

			// The sync runs after initialization so that the device holds the stored option values
			// when Refresh redraws the chart.
			m_Control.Settings.SyncDeviceWithSettings();

			m_Control.Refresh();
		}
	}
}
