// Stand-in for LEADTOOLS (assembly Leadtools): the imaging error type that TCS's Scanner.cs catches.
using System;

namespace Leadtools
{
    public class RasterException : Exception
    {
        public RasterException(string message) : base(message) { }
    }
}
