/*
 * Exception whose message names a function and the value it returned.
 */
using System;

namespace GaitPlate.Model
{
    public class MELRORELException : Exception
    {
        public MELRORELException(string function, int returnvalue) : base(string.Format("Function {0} returned {1}", function, returnvalue))
        {
        }
    }
}
