/*
 * Debounces an input-triggered check. Each Trigger call clears the status, cancels any pending
 * timer and starts a fresh 600 ms one. When that timer elapses, DoActionNeeded shows loading,
 * awaits OnActionNeeded and then clears loading, leaving IsValid as the callback left it.
 */
using System.Timers;
using Microsoft.AspNetCore.Components;

namespace NFTMarket.Customer.Web.Client.Razor.Components;
public partial class PrivezoLoadingInput : ComponentBase
{
    /// <summary>
    /// Holds at most one pending debounce timer; DisposeTimer unhooks and nulls it before any
    /// replacement.
    /// </summary>
    System.Timers.Timer? timerDebounce;

    [Parameter] public EventCallback OnActionNeeded { get; set; }
    [EditorRequired][Parameter] public bool IsLoading { get; set; }
    [EditorRequired][Parameter] public bool? IsValid { get; set; }
    [EditorRequired][Parameter] public string TextLoading { get; set; } = "Checking"; 
    [EditorRequired][Parameter] public string TextInvalid { get; set; } = "Taken";
    [EditorRequired][Parameter] public string TextValid { get; set; } = "Available";

    protected async void DoActionNeeded(object sender, EventArgs e) 
    {        
        // Disposing first makes each timer fire only once, since System.Timers.Timer repeats by
        // default.
        DisposeTimer();  
        await ToggleProcessing(true);       
        if (OnActionNeeded.HasDelegate)
        {
             await OnActionNeeded.InvokeAsync();
        }
        await ToggleProcessing(false);
    }
    public async Task Trigger()
    {
        IsValid = null;
        IsLoading = false;
        StateHasChanged();
        await Task.Yield();
        DisposeTimer();
        // Example: calls at 0 ms and 400 ms dispose the first timer, so OnActionNeeded runs once,
        // at about 1000 ms.
        timerDebounce = new System.Timers.Timer(TimeSpan.FromMilliseconds(600).TotalMilliseconds); 
        timerDebounce.Elapsed += DoActionNeeded!; 
        timerDebounce.Enabled = true;
        timerDebounce.Start();
    }
    private void DisposeTimer()
    {
        if (timerDebounce != null)
        {
            timerDebounce.Enabled = false;
            timerDebounce.Elapsed -= DoActionNeeded!;
            timerDebounce.Dispose();
            timerDebounce = null;
        }
    }
     public async Task ToggleProcessing(bool isProcessing)
    {
        if (isProcessing) 
        {
            IsValid = null;
        }
        IsLoading = isProcessing;
        StateHasChanged();
        await Task.Yield(); 
    }    
}
