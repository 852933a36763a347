namespace PEShellExt.Logs
{
    public class LogConfig
    {
        /// <summary>
        /// The lowest level written; Debug by default, so every level is.
        /// </summary>
        public LogLevel Level { get; set; }
    }
}
