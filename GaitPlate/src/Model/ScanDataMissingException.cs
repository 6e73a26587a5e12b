/*
 * Exception whose message names a direction and the scan id whose data is missing.
 */
using System;

namespace GaitPlate.Model
{
    public class ScanDataMissingException : Exception
    {
        public ScanDataMissingException(string direction,string scanId) : base(String.Format("{0} data for scan {1} is missing",direction,scanId))
        {
        }
    }
}
