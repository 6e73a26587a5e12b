using System;
using System.IO;
using System.Reflection;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// The static constructor hooks both resolve events before the first instance is made. The
    /// events must be in place before Assembly.Load runs, because that load goes through
    /// OnAssemblyResolve.
    /// </summary>
    class CommandInfo
    {
        private static readonly Assembly resourceAssembly;
        static CommandInfo()
        {
            AppDomain.CurrentDomain.ResourceResolve += OnResourceResolve;
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;

            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string resourceName = GetResourceName(executingAssembly);
            CommandInfo.resourceAssembly = Assembly.Load(resourceName);
        }

        public CommandInfo()
        {

        }

        internal static void PublishView()
        {

        }


        /// <summary>
        /// Serves only requests whose name starts with this assembly's simple name plus '&amp;'.
        /// The embedded manifest resource of that name is transformed by DialogTree.CloneReference
        /// and loaded from bytes. Other requests return null, which lets normal probing continue.
        /// </summary>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string resourceName = GetResourceName(executingAssembly);
            if (args.Name.StartsWith(resourceName))
            {
                Stream stream = executingAssembly.GetManifestResourceStream(resourceName);
                byte[] startupStream = DialogTree.CloneReference(97L, stream);
                return Assembly.Load(startupStream);
            }

            return null;
        }

        private static string GetResourceName(Assembly assembly)
        {
            string fullName = assembly.FullName;
            int num = fullName.IndexOf(',');
            if (num >= 0)
            { 
                fullName = fullName.Substring(0, num);
            }
            return String.Concat(fullName, '&');
        }

        /// <summary>
        /// Answers only for resource names found in the loaded assembly. If that assembly is still
        /// null, the last line returns null as well.
        /// </summary>
        private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
        {
            if (CommandInfo.resourceAssembly != null)
            {
                string[] manifestResourceNames = CommandInfo.resourceAssembly.GetManifestResourceNames();
                for (int i = 0; i < manifestResourceNames.Length; i++)
                {
                    string text = manifestResourceNames[i];
                    if (text == args.Name)
                    {
                        return CommandInfo.resourceAssembly;
                    }
                }
                return null;
            }
            return CommandInfo.resourceAssembly;
        }
    }
}
