using System.Reflection;
using System.Runtime.CompilerServices;
using System.Resources;

[assembly: AssemblyVersion("7.1.0.1")]

namespace Mivoza.Pdf.Pcl
{
    class AssemblyInfoAttribute : System.Attribute
    {
        public AssemblyInfoAttribute(string str)
        {

        }
    }
}
