using System;
using System.Linq;
using RepoDocAddIn;

namespace RepoDocHost
{
    /// <summary>
    /// Does the host's part for the add-in: loads it on the EA stand-in, prints its menus and
    /// their state, clicks one menu item and unloads it.
    /// Usage: RepoDocHost.exe "Control Panel"|About ["ODBC connection string"]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: RepoDocHost.exe \"Control Panel\"|About [\"ODBC connection string\"]");
                return 2;
            }
            EA.Repository repository = new EA.Repository();
            // With no second argument nothing is opened, and the add-in runs against an empty
            // repository.
            if (args.Length > 1 && !repository.OpenFile(args[1]))
            {
                Console.Error.WriteLine("Could not open the repository.");
                return 1;
            }
            AddIn addIn = new AddIn();
            Console.WriteLine("EA_Connect: \"" + addIn.EA_Connect(repository) + "\"");
            string topLevel = (string)addIn.EA_GetMenuItems(repository, "MainMenu", "");
            string[] items = (string[])addIn.EA_GetMenuItems(repository, "MainMenu", topLevel);
            Console.WriteLine("Menu \"\": " + topLevel);
            Console.WriteLine("Menu " + topLevel + ": " + string.Join(", ", items));
            foreach (string item in new[] { topLevel }.Concat(items))
            {
                bool isEnabled = false, isChecked = false;
                // The top-level item is asked about with an empty parent menu, its items with the
                // top-level name as their parent.
                addIn.EA_GetMenuState(repository, "MainMenu", item == topLevel ? "" : topLevel, item, ref isEnabled, ref isChecked);
                Console.WriteLine("State of " + item + ": enabled " + isEnabled + ", checked " + isChecked);
            }
            // Menu names carry & accelerators, so "Control Panel" matches "&Control Panel"; an
            // argument that matches nothing is clicked as given.
            string clicked = items.FirstOrDefault(i => i.Replace("&", "") == args[0]) ?? args[0];
            Console.WriteLine("EA_MenuClick: " + clicked);
            addIn.EA_MenuClick(repository, "MainMenu", topLevel, clicked);
            addIn.EA_Disconnect();
            repository.Exit();
            return 0;
        }
    }
}
