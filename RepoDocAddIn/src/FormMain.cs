using RepositoryAccess;
using System.Drawing;
using System.Windows.Forms;

namespace RepoDoc
{
    /// <summary>
    /// The Control Panel: shows the repository from the initial root that the host gives, and the
    /// library's structure and profiler report.
    /// </summary>
    public class FormMain : Form
    {
        private readonly TreeView Tree = new TreeView { Dock = DockStyle.Fill };
        private readonly TextBox Report = new TextBox
        {
            Dock = DockStyle.Bottom, Height = 200, Multiline = true, ReadOnly = true, WordWrap = false,
            ScrollBars = ScrollBars.Both, Font = new Font(FontFamily.GenericMonospace, 9)
        };

        /// <summary>
        /// The root is the given package, or with a null package the models, or one node saying
        /// that no model is open.
        /// </summary>
        public FormMain(EA.Repository repository, EA.Package package)
        {
            Text = "RepoDoc Control Panel";
            ClientSize = new Size(900, 600);
            Controls.Add(Tree);
            Controls.Add(Report);
            EAInteropRepository repositoryAccess = new EAInteropRepository(repository);
            bool connected = repositoryAccess.IsConnected();
            if (package != null)
            {
                Tree.Nodes.Add(PackageNode(repositoryAccess.GetPackageByGUID(package.PackageGUID)));
            }
            else if (connected)
            {
                foreach (EAPackage model in repositoryAccess.GetModels()) { Tree.Nodes.Add(PackageNode(model)); }
            }
            else
            {
                Tree.Nodes.Add("No model is open.");
            }
            if (connected) { Report.Text = repositoryAccess.GetStructureAndProfilerData(); }
            Tree.ExpandAll();
        }

        /// <summary>
        /// A package with its child packages (recursively), its elements and its diagrams.
        /// </summary>
        private static TreeNode PackageNode(EAPackage package)
        {
            TreeNode node = new TreeNode(package.Name);
            foreach (EAPackage child in package.Packages) { node.Nodes.Add(PackageNode(child)); }
            foreach (EAElement element in package.Elements) { node.Nodes.Add(element.Type + " " + element.Name); }
            foreach (EADiagram diagram in package.Diagrams) { node.Nodes.Add("Diagram " + diagram.Name); }
            return node;
        }
    }
}
