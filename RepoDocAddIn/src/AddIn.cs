using EA;
using RepoDoc;
using System;
using System.Windows.Forms;

namespace RepoDocAddIn
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("09007B0B-B0CE-3191-9A84-3FDD0A20F958")]
    public partial class AddIn
    {
        // Menu items
        private const string MenuItem_TopLevel = "-&RepoDoc";
        private const string MenuItem_ControlPanel = "&Control Panel";
        private const string MenuItem_About = "&About";
        #region EA Add-In - General Functions

        public string EA_Connect(Repository repository)
        {
            // An empty string reports a successful connection; nothing is set up here.
            return "";
        }
        public void EA_Disconnect()
        {
            // Runs finalizers on unload so COM references to the repository are released before
            // the host closes.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        #endregion General Functions - EA Add-In

        #region EA Add-In - Menus

        public object EA_GetMenuItems(Repository repository, string menuLocation, string menuName)
        {
            switch (menuName)
            {
                // An empty menu name asks for the top-level entry; the leading "-" makes it a
                // submenu header.
                case "":
                    return MenuItem_TopLevel;
                case MenuItem_TopLevel:
                    // The "-" entry is drawn as a separator between the two items.
                    string[] menuItems = { MenuItem_ControlPanel, "-", MenuItem_About };
                    return menuItems;
            }
            // Any other menu name gets no items.
            return "";
        }

        /// <summary>
        /// Reading Models throws when no model is open; any exception counts as not connected, so
        /// the panel opens with a null package.
        /// </summary>
        private bool IsConnected(Repository repository)
        {
            try
            {
                var models = repository.Models;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void EA_GetMenuState(Repository repository, string menuLocation, string menuName, string itemName, ref bool isEnabled, ref bool isChecked)
        {
            if (itemName == MenuItem_TopLevel)
            {
                // Always enable the top level menu; otherwise it goes grey and can't click.
                isEnabled = true;
            }
            else if (itemName.Equals(MenuItem_About) || itemName.Equals(MenuItem_ControlPanel))
            {
                isEnabled = true;
            }
            else
            {

                // Disable menu items we don't currently need.
                isEnabled = false;
                // Overwritten below in every branch; the last assignment is what takes effect.
                isChecked = false;
            }

            // Default.
            isChecked = false;
        }

        /// <summary>
        /// Handle click of the RepoDoc add-in menu.
        /// </summary>
        /// <param name="repository">Repository.</param>
        /// <param name="menuLocation">Always 'MainMenu'.</param>
        /// <param name="menuName">For top-level items, this will be an empty string.  For the RepoDoc submenu, this will be the MenuItem_TopLevel string.</param>
        /// <param name="itemName">Name of the menu item that was clicked.  Determines which action to perform.</param>
        public void EA_MenuClick(Repository repository, string menuLocation, string menuName, string itemName)
        {
            switch (itemName)
            {
                // Menus
                case MenuItem_ControlPanel:
                    // FMain is a member of this partial class, declared in another part; a
                    // non-null value skips opening a second panel, but it is reset below either
                    // way.
                    if (FMain == null)
                    {
                        try
                        {
                            // Retrieve selected package from EA to give the main form an initial root.
                            Package package = null;
                            // Without this check GetTreeSelectedPackage could throw with no model
                            // open, and the panel would not open at all.
                            if (IsConnected(repository))
                            {
                                package = repository.GetTreeSelectedPackage();
                            }
                            // Show the form.
                            FMain = new RepoDoc.FormMain(repository, package);
                            FMain.ShowInTaskbar = false;
                            // Blocks until the panel closes, so FMain is only cleared once it is
                            // done.
                            FMain.ShowDialog();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Unexpected exception: " + ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    // Disposed and reset after the modal dialog closes or fails, so the next click
                    // builds a fresh form.
                    FMain?.Dispose();
                    FMain = null;
                    break;

                case MenuItem_About:
                    try
                    {
                        var form = new FormAbout();
                        form.ShowDialog();
                        form.Dispose();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Unexpected exception: " + ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion EA Add-In - Menus
    }
}
