namespace PEShellExt.Logs
{
    /// <summary>
    /// Ordered from least to most severe.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
