/*
 * Wraps a hidden single-file uploader and a progress dialog. DoClick clicks the hidden wrapper
 * through the components processor, and files can also be dropped on DropArea. The uploader posts
 * the file to a temporary save URL and reports back through four handlers. FileSelected checks the
 * size and opens the dialog. UploadProgressing updates the percentage. SuccessHandler reads a
 * FileUploaded response header carrying base64 JSON, publishes the blob URL and name and appends
 * the blob to the tracker through the two-way binding callbacks. FileSelected and both result
 * handlers use ModalUploading, which is set by a reference capture during rendering.
 */
using System.Text.Json;
using Blazored.LocalStorage;
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using NFTMarket.Customer.Web.Client.Business.Models;
using NFTMarket.Customer.Web.Client.Business.Processors;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using NFTMarket.Customer.Web.Client.Razor.Processors;
using NFTMarket.Customer.Web.Shared.Models.Api;
using Syncfusion.Blazor.Inputs;

namespace NFTMarket.Customer.Web.Client.Razor.Components;

public class PrivezoUpload : ComponentBase
{
    [Inject] protected ILocalStorageService LocalStorage { get; set; } = default!;
    [Inject] protected IComponentsProcessor ComponentsProc { get; set; } = default!;
    
    [Parameter, EditorRequired] 
    public long MaxFileSize { get; set; } = 30 * 1024 * 1024; // Default 30MB
    
    [Parameter, EditorRequired] 
    public string AllowedExtensions { get; set; } = default!;

    [Parameter, EditorRequired] 
    public List<string> SavedFilesTracker { get; set; } = default!;
    
    [Parameter] 
    public EventCallback<List<string>> SavedFilesTrackerChanged { get; set; }
    
    [Parameter, EditorRequired] 
    public string SavedBlobName { get; set; } = default!;
    
    [Parameter]
    public EventCallback<string> SavedBlobNameChanged { get; set; }
    
    [Parameter, EditorRequired] 
    public string SavedBlobUrl { get; set; } = default!;
    
    [Parameter] 
    public EventCallback<string> SavedBlobUrlChanged { get; set; }
    
    [Parameter]
    public string DropArea { get; set; } = default!;

    #region -- Properties --
    /// <summary>
    /// Percentage from 0 to 100, shown rounded with N0 in the dialog.
    /// </summary>
    public decimal FileProgress { get; set; }
    public ElementReference divUploadCover { get; set; }
    public PrivezoModalBare ModalUploading { get; set; }
    #endregion

    #region UploadMethod

        private async Task UploadProgressing(ProgressEventArgs arg)
        {
            // When the total length is unknown, FileProgress keeps its last value.
            if (arg.LengthComputable)
            {
                decimal uploadedBytes = arg.Loaded;
                decimal totalBytes = arg.Total;
                
                // Guards the division. For example, 5,242,880 of 20,971,520 bytes gives 25, shown
                // as "25%".
                if (uploadedBytes == decimal.Zero || totalBytes == decimal.Zero)
                {
                    FileProgress = decimal.Zero;
                    return;
                }

                FileProgress = (uploadedBytes / totalBytes) * 100;
            }
        }
        
        private async Task FileSelected(SelectedEventArgs arg)
        {
            // Only the first file is checked, since Multiple is false. Humanizer formats the
            // limit, so the default reads as 30 MB. Returning here leaves the dialog closed.
            if (arg.FilesData[0].Size > MaxFileSize)
            {
                await ComponentsProc.ShowToast(ToastType.Warning, $"File size exceeds limit of {MaxFileSize.Bytes()}");
                return;
            }
            
            // Reset so that the dialog does not start at the previous upload's percentage.
            FileProgress = 0;
            await ModalUploading.OpenModal();
        }

        private async Task SuccessHandler(SuccessEventArgs args)
        {
            try
            {
                if (args?.Response?.Headers != null)
                {
                    // The headers arrive as one string with one "name: value" pair per line.
                    var keyValues = args.Response.Headers.Split('\n');
                    if (keyValues != null && keyValues.Any())
                    {
                        foreach (var header in keyValues)
                        {
                            // Splits at the first ':' only; a line with no colon is no header.
                            var pair = header.Split(':', 2);
                            if (pair.Length < 2)
                            {
                                continue;
                            }
                            var key = pair[0];
                            var value = pair[1].Trim();
                            // Case-insensitive match, so "fileuploaded" also counts. The value is
                            // base64-encoded JSON: it is decoded and then deserialized into
                            // TempFileModel.
                            if (key.ToLower().Equals("FileUploaded".ToLower()))
                            {
                                var base64 = StringProcessor.Base64Decode(value);
                                var model = JsonSerializer.Deserialize<TempFileModel>(base64);
                                if (model != null)
                                {
                                    // Each value is set locally and then raised through its
                                    // Changed callback, so parent @bind- bindings update in the
                                    // order URL, blob name, tracker.
                                    SavedBlobUrl = model.Url;
                                    await SavedBlobUrlChanged.InvokeAsync(SavedBlobUrl);
                                    
                                    SavedBlobName = model.Blob;
                                    await SavedBlobNameChanged.InvokeAsync(SavedBlobName);

                                    // If the parent passed null, a new list is created, and that
                                    // list is what the parent receives back.
                                    SavedFilesTracker ??= new List<string>();
                                    SavedFilesTracker.Add(model.Blob);
                                    await SavedFilesTrackerChanged.InvokeAsync(SavedFilesTracker);
                                    
                                    // The return stops the header scan. The finally block still
                                    // closes the dialog.
                                    StateHasChanged();
                                    return;
                                }
                            
                                // The header was found, but its JSON gave no model.
                                await ComponentsProc.ShowToast(ToastType.Error, "Unable to save your file");
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in decoding, parsing or the parent callbacks ends in the same toast.
                // If no FileUploaded header is present, no toast is shown, but the dialog still
                // closes.
                await ComponentsProc.ShowToast(ToastType.Error, "Unable to save your file");
            }
            finally
            {
                // Runs on every path, including the early returns, so the dialog is closed after
                // each success event.
                await ModalUploading.CloseModal();
            }
        }

        /// <summary>
        /// The upload failed on the server or on the way: the dialog, which has no close button, is
        /// closed.
        /// </summary>
        private async Task FailureHandler(FailureEventArgs args)
        {
            await ComponentsProc.ShowToast(ToastType.Error, "Unable to save your file");
            await ModalUploading.CloseModal();
        }

        /// <summary>
        /// divUploadCover is captured during rendering, so this is meant to be called after the
        /// first render.
        /// </summary>
        public async Task DoClick()
        {
            await ComponentsProc.ClickUpload(divUploadCover);
        }
        #endregion

    #region Render methods

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // The uploader itself is hidden; users reach it through DoClick or the drop area.
            builder.AddAttribute(1, "class", "d-none");
            builder.AddElementReferenceCapture(2, element => divUploadCover = element);
            builder.OpenComponent<SfUploader>(3);
            builder.AddAttribute(4, "ID", "UploadFiles");
            builder.AddAttribute(5, "Multiple", false);
            // The uploader takes the size limit as a double.
            builder.AddAttribute(6, "MaxFileSize", (double)MaxFileSize);
            builder.AddAttribute(7, "AllowedExtensions", AllowedExtensions);
            builder.AddAttribute(8, "ShowFileList", false);
            builder.AddAttribute(9, "DropArea", DropArea);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(uploaderBuilder =>
            {
                uploaderBuilder.OpenComponent<UploaderAsyncSettings>(11);
                // A relative URL, resolved against the app's base address.
                uploaderBuilder.AddAttribute(12, "SaveUrl", "api/uploader/savetemp");
                uploaderBuilder.CloseComponent();
                uploaderBuilder.AddMarkupContent(13, "\n        ");
                uploaderBuilder.OpenComponent<UploaderEvents>(14);
                uploaderBuilder.AddAttribute(15, "FileSelected", EventCallback.Factory.Create<SelectedEventArgs>(this, FileSelected));
                uploaderBuilder.AddAttribute(16, "Progressing", EventCallback.Factory.Create<ProgressEventArgs>(this, UploadProgressing));
                uploaderBuilder.AddAttribute(17, "Success", EventCallback.Factory.Create<SuccessEventArgs>(this, SuccessHandler));
                uploaderBuilder.AddAttribute(17, "OnFailure", EventCallback.Factory.Create<FailureEventArgs>(this, FailureHandler));
                uploaderBuilder.CloseComponent();
                uploaderBuilder.AddMarkupContent(18, "\n        ");
                uploaderBuilder.OpenComponent<UploaderTemplates>(19);
                // An empty per-file template; with ShowFileList false, no file entries are drawn.
                uploaderBuilder.AddAttribute(20, "Template", (RenderFragment<Syncfusion.Blazor.Inputs.FileInfo>)(context => templateBuilder => { }));
                uploaderBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(21, "\n\n");
            builder.OpenComponent<PrivezoModalBare>(22);
            builder.AddAttribute(23, "Title", "Uploading");
            builder.AddAttribute(24, "AddCss", "modal--no-header modal--file-upload");
            builder.AddAttribute(25, "IsShowClose", false);
            builder.AddAttribute(26, "Body", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenElement(27, "div");
                bodyBuilder.AddAttribute(28, "class", "message");
                bodyBuilder.OpenElement(29, "div");
                bodyBuilder.AddAttribute(30, "class", "circle-loader-wrapper");
                bodyBuilder.AddMarkupContent(31, "<div class=\"circle-loader circle-loader--lg\"><svg class=\"circular\" viewBox=\"25 25 50 50\"><circle class=\"path\" cx=\"50\" cy=\"50\" r=\"20\" stroke-miterlimit=\"10\"></circle></svg>\n                   <div class=\"checkmark\"></div></div>\n                ");
                bodyBuilder.OpenElement(32, "div");
                bodyBuilder.AddAttribute(33, "class", "file-upload-progress-text");
                // EventCallbacks created with this as the receiver re-render the component after
                // each handler, so the progress text refreshes. N0 rounds, for example 33.33 to
                // "33".
                bodyBuilder.AddContent(34, FileProgress.ToString("N0"));
                bodyBuilder.AddMarkupContent(35, "<span>%</span>");
                bodyBuilder.CloseElement();
                bodyBuilder.CloseElement();
                bodyBuilder.AddMarkupContent(36, "\n            ");
                bodyBuilder.AddMarkupContent(37, "<div class=\"file-upload-title\">\n                Uploading file...\n            </div>");
                bodyBuilder.CloseElement();
            }));
            // This reference is used by FileSelected, SuccessHandler and FailureHandler to open
            // and close the dialog.
            builder.AddComponentReferenceCapture(38, component => ModalUploading = (PrivezoModalBare)component);
            builder.CloseComponent();
        }
        #endregion
    
}
