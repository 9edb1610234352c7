/*
 * Renders PrivezoUpload with a 1024-byte limit and .txt and .png allowed, and feeds it files
 * through bUnit's InputFile support. One test posts to the in-process server and reads the saved
 * file back by the URL handed out. The other two check the size warning and a 500 answer. Each of
 * those expects a toast through the script runtime, no URL, and a closed dialog.
 */
using System.Net;
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using NFTMarket.Customer.Web.Client.Razor.Components;
using Xunit;

namespace NFTMarket.Customer.Web.Client.Tests
{
    /// <summary>
    /// Job 8: PrivezoUpload on the uploader stand-in, posting to the server's api/uploader/savetemp.
    /// </summary>
    public class UploadTests
    {
        [Fact]
        public async Task UploadedFileIsSavedAndItsBlobNameAndUrlHandedBack()
        {
            using var server = new MarketServerHost();
            using var ctx = server.Context();
            string? name = null, url = null;
            var upload = RenderUpload(ctx, n => name = n, u => url = u);

            // The upload runs asynchronously, so the test waits until the URL callback has fired.
            upload.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("hello market", "note.txt"));

            upload.WaitForAssertion(() => Assert.NotNull(url), TimeSpan.FromSeconds(5));
            Assert.EndsWith(".txt", name);
            // The URL is built from the saved blob name, which keeps the .txt extension.
            Assert.Equal($"/api/uploader/temp/{name}", url);
            // Reading the URL back from the server shows the content was stored, not only that the
            // callbacks were raised.
            Assert.Equal("hello market", await server.Client().GetStringAsync(url));
            // Without the show class, the dialog is closed.
            Assert.DoesNotContain("show", upload.Find(".modal--file-upload").ClassName);
        }

        [Fact]
        public void FileOverTheMaxSizeShowsTheWarningAndIsNotUploaded()
        {
            using var server = new MarketServerHost();
            using var ctx = server.Context();
            string? url = null;
            var upload = RenderUpload(ctx, _ => { }, u => url = u);

            // 2000 bytes is over the 1024-byte limit. The warning states that limit as 1 KB.
            upload.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText(new string('x', 2000), "big.txt"));

            upload.WaitForAssertion(() => Assert.Equal(
                new object[] { "warningToast", "File size exceeds limit of 1 KB" },
                ctx.JSInterop.VerifyInvoke("Privezo.ComponentsProcessor.ShowToast").Arguments), TimeSpan.FromSeconds(5));
            Assert.DoesNotContain("show", upload.Find(".modal--file-upload").ClassName);
            Assert.Null(url);
        }

        [Fact]
        public void FailedUploadClosesTheDialogWithAnError()
        {
            // Every request gets a 500 answer, so the save fails after the file is read.
            using var ctx = TestHost.Create(new HttpClient(new StatusHandler(HttpStatusCode.InternalServerError)) { BaseAddress = new Uri("http://localhost/") });
            string? url = null;
            var upload = RenderUpload(ctx, _ => { }, u => url = u);

            upload.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("hello market", "note.txt"));

            upload.WaitForAssertion(() => Assert.Equal(
                new object[] { "errorToast", "Unable to save your file" },
                ctx.JSInterop.VerifyInvoke("Privezo.ComponentsProcessor.ShowToast").Arguments), TimeSpan.FromSeconds(5));
            Assert.DoesNotContain("show", upload.Find(".modal--file-upload").ClassName);
            Assert.Null(url);
        }

        /// <summary>
        /// Name and URL start empty, and new values arrive only through the Changed callbacks, as
        /// with two-way binding. Each render gets a fresh tracker list.
        /// </summary>
        private static IRenderedComponent<PrivezoUpload> RenderUpload(BunitContext ctx, Action<string> onName, Action<string> onUrl)
            => ctx.Render<PrivezoUpload>(p => p
                .Add(x => x.MaxFileSize, 1024)
                .Add(x => x.AllowedExtensions, ".txt,.png")
                .Add(x => x.SavedFilesTracker, new List<string>())
                .Add(x => x.SavedBlobName, "")
                .Add(x => x.SavedBlobNameChanged, onName)
                .Add(x => x.SavedBlobUrl, "")
                .Add(x => x.SavedBlobUrlChanged, onUrl));
    }
}
