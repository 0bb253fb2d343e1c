namespace App.Receipts.Printing;

/// <summary>
/// A print plan for one context: it renders its content into a print document.
/// </summary>
internal interface PrintJob
{
    PrintDocument PrintRequests();
}
