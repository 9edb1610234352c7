// Stand-in for the third-party package Syncfusion.Blazor, written from this project's callers.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Inputs
{
    /// <summary>
    /// Holds the event callbacks of an uploader.
    /// </summary>
    public class UploaderEvents : ComponentBase
    {
        [CascadingParameter]
        internal SfUploader? Uploader { get; set; }

        /// <summary>
        /// Raised when files are chosen, before any is posted.
        /// </summary>
        [Parameter]
        public EventCallback<SelectedEventArgs> FileSelected { get; set; }

        /// <summary>
        /// Raised as a file's bytes are read for sending.
        /// </summary>
        [Parameter]
        public EventCallback<ProgressEventArgs> Progressing { get; set; }

        /// <summary>
        /// Raised when the server answers a post with success.
        /// </summary>
        [Parameter]
        public EventCallback<SuccessEventArgs> Success { get; set; }

        /// <summary>
        /// Raised when a post fails or the server answers it with a failure.
        /// </summary>
        [Parameter]
        public EventCallback<FailureEventArgs> OnFailure { get; set; }

        protected override void OnInitialized()
        {
            if (Uploader != null)
            {
                Uploader.Events = this;
            }
        }
    }
}
