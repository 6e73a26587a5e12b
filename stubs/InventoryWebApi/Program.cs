// Stand-in for the maker's inventory web API and its /TCS30 API: starts InventoryServer on 127.0.0.1.
// Usage: mono InventoryWebApi.exe <port> <folder of TargetType.json files>
using System;

namespace InventoryWebApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var server = new InventoryServer(args.Length > 0 ? int.Parse(args[0]) : 5080))
            {
                if (args.Length > 1)
                    server.LoadFolder(args[1]);
                server.Start();
                Console.WriteLine("Inventory web API stand-in on " + server.BaseUrl + " (Enter stops it)");
                Console.ReadLine();
            }
        }
    }
}
