// Stand-in for the modelling tool's automation interface (Interop.EA, EA.Package): a package as
// the host hands it to the add-in, with only what the add-in reads of it.
namespace EA
{
    public class Package
    {
        public string PackageGUID { get; private set; }

        internal Package(string packageGUID)
        {
            PackageGUID = packageGUID;
        }
    }
}
