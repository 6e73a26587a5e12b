/*
 * Two routines turn a row-major grid of iHeight by iWidth values into a larger row-major grid of
 * (iHeight*(interp+1)+interp) rows by (iWidth*(interp+1)+interp) columns, with interp extra cells
 * between neighbouring samples. InterpolateRawData fills the extra cells by linear interpolation
 * and leaves the last 2*interp rows and columns at zero. InterpolateZones instead repeats each
 * value over a square block and leaves the first interp rows and columns at zero. Neither keeps
 * state, and each call returns a new array.
 */
using System.Linq;

namespace OBDAVIO.RSAClient.Helpers
{
    public static class AlgorithmHelper
    {
        /// <summary>
        /// Places sample (i,j) at (i*(interp+1), j*(interp+1)) in a working grid and fills the
        /// first column and first row. It then walks the cells in row-major order, so each block's
        /// top and left edges are filled before the block uses them. data needs at least
        /// iWidth*iHeight entries, and both dimensions must be at least 1 because rData[0,0] is
        /// read.
        /// </summary>
        public static float[] InterpolateRawData(int iWidth, int iHeight, float[] data, int interp)
        {
            float[] Result = new float[((iHeight) * (interp + 1) + (interp)) * ((iWidth) * (interp + 1) + (interp))];

            // Init data
            float[,] rData = new float[iHeight, iWidth];
            for (int i = 0; i < iHeight; i++)
                for (int j = 0; j < iWidth; j++)
                    if (data[(i * iWidth) + j] != 0)
                        rData[i, j] = data[(i * iWidth) + j];

            // The working grid just spans the samples: for iHeight=2, iWidth=3 and interp=1 it is
            // 3 by 5, with the samples on even indexes.
            float[,] inter = new float[((iHeight) - 1) * (interp + 1) + 1, ((iWidth) - 1) * (interp + 1) + 1];
            inter[0, 0] = rData[0, 0];

            // Init Width
            for (int i = 1; i < iHeight; i++)
            {
                if (rData[i, 0] != 0)
                    inter[i * (interp + 1), 0] = rData[i, 0];
                // Fills column 0 between rows i-1 and i: for values 2 and 8 with interp=2, the
                // inserted cells get 4 and 6. Skipping zero results changes nothing, because the
                // grid starts at zero.
                float difW = inter[i * (interp + 1), 0] - inter[(i - 1) * (interp + 1), 0];

                for (int a = 1; a <= interp; a++)
                {
                    float val = inter[(i - 1) * (interp + 1), 0] + a * difW / (interp + 1);
                    if (val != 0)
                        inter[(i - 1) * (interp + 1) + a, 0] = val;
                }
            }
            // Init Height
            for (int j = 1; j < iWidth; j++)
            {
                if (rData[0, j] != 0)
                    inter[0, j * (interp + 1)] = rData[0, j];
                // The same linear fill, along row 0 between neighbouring columns.
                float difW = inter[0, j * (interp + 1)] - inter[0, (j - 1) * (interp + 1)];

                for (int a = 1; a <= interp; a++)
                {
                    float val = inter[0, (j - 1) * (interp + 1)] + a * difW / (interp + 1);
                    if (val != 0)
                        inter[0, (j - 1) * (interp + 1) + a] = val;
                }
            }

            // Data computing
            for (int i = 1; i < iHeight; i++)
            {
                for (int j = 1; j < iWidth; j++)
                {
                    // Writes the sample at the block's bottom-right corner. If all four corners
                    // are zero, the fill is skipped, so the block's inside and its right and
                    // bottom edges, which later blocks read, stay zero.
                    inter[i * (interp + 1), j * (interp + 1)] = rData[i, j];

                    // I need to interpolate from (i,j) to (i-1,j-1)
                    if (inter[i * (interp + 1), j * (interp + 1)] != 0 ||
                       inter[(i - 1) * (interp + 1), j * (interp + 1)] != 0 ||
                       inter[i * (interp + 1), (j - 1) * (interp + 1)] != 0 ||
                       inter[(i - 1) * (interp + 1), (j - 1) * (interp + 1)] != 0)
                    {

                        //Interpolation according to the height (Wi)
                        float difW = inter[i * (interp + 1), j * (interp + 1)] - inter[(i - 1) * (interp + 1), j * (interp + 1)];
                        // Right edge: column j*(interp+1), between rows i-1 and i.
                        for (int a = 1; a <= interp; a++)
                        {
                            inter[(i - 1) * (interp + 1) + a, j * (interp + 1)]
                                = inter[(i - 1) * (interp + 1), j * (interp + 1)] + a * difW / (interp + 1.0f);
                        }

                        //Interpolation according to the width (Hi)
                        float difH = inter[i * (interp + 1), j * (interp + 1)]
                                 - inter[i * (interp + 1), (j - 1) * (interp + 1)];
                        // Bottom edge: row i*(interp+1), between columns j-1 and j.
                        for (int b = 1; b <= interp; b++)
                            inter[i * (interp + 1), (j - 1) * (interp + 1) + b]
                                = inter[i * (interp + 1), (j - 1) * (interp + 1)] + b * difH / (interp + 1.0f);
                        
                        //Diagonal interpolation
                        for (int c = 1; c <= interp; c++)
                        {
                            // Each inner row c is filled between the left edge, written by the
                            // previous block or by the first-column pass, and the right edge
                            // written just above, so the right edge must come first.
                            difH = inter[(i - 1) * (interp + 1) + c, j * (interp + 1)]
                                - inter[(i - 1) * (interp + 1) + c, (j - 1) * (interp + 1)];
                            for (int d = 1; d <= interp; d++)
                                inter[(i - 1) * (interp + 1) + c, (j - 1) * (interp + 1) + d]
                                    = inter[(i - 1) * (interp + 1) + c, (j - 1) * (interp + 1)] + d * difH / (interp + 1.0f);
                        }
                    }
                }
            }

            // Final data storage
            float[,] temp = new float[iHeight * (interp + 1) + interp, iWidth * (interp + 1) + interp];
            // Copies the working grid into the top-left of the output-sized grid: for iHeight=2,
            // iWidth=3 and interp=1, the 3 by 5 block sits in a 5 by 7 grid, and the last two rows
            // and columns stay zero.
            for (int i = 0; i < (iHeight - 1) * (interp + 1) + 1; i++)
                for (int j = 0; j < (iWidth - 1) * (interp + 1) + 1; j++)
                {
                    if (inter[i, j] != 0)
                        temp[i, j] = inter[i, j];
                }

            // Flattens row by row with a stride of iWidth*(interp+1)+interp.
            for (int i = 0; i < iHeight * (interp + 1) + interp; i++)
                for (int j = 0; j < iWidth * (interp + 1) + interp; j++)
                {
                    if (temp[i, j] != 0)
                        Result[i * (iWidth * (interp + 1) + interp) + j] = temp[i, j];
                }

            return Result;
        }

        /// <summary>
        /// Copies sample (i,j) into a square block of side interp+1 that starts at
        /// (interp+i*(interp+1), interp+j*(interp+1)). For iHeight=1, iWidth=2 and interp=1, the
        /// output is 3 by 5: row 0 and column 0 stay zero, sample 0 fills rows 1-2 and columns 1-2,
        /// and sample 1 fills columns 3-4.
        /// </summary>
        public static float[] InterpolateZones(int iWidth, int iHeight, float[] data, int interp)
        {
            float[] Result = new float[((iWidth) * (interp + 1) + (interp)) * ((iHeight) * (interp + 1) + (interp))];

            // Init data
            float[,] rData = new float[iHeight, iWidth];
            for (int i = 0; i < iHeight; i++)
                for (int j = 0; j < iWidth; j++)
                    rData[i, j] = data[(i * iWidth) + j];

            float[,] inter = new float[((iHeight) * (interp + 1) + (interp)), ((iWidth) * (interp + 1) + (interp))];

            // The last block ends exactly on the final row and column index, so no value is cut
            // off.
            for (int i = 0; i < iHeight; i++)
                for(int j = 0; j < iWidth; j++)
                    for (int k = 0; k <= interp; k++)
                        for(int l = 0; l <= interp; l++)
                            inter[interp + i * (interp + 1) + k, interp + j * (interp + 1) + l] = rData[i, j];

            // Final data storage
            for (int i = 0; i < (iHeight * (interp + 1) + interp); i++)
                for (int j = 0; j < (iWidth * (interp + 1) + interp); j++)
                    Result[i * (iWidth * (interp + 1) + interp) + j] = inter[i, j]; 

            return Result;
        }
    }
}
