/*
 * Defines the abstract base for one chart wall. It holds the wall's serializable appearance
 * settings: kind, visibility, width, fill, border, shadow and interactivity. It also holds
 * non-serialized references to its owning chart, wall collection and parent. Those references are
 * rebuilt by UpdateBackpointers after construction, cloning or deserialization.
 * GetEventDescription, GetObjectDescription and the texture-face helpers dereference the chart and
 * collection references, so the wall must be bound to a parent before they run. Drawing is left to
 * subclasses through empty virtual hooks, and they map textures onto faces sized from the chart's
 * outer bounds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using Xceed.Chart.GraphicsCore;
using Xceed.Chart.Utilities;
using Xceed.Chart.Standard;
using System.Reflection;
using Xceed.Chart.Graphics2D;
using Xceed.Chart.UIControls;
using Xceed.Chart.Core;

namespace Xceed.Chart.Core
{
	/// <summary>
	/// Walls cross the serialization and COM boundary, so only the fields not marked NonSerialized
	/// travel with a saved wall; the back-references are restored afterwards through IRebindable.
	/// </summary>
	[Serializable]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public abstract class ChartWall : System.ICloneable, IRebindable, IRebindableParent, Xceed.Chart.Standard.IInteractivityCallback
	{
		// ------------------------ NON SERIALIZED FIELDS  ---------------
		[NonSerialized]
		protected const float fWallsPOFactor = 1.0f;
		[NonSerialized]
		protected const float fWallsPOUnits = 2.0f;
		[NonSerialized]
		protected const float fStripesPOFactor1 = 0.7f;
		[NonSerialized]
		protected const float fStripesPOUnits1 = 1.5f;
		[NonSerialized]
		protected const float fStripesPOFactor2 = 0.5f;
		[NonSerialized]
		protected const float fStripesPOUnits2 = 1.0f;
		
		// ------------------------------------------------- members -------------------------------------

		// SERIALIZABLE
		internal ChartWallType	m_Type;
		/// <summary>
		/// m_bVisible and m_fWidth together give the thickness the wall takes up in the layout, via
		/// GetVisibleWidth.
		/// </summary>
		internal bool			m_bVisible;
		internal float			m_fWidth;
		internal Xceed.Chart.Standard.FillEffect		m_FillEffect;
		internal Xceed.Chart.Standard.LineProperties	m_Border;
		internal Xceed.Chart.Standard.Interactivity	m_Interactivity;
		internal Xceed.Chart.Standard.Shadow			m_Shadow;

		// NON SERIALIZABLE
		[NonSerialized]
		internal ChartWallCollection m_ChartWallCollection;
		/// <summary>
		/// m_Chart is set only by UpdateBackpointers and cleared by ClearBackpointers; it is null
		/// while the wall is unbound.
		/// </summary>
		[NonSerialized]
		internal	Chart				m_Chart;

		/// <summary>
		/// m_Parent is the start of the ConvertTo chain used to find the owning Chart and
		/// ChartWallCollection.
		/// </summary>
		[NonSerialized]
		protected	IRebindableParent	m_Parent;

		// ------------------------------------------------- construction / destruction -------------------------------------
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public ChartWall()
		{
			// The sub-objects are created before the default colors below are assigned to them, so
			// this order must be kept.
			m_FillEffect    = new FillEffect();
			m_Border        = new LineProperties();
			m_Interactivity = new Xceed.Chart.Standard.Interactivity();
			m_Shadow        = new Xceed.Chart.Standard.Shadow();

			m_FillEffect.Specular = Color.Black;
			m_Border.Color        = Color.DarkGray;
			// The starting width of 3 matches the DefaultValue attribute on Width, so designers
			// treat an untouched wall as default.
			m_fWidth = 3;
			m_bVisible = true;

			// Runs last, after all serializable members exist, so the replicator can build
			// non-serialized parts on a fully constructed wall.
			CreateNonSerializedObjects();
		}

		// ------------------------------------------------- ICloneable interface -------------------------------------
		public object Clone()
		{
			// The copy is produced by reflection rather than member-by-member assignment.
			ReflectorReplicator rep = new ReflectorReplicator();
			ChartWall wall = (ChartWall)rep.Replicate(this);
			// A bound wall's copy is rebound to the same parent, so its chart and collection
			// references are usable at once; an unbound wall's copy is returned as replicated.
			if ( m_Parent != null )
				wall.UpdateBackpointers(m_Parent);
			return wall;
		}

		// ------------------------------------------------- IREbindable members -------------------------------------
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void UpdateBackpointers(IRebindableParent parent) 
		{ 
			// m_Parent must be assigned first because the two lookups below go through it; passing
			// null throws here. A parent chain lacking Chart or ChartWallCollection leaves that
			// field null.
			m_Parent = parent;
			m_Chart = (Chart)m_Parent.ConvertTo(typeof(Chart));
			m_ChartWallCollection = (ChartWallCollection)m_Parent.ConvertTo(typeof(ChartWallCollection));

			ReflectorReplicator rep = new ReflectorReplicator();
			// Passes this wall as the parent for its own rebindable members, so they resolve their
			// owners through the wall's ConvertTo chain.
			rep.UpdateBackpointers(this, this);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ClearBackpointers()  
		{
			// Mirrors UpdateBackpointers, then the replicator clears the back-references of the
			// wall's members too.
			m_Parent = null;
			m_Chart = null;
			m_ChartWallCollection = null;

			ReflectorReplicator rep = new ReflectorReplicator();
			rep.ClearBackpointers(this);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void CreateNonSerializedObjects() 
		{ 
			ReflectorReplicator rep = new ReflectorReplicator();
			rep.CreateNonSerializedObjects(this);
		}

		// ---------------------------------- IREbindableParent -------------------------------
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public virtual IRebindableParent GetParent()  {  return m_Parent; }
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public virtual void              SetParent(IRebindableParent parent)  {  m_Parent = parent;  }
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public virtual bool CanConvertTo(Type parentType) 
		{
			// The wall answers for its own type first and otherwise defers to its parent chain, so
			// a request for Chart climbs until some ancestor matches.
			if ( parentType.IsInstanceOfType(this) )
				return true;
			if ( m_Parent != null && m_Parent.CanConvertTo(parentType ) )
				return true;
			return false;			
		}        
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public virtual Object ConvertTo(Type parentType)
		{
			if ( parentType.IsInstanceOfType(this) )
				return this;
			// Returns null when neither the wall nor any ancestor can supply the requested type.
			if ( m_Parent != null && m_Parent.CanConvertTo(parentType ) )
				return m_Parent.ConvertTo(parentType);
			return null;			
		}


		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public string GetEventDescription( int nID ) {
			StringBuilder sb = new StringBuilder();
			sb.Append( "<Wall> <parameter value = \"" );
			sb.AppendFormat( "{0:}\"", m_Chart.m_ChartCollection.IndexOf(m_Chart) );
			sb.Append( "/> <parameter value = \"" );
			// LastIndexOf means that if the same wall object appears twice in the collection, the
			// later position is reported.
			sb.AppendFormat( "{0:}\"", m_ChartWallCollection.LastIndexOf(this) );
			sb.Append( "/>  </Wall>" );
			return sb.ToString();
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public ChartElement GetChartElement() {
			return ChartElement.ChartWall;
		}


		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void GetObjectDescription( int nID, ref ObjectDescription objectDescription ) {
			// note nID is unused here
			// note ref objectDescription -> no need to allocate it
			objectDescription.m_Object		 = this;
			objectDescription.m_nChartElement = ChartElement.ChartWall;
			// Fills the same two indices as GetEventDescription, chart first and wall second, so
			// both descriptions locate the wall identically.
			objectDescription.m_arrIndices = new int[2];
			objectDescription.m_arrIndices[0] = m_Chart.m_ChartCollection.IndexOf( m_Chart );
			objectDescription.m_arrIndices[1] = m_ChartWallCollection.LastIndexOf( this );
		}



		// ----------------------- VISIBLE PROPERTIES -----------------
		[System.ComponentModel.Category( "General" )]
		[System.ComponentModel.Description( "Controls the visibility of the chat wall" )]
		public bool Visible { get{return m_bVisible;} set{m_bVisible = value;} }

		[System.ComponentModel.Description( "Specifies the width of the chart wall" )]
		[System.ComponentModel.DefaultValue( 3f )]
		[System.ComponentModel.Category( "General" )]
		public float Width { get{return m_fWidth;} 
			set
			{ 
				// Negative widths are clamped rather than rejected: setting -5 stores 0, while 0
				// and positive values are kept as given.
				if ( value < 0 )
				{
					// out of range
					m_fWidth = 0;
				}
				else
				{
					m_fWidth = value;
				}
			}
		}

		[System.ComponentModel.Category( "Appearance" )]
		[System.ComponentModel.Description( "Gives access to the FillEffect object controlling the fill effect applied on the chart wall" )]
		public FillEffect FillEffect { get{return m_FillEffect;} set{m_FillEffect = value;} }

		[System.ComponentModel.Category( "Appearance" )]
		[System.ComponentModel.Description( "Gives access to the LineProperties object controlling the line properties applied on the chart wall border" )]
		public LineProperties Border { get{return m_Border;} set{m_Border = value;} }

		[System.ComponentModel.Category( "Appearance" )]
		[System.ComponentModel.Description( "Controls the shadow of the wall." )]
		public Xceed.Chart.Standard.Shadow Shadow { get{return m_Shadow;} set{m_Shadow = value;} }

		[System.ComponentModel.Category( "General" )]
		[System.ComponentModel.Description( "Gives access to the Interactivity object controlling the interactivity features of the chart wall" )]
		public Xceed.Chart.Standard.Interactivity Interactivity { get{return m_Interactivity;} set{m_Interactivity = value;} }

		// ------------------------ INTERNAL METHODS  ----------------------------
		internal float GetVisibleWidth()
		{
			// A hidden wall contributes no thickness, whatever its stored width.
			if ( !m_bVisible )
				return 0.0f;
			return m_fWidth;
		}

		internal string GetName()
		{
			// Wall kinds not listed here produce an empty name.
			switch ( m_Type )
			{
				case ChartWallType.Left:   return "Left";
				case ChartWallType.Back:   return "Back";
				case ChartWallType.Right:  return "Right";
				case ChartWallType.Front:  return "Front";
				case ChartWallType.Floor:  return "Floor";
				case ChartWallType.Radar:  return "Radar";
				case ChartWallType.Polar:  return "Polar";
				default:				   return "";
			}	
		}

		/// <summary>
		/// Base hooks do nothing; each wall subclass overrides the ones it needs for its pass.
		/// </summary>
		internal virtual void PrepareForRender() {}
		internal virtual void RenderPolygons(SceneGL scene, RenderPass rm) {}
		internal virtual void RenderLines(SceneGL scene, ref WallsRenderInfo w) {}

		protected void SetLeftRightTextureFace(SceneGL scene)
		{
			// Without a current texture there is nothing to map, so the face is left untouched.
			if(scene.CurrentTexture==null) {return;}

			// The texture plane lies at x = 0. It starts at the chart's outer Y/Z corner, with U
			// running toward m_fEndY and V toward the outer end in Z.
			Vector vSource = new Vector(0, m_Chart.m_fOuterBeginY, m_Chart.m_fOuterBeginZ);
			Vector vU = new Vector(0, m_Chart.m_fEndY, m_Chart.m_fOuterBeginZ);
			Vector vV = new Vector(0, m_Chart.m_fOuterBeginY, m_Chart.m_fOuterEndZ);
			scene.CurrentTexture.SetTextureGenerationPlanes(ref vSource, ref vU, ref vV);
		}

		protected void SetTopBottomTextureFace(SceneGL scene)
		{
			if(scene.CurrentTexture==null) {return;}

			// The plane lies at y = 0. It starts at the outer X/Z corner, with U running along Z
			// and V along X.
			Vector vSource = new Vector(m_Chart.m_fOuterBeginX, 0, m_Chart.m_fOuterBeginZ);
			Vector vU = new Vector(m_Chart.m_fOuterBeginX, 0, m_Chart.m_fOuterEndZ);
			Vector vV = new Vector(m_Chart.m_fOuterEndX, 0, m_Chart.m_fOuterBeginZ);
			scene.CurrentTexture.SetTextureGenerationPlanes(ref vSource, ref vU, ref vV);
		}

		protected void SetFrontBackTextureFace(SceneGL scene)
		{
			if(scene.CurrentTexture==null) {return;}

			// The plane lies at z = 0. It starts at the outer X/Y corner, with U running toward
			// m_fEndY and V toward the outer end in X.
			Vector vSource = new Vector(m_Chart.m_fOuterBeginX, m_Chart.m_fOuterBeginY, 0);
			Vector vU = new Vector(m_Chart.m_fOuterBeginX, m_Chart.m_fEndY, 0);
			Vector vV = new Vector(m_Chart.m_fOuterEndX, m_Chart.m_fOuterBeginY, 0);
			scene.CurrentTexture.SetTextureGenerationPlanes(ref vSource, ref vU, ref vV);
		}
	}//ChartWall
}//Core 
