namespace PEAddInDeployment.Compacts.Utilities
{
    /// <summary>
    /// What a path names, as FileUtility.GetFilePathType reads it.
    /// </summary>
    internal enum FileType
    {
        Invalid,
        Root,
        Directory,
        File
    }
}
