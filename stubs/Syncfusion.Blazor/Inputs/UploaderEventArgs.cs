// Stand-in for the third-party package Syncfusion.Blazor, written from this project's callers.
namespace Syncfusion.Blazor.Inputs
{
    /// <summary>
    /// A chosen file.
    /// </summary>
    public class FileInfo
    {
        public string Name { get; set; } = "";

        /// <summary>
        /// Size in bytes.
        /// </summary>
        public long Size { get; set; }
    }

    /// <summary>
    /// Arguments of the FileSelected event.
    /// </summary>
    public class SelectedEventArgs
    {
        public List<FileInfo> FilesData { get; set; } = [];
    }

    /// <summary>
    /// Arguments of the Progressing event; Loaded and Total are in bytes.
    /// </summary>
    public class ProgressEventArgs
    {
        public bool LengthComputable { get; set; }

        public long Loaded { get; set; }

        public long Total { get; set; }
    }

    /// <summary>
    /// Arguments of the Success event.
    /// </summary>
    public class SuccessEventArgs
    {
        public ResponseEventArgs? Response { get; set; }
    }

    /// <summary>
    /// Arguments of the OnFailure event.
    /// </summary>
    public class FailureEventArgs
    {
    }

    /// <summary>
    /// The server's answer to a post.
    /// </summary>
    public class ResponseEventArgs
    {
        /// <summary>
        /// The response headers, one "name: value" a line, separated by '\n'.
        /// </summary>
        public string Headers { get; set; } = "";
    }
}
