/*
 * Describes an axis-aligned box by its centre and full dimensions and draws it as up to six quads
 * on a GL device. Each Skip method sets its own flag and clears the other two, so after one of
 * them exactly one pair of opposite faces is omitted. Render reuses the device's single quad for
 * every face.
 */
using System.ComponentModel;
using Xceed.Chart.GraphicsCore ;
using Xceed.Chart.GraphicsGL;
using Xceed.Chart.Utilities;

namespace Xceed.Chart.Core
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public struct StripeBar 
	{
		internal Vector Center;
		/// <summary>
		/// Full size along each axis, not half-size.
		/// </summary>
		internal Vector Dimensions;

		/// <summary>
		/// When a flag is true, that pair of opposite faces is not drawn; all false, the default,
		/// draws all six.
		/// </summary>
		internal bool m_bSkipTopBottom;
		internal bool m_bSkipFrontBack;
		internal bool m_bSkipLeftRight;

		internal void SkipTopBottom()
		{
			m_bSkipFrontBack = false;
			m_bSkipLeftRight = false;
			m_bSkipTopBottom = true;
		}

		internal void SkipLeftRight()
		{
			m_bSkipFrontBack = false;
			m_bSkipLeftRight = true;
			m_bSkipTopBottom = false;
		}

		internal void SkipFrontBack()
		{
			m_bSkipFrontBack = true;
			m_bSkipLeftRight = false;
			m_bSkipTopBottom = false;
		}

		internal void Render( GLDevice device )
		{
			GLQuad quad = device.Quad;

			// Each bound lies half of the dimension away from the centre; for example, centre x 2
			// with width 4 gives left 0 and right 4.
			float left = Center.x - Dimensions.x / 2.0f;
			float right = Center.x + Dimensions.x / 2.0f;
			float botton = Center.y - Dimensions.y / 2.0f;
			float top = Center.y + Dimensions.y / 2.0f;
			float back = Center.z - Dimensions.z / 2.0f;
			float front = Center.z + Dimensions.z / 2.0f;

			// Front & Back
			if ( m_bSkipFrontBack == false ) 
			{
				quad.v1.SetXYZ(  left, botton, front );
				quad.v2.SetXYZ( right, botton, front );
				quad.v3.SetXYZ( right, top   , front );
				quad.v4.SetXYZ(  left, top   , front );
				// Texture planes are set only from the first face of each pair, using v1, v4 and
				// v2, and the opposite face renders with the same planes.
				if ( device.CurrentTexture != null )
				{
					device.CurrentTexture.SetTextureGenerationPlanes( ref quad.v1, ref quad.v4, ref quad.v2 );
				}
				quad.Render();

				// The back face lists its corners in the reverse order of the front face, so the
				// two quads wind opposite ways; the other two pairs follow the same pattern.
				quad.v1.SetXYZ (  left, botton  , back );
				quad.v2.SetXYZ (  left,    top  , back );
				quad.v3.SetXYZ ( right,   top   , back );
				quad.v4.SetXYZ ( right, botton  , back );
				quad.Render();
			}

			// Left & Right
			if ( m_bSkipLeftRight == false )
			{
				quad.v1.SetXYZ (  left, botton, back ); 
				quad.v2.SetXYZ (  left, botton, front );
				quad.v3.SetXYZ (  left,    top, front ); 
				quad.v4.SetXYZ( 	left,    top, back  );
				if ( device.CurrentTexture != null )
				{
					device.CurrentTexture.SetTextureGenerationPlanes( ref quad.v1, ref quad.v4, ref quad.v2 );
				}
				quad.Render();

				quad.v1.SetXYZ ( right, botton, front );
				quad.v2.SetXYZ ( right, botton, back  );
				quad.v3.SetXYZ ( right,    top, back  );
				quad.v4.SetXYZ ( right,    top, front );
				quad.Render();
			}

			// Top & Bottom
			if( m_bSkipTopBottom == false )
			{
				quad.v1.SetXYZ(  left, top, front );
				quad.v2.SetXYZ( right, top, front );
				quad.v3.SetXYZ( right, top, back );
				quad.v4.SetXYZ(  left, top, back );
				if ( device.CurrentTexture != null )
				{
					device.CurrentTexture.SetTextureGenerationPlanes( ref quad.v1, ref quad.v4, ref quad.v2 );
				}
				quad.Render();

				quad.v1.SetXYZ (  left, botton, front );
				quad.v2.SetXYZ (  left, botton,  back );
				quad.v3.SetXYZ ( right, botton,  back );
				quad.v4.SetXYZ ( right, botton, front );
				quad.Render();
			}
		}
	}
}
