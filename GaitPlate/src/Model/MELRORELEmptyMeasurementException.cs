/*
 * Exception raised for a measurement holding (almost) no data, with a fixed message.
 */
using System;

namespace GaitPlate.Model
{
    public class MELRORELEmptyMeasurementException : Exception
    {
        public MELRORELEmptyMeasurementException() : base("Measurement (almost) empty")
        {
        }
    }
}
