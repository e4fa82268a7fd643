using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RepoDoc;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RepoDocAddIn.Tests
{
    /// <summary>
    /// The add-in as the host calls it, on the EA stand-in. Run under a display (xvfb-run).
    /// </summary>
    public class AddInTests
    {
        /// <summary>
        /// The leading - marks a menu that has a submenu in EA; &amp; marks the accelerator key.
        /// </summary>
        private const string TopLevel = "-&RepoDoc";

        /// <summary>
        /// Clicks a menu item and, from a timer, takes the modal form of type T that it opens,
        /// reads it with inspect and closes every open form. Gives the form, or null when none opened.
        /// </summary>
        private static T Click<T>(AddIn addIn, EA.Repository repository, string itemName, Action<T> inspect) where T : Form
        {
            T found = null;
            int ticks = 0;
            // A Windows Forms timer ticks on the message loop that the modal dialog runs, so Tick
            // still fires while EA_MenuClick is blocked.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    List<Form> open = Application.OpenForms.Cast<Form>().ToList();
                    // Waits while no form is open, up to 100 ticks of 100 ms, about 10 s; after
                    // that it stops with found left null.
                    if (open.Count == 0 && ++ticks < 100) { return; }
                    timer.Stop();
                    found = open.OfType<T>().FirstOrDefault();
                    if (found != null) { inspect(found); }
                    // Every open form is closed, not only T, which is one reason the tests in this
                    // assembly must not run in parallel.
                    open.ForEach(f => f.Close());
                };
                timer.Start();
                // With a modal form this returns only after the timer has closed it, so found is
                // set by then.
                addIn.EA_MenuClick(repository, "MainMenu", TopLevel, itemName);
            }
            return found;
        }

        private static string Text(TreeNode node)
        {
            // Gives nested text such as A(B,C(D)).
            return node.Text + (node.Nodes.Count == 0 ? "" : "(" + string.Join(",", node.Nodes.Cast<TreeNode>().Select(Text)) + ")");
        }

        [Fact]
        public void ConnectAndDisconnect()
        {
            AddIn addIn = new AddIn();
            Assert.Equal("", addIn.EA_Connect(new EA.Repository()));
            addIn.EA_Disconnect();
        }

        [Fact]
        public void MenusAndTheirState()
        {
            AddIn addIn = new AddIn();
            EA.Repository repository = new EA.Repository();
            Assert.Equal(TopLevel, addIn.EA_GetMenuItems(repository, "MainMenu", ""));
            Assert.Equal(new[] { "&Control Panel", "-", "&About" }, addIn.EA_GetMenuItems(repository, "MainMenu", TopLevel));
            Assert.Equal("", addIn.EA_GetMenuItems(repository, "MainMenu", "Other"));
            foreach (string item in new[] { TopLevel, "&Control Panel", "&About", "Other" })
            {
                // Each flag starts opposite to its expected value, so every assertion proves the
                // add-in wrote it.
                bool isEnabled = item == "Other", isChecked = true;
                addIn.EA_GetMenuState(repository, "MainMenu", TopLevel, item, ref isEnabled, ref isChecked);
                Assert.Equal(item != "Other", isEnabled);
                Assert.False(isChecked);
            }
        }

        [Fact]
        public void ControlPanelShowsTheSelectedModelAndOpensAfreshEachClick()
        {
            EA.Repository repository = new EA.Repository();
            Assert.True(repository.OpenFile(Environment.GetEnvironmentVariable("REPOSITORY_ODBC")));
            AddIn addIn = new AddIn();
            string tree = null, report = null;
            FormMain first = Click<FormMain>(addIn, repository, "&Control Panel", form =>
            {
                tree = Text(form.Controls.OfType<TreeView>().Single().Nodes[0]);
                report = form.Controls.OfType<TextBox>().Single().Text;
            });
            Assert.Equal("Sales Model(Domain(Orders(Class Order,Class OrderLine),Class Customer,Diagram Domain Overview),Use Cases(UseCase Place Order,Actor Clerk))", tree);
            Assert.Contains("PackagesHavingChildPackage", report);
            FormMain second = Click<FormMain>(addIn, repository, "&Control Panel", form => { });
            Assert.NotNull(second);
            // NotSame shows the closed first form was not reused and each click builds a new one.
            Assert.NotSame(first, second);
            repository.Exit();
        }

        [Fact]
        public void ControlPanelWithNoModelOpen()
        {
            string tree = null, report = null;
            Assert.NotNull(Click<FormMain>(new AddIn(), new EA.Repository(), "&Control Panel", form =>
            {
                tree = Text(form.Controls.OfType<TreeView>().Single().Nodes[0]);
                report = form.Controls.OfType<TextBox>().Single().Text;
            }));
            Assert.Equal("No model is open.", tree);
            // With no model open the report box stays empty.
            Assert.Equal("", report);
        }

        [Fact]
        public void AboutShowsTheVersion()
        {
            string text = null;
            Assert.NotNull(Click<FormAbout>(new AddIn(), new EA.Repository(), "&About", form => text = form.Controls.OfType<Label>().Single().Text));
            Assert.Contains("Version " + typeof(AddIn).Assembly.GetName().Version, text);
        }
    }
}
