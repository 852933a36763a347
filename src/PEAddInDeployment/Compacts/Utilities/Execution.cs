namespace PEAddInDeployment.Compacts.Utilities
{
    /// <summary>
    /// A call from one argument to a result, such as File.Exists.
    /// </summary>
    internal delegate TResult Execution<T, TResult>(T arg);
}
