namespace PEShellExt.Logs
{
    public class FileLogConfig : LogConfig
    {
        /// <summary>
        /// How many entries are held before they are written.
        /// </summary>
        public int Buffer { get; set; }

        /// <summary>
        /// A date and time format that gives the file's name, e.g. "yyMM'.log'"; a quoted name is
        /// taken as it is.
        /// </summary>
        public string FileFormat { get; set; }

        /// <summary>
        /// The folder the file is written in.
        /// </summary>
        public string Folder { get; set; }
    }
}
