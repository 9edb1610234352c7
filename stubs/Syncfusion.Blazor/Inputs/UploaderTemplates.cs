// Stand-in for the third-party package Syncfusion.Blazor, written from this project's callers.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Inputs
{
    /// <summary>
    /// Holds the template an uploader renders its file list with.
    /// </summary>
    public class UploaderTemplates : ComponentBase
    {
        [CascadingParameter]
        internal SfUploader? Uploader { get; set; }

        /// <summary>
        /// Renders one chosen file when the file list is shown.
        /// </summary>
        [Parameter]
        public RenderFragment<FileInfo>? Template { get; set; }

        protected override void OnInitialized()
        {
            if (Uploader != null)
            {
                Uploader.Templates = this;
            }
        }
    }
}
