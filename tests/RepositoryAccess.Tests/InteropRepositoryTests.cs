using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace RepositoryAccess.Tests
{
    /// <summary>
    /// EAInteropRepository wrapping the EA stand-in on the sample repository.
    /// </summary>
    public class InteropRepositoryTests
    {
        [Fact]
        public void OpenReadDiagramImageAndClose()
        {
            EAInteropRepository repository = new EAInteropRepository(new EA.Repository());
            // Before OpenFile the stub reports "", which comes back as UNKNOWN.
            Assert.Equal(EARepositoryType.UNKNOWN, repository.GetRepositoryType());
            Assert.True(repository.OpenFile(Sample.ConnectionString));
            Assert.Equal(EARepositoryType.POSTGRES, repository.GetRepositoryType());
            Assert.Equal(typeof(EA.Repository).Assembly.GetName().Version.Build, repository.LibraryVersion);

            EAPackage domain = repository.GetModels()[0].Packages[0];
            Assert.Equal("Orders", domain.Packages.Single().Name);
            EADiagram diagram = domain.Diagrams.Single();
            using (Bitmap image = new Bitmap(new MemoryStream(diagram.Image)))
            {
                Assert.Equal(new Size(450 + 25, 160 + 25), image.Size);
            }
            // ImagePng is the Base64 text of the same bytes as Image.
            Assert.Equal(diagram.Image, System.Convert.FromBase64String(diagram.ImagePng));
            DataTable table;
            repository.ExecuteSQLStatement("SELECT cx, cy, pdata FROM t_diagram WHERE diagram_id=200", out table);
            // Numbers come back as strings, since the stub's SQLQuery writes every value as text.
            Assert.Equal(new object[] { "800", "600", "HideRel=0;PPgs.cx=2;PPgs.cy=1;ScalePI=70;" }, table.Rows[0].ItemArray);
            // Image was read twice above, yet one GetDiagramImage call is counted, so the bytes
            // are fetched only once.
            Assert.Matches(@"\nGetDiagramImageStopwatch +\| +1 ", repository.GetStructureAndProfilerData());

            repository.CloseFile();
            Assert.Equal("", repository.ConnectionString);
            Assert.False(repository.IsConnected());
        }
    }
}
