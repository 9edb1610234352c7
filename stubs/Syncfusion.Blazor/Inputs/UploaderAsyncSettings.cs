// Stand-in for the third-party package Syncfusion.Blazor, written from this project's callers.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Inputs
{
    /// <summary>
    /// Names the URL an uploader posts its files to.
    /// </summary>
    public class UploaderAsyncSettings : ComponentBase
    {
        [CascadingParameter]
        internal SfUploader? Uploader { get; set; }

        /// <summary>
        /// URL the files are posted to as multipart form data.
        /// </summary>
        [Parameter]
        public string? SaveUrl { get; set; }

        protected override void OnInitialized()
        {
            if (Uploader != null)
            {
                Uploader.AsyncSettings = this;
            }
        }
    }
}
