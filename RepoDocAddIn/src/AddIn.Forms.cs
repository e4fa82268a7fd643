namespace RepoDocAddIn
{
    public partial class AddIn
    {
        /// <summary>
        /// The Control Panel while it is open.
        /// </summary>
        private RepoDoc.FormMain FMain;
    }
}
