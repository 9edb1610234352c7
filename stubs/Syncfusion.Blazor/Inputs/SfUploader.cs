// Stand-in for the third-party package Syncfusion.Blazor, written from this project's callers.
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Inputs
{
    /// <summary>
    /// A file uploader: an input[type=file] in a container div; each chosen file within
    /// MaxFileSize and AllowedExtensions is posted to the SaveUrl of its UploaderAsyncSettings
    /// child as multipart form data under the field name ID, raising the events of its
    /// UploaderEvents child.
    /// </summary>
    public class SfUploader : ComponentBase
    {
        private List<FileInfo> files = [];

        [Inject]
        private HttpClient Http { get; set; } = default!;

        /// <summary>
        /// Id of the file input and form field name of the posted files.
        /// </summary>
        [Parameter]
        public string ID { get; set; } = "";

        /// <summary>
        /// Whether several files may be chosen.
        /// </summary>
        [Parameter]
        public bool Multiple { get; set; }

        /// <summary>
        /// Largest file posted, in bytes; larger files are reported by FileSelected but not posted.
        /// </summary>
        [Parameter]
        public double MaxFileSize { get; set; } = double.MaxValue;

        /// <summary>
        /// Comma-separated extensions offered by the file picker, e.g. ".png,.jpg"; a file with
        /// another extension (compared in any case) is reported by FileSelected but not posted.
        /// </summary>
        [Parameter]
        public string? AllowedExtensions { get; set; }

        /// <summary>
        /// Whether the chosen files are listed through the Template of the UploaderTemplates child.
        /// </summary>
        [Parameter]
        public bool ShowFileList { get; set; } = true;

        /// <summary>
        /// Accepted and not used by this stand-in.
        /// </summary>
        [Parameter]
        public string? DropArea { get; set; }

        /// <summary>
        /// Holds the async settings, events and templates children.
        /// </summary>
        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        internal UploaderAsyncSettings? AsyncSettings { get; set; }

        internal UploaderEvents? Events { get; set; }

        internal UploaderTemplates? Templates { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfUploader>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", ChildContent);
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "sf-uploader");
            builder.OpenComponent<InputFile>(6);
            builder.AddComponentParameter(7, "id", ID);
            builder.AddComponentParameter(8, "accept", AllowedExtensions);
            builder.AddComponentParameter(9, "multiple", Multiple);
            builder.AddComponentParameter(10, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnChange));
            builder.CloseComponent();
            if (ShowFileList && Templates?.Template != null)
            {
                foreach (var file in files)
                {
                    builder.AddContent(11, Templates.Template, file);
                }
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Raises FileSelected, then posts each file within MaxFileSize and AllowedExtensions.
        /// </summary>
        private async Task OnChange(InputFileChangeEventArgs e)
        {
            var chosen = e.GetMultipleFiles(e.FileCount);
            files = chosen.Select(f => new FileInfo { Name = f.Name, Size = f.Size }).ToList();
            await (Events?.FileSelected ?? default).InvokeAsync(new SelectedEventArgs { FilesData = files });

            foreach (var file in chosen.Where(f => f.Size <= MaxFileSize && IsAllowed(f.Name)))
            {
                await PostAsync(file);
            }
        }

        private bool IsAllowed(string name) => string.IsNullOrWhiteSpace(AllowedExtensions)
            || AllowedExtensions.Split(',').Any(e => e.Trim().Equals(Path.GetExtension(name), StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Posts one file, raising Progressing as its bytes are read, then Success on a success
        /// answer, or OnFailure on another answer or when the post itself fails.
        /// </summary>
        private async Task PostAsync(IBrowserFile file)
        {
            if (string.IsNullOrEmpty(AsyncSettings?.SaveUrl))
            {
                return;
            }

            var progressing = Events?.Progressing ?? default;
            var stream = new ProgressStream(file.OpenReadStream(file.Size), loaded => InvokeAsync(() => progressing.InvokeAsync(
                new ProgressEventArgs { LengthComputable = true, Loaded = loaded, Total = file.Size })));
            var part = new StreamContent(stream);
            if (!string.IsNullOrEmpty(file.ContentType))
            {
                part.Headers.ContentType = new MediaTypeHeaderValue(file.ContentType);
            }
            using var content = new MultipartFormDataContent { { part, ID, file.Name } };

            HttpResponseMessage? response = null;
            try
            {
                response = await Http.PostAsync(AsyncSettings.SaveUrl, content);
            }
            catch (HttpRequestException)
            {
                // No answer came (no connection): a failure, as a failure answer is.
            }
            using var answer = response;
            if (answer == null || !answer.IsSuccessStatusCode)
            {
                await (Events?.OnFailure ?? default).InvokeAsync(new FailureEventArgs());
            }
            else
            {
                var headers = answer.Headers.Concat(answer.Content.Headers)
                    .Select(h => $"{h.Key}: {string.Join(", ", h.Value)}");
                await (Events?.Success ?? default).InvokeAsync(new SuccessEventArgs
                {
                    Response = new ResponseEventArgs { Headers = string.Join("\n", headers) }
                });
            }
        }
    }
}
