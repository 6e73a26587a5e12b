/*
 * Holds the loop state for walking a grid of nSizeX by nSizeZ entries from one corner toward the
 * opposite corner, as named by the RenderOrder. InitForSegments sets it up for the cells between
 * grid lines, which run from 0 to size - 2 on each axis, and InitForPoints sets it up for the grid
 * points themselves, from 0 to size - 1. GetNextQuadIndices then advances a pair of indices along
 * X and, when a row is finished, moves one step in Z and restarts X.
 */
namespace Xceed.Chart.Core
{
  internal struct SurfaceRenderOrderInfo
  {
    /// <summary>
    /// The start index, the stop value one past the last index, and the step for the inner X loop
    /// and the outer Z loop. The bounds are exclusive, so a bound of -1 ends a downward walk after
    /// index 0.
    /// </summary>
    internal int nInitialX;
    internal int nInitialZ;
    internal int nBoundX;
    internal int nBoundZ;
    internal int nIncrementX;
    internal int nIncrementZ;
    internal int nExternalIncrementX;
    internal int nExternalIncrementZ;
    
    /// <summary>
    /// Example: FrontLeft2BackRight with nSizeX 4 and nSizeZ 3 visits x = 0, 1, 2 at z = 0, then
    /// again at z = 1, and leaves z at 2, the bound, once the last row is done.
    /// </summary>
    internal void InitForSegments( RenderOrder order, int nSizeX, int nSizeZ )
    {
      switch( order )
      {
        case RenderOrder.FrontRight2BackLeft:
          nInitialX = nSizeX - 2;
          nInitialZ = 0;
          nBoundX = -1;
          nBoundZ = nSizeZ - 1;
          nIncrementX = -1;
          nIncrementZ = 0;
          nExternalIncrementX = 0;
          nExternalIncrementZ = 1;
          break;
        case RenderOrder.BackLeft2FrontRight:
          nInitialX = 0;
          nInitialZ = nSizeZ - 2;
          nBoundX = nSizeX - 1;
          nBoundZ = -1;
          nIncrementX = 1;
          nIncrementZ = 0;
          nExternalIncrementX = 0;
          nExternalIncrementZ = -1;
          break;
        case RenderOrder.FrontLeft2BackRight:
          nInitialX = 0;
          nInitialZ = 0;
          nBoundX = nSizeX - 1;
          nBoundZ = nSizeZ - 1;
          nIncrementX = 1;
          nIncrementZ = 0;
          nExternalIncrementX = 0;
          nExternalIncrementZ = 1;
          break;
        case RenderOrder.BackRight2FrontLeft:
          nInitialX = nSizeX - 2;
          nInitialZ = nSizeZ - 2;
          nBoundX = -1;
          nBoundZ = -1;
          nIncrementX = -1;
          nIncrementZ = 0;
          nExternalIncrementX = 0;
          nExternalIncrementZ = -1;
          break;
        // An unlisted order leaves the fields as they were, which is zero for a newly created
        // struct.
        default:
          break;
      }
    }

    /// <summary>
    /// Uses the same layouts as InitForSegments, shifted by one because every point from 0 to size
    /// - 1 is visited: the starts use size - 1 and the bounds use size or -1.
    /// </summary>
    internal void InitForPoints( RenderOrder order, int nSizeX, int nSizeZ )
    {
      switch( order )
      {
        case RenderOrder.FrontRight2BackLeft:
          nInitialX = nSizeX - 1;
          nInitialZ = 0;
          nBoundX = -1;
          nBoundZ = nSizeZ;
          nIncrementX = -1;
          nIncrementZ = 0;
          nExternalIncrementX = 0;
          nExternalIncrementZ = 1;
          break;
        case RenderOrder.BackLeft2FrontRight:
          nInitialX = 0;
          nInitialZ = nSizeZ - 1;
          nBoundX = nSizeX;
          nBoundZ = -1;
          nIncrementX = 1;
          nIncrementZ = 0;
          nExternalIncrementX = 0;
          nExternalIncrementZ = -1;
          break;
        case RenderOrder.FrontLeft2BackRight:
          nInitialX = 0;
          nInitialZ = 0;
          nBoundX = nSizeX;
          nBoundZ = nSizeZ;
          nIncrementX = 1;
          nIncrementZ = 0;
          nExternalIncrementX = 0;
          nExternalIncrementZ = 1;
          break;
        case RenderOrder.BackRight2FrontLeft:
          nInitialX = nSizeX - 1;
          nInitialZ = nSizeZ - 1;
          nBoundX = -1;
          nBoundZ = -1;
          nIncrementX = -1;
          nIncrementZ = 0;
          nExternalIncrementX = 0;
          nExternalIncrementZ = -1;
          break;
        default:
          break;
      }
    }

    internal void GetNextQuadIndices( ref int x, ref int z )
    {
      // Each order set above has nIncrementZ 0 and nExternalIncrementX 0, so X moves on every call
      // and Z moves only when X wraps.
      x += nIncrementX;
      z += nIncrementZ;

      // When X reaches its bound, X restarts and Z takes one outer step; after the last row, z
      // equals nBoundZ.
      if( x == nBoundX )
      {
        x = nInitialX;
        z += nExternalIncrementZ;
      }
      else if( z == nBoundZ )
      {
        z = nInitialZ;
        x += nExternalIncrementX;
      }
    }
  }
}
