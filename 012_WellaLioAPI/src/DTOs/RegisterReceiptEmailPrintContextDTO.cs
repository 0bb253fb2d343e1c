/*
 * Print context for emailing a registered receipt. ToModel turns the printer name and email
 * options into a RegisterReceiptPrintContext, with the options DTO mapping To, Subject and Body.
 */
using WellaLio.Core.Printing;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
  /// <summary>
  /// Register receipt email print context.
  /// </summary>
  public sealed class RegisterReceiptEmailPrintContextDTO : RegisterReceiptPrintContextDTO
  {
    #region Props

    /// <summary>
    /// Email printing options.
    /// </summary>
    [JsonProperty()]
    public RegisterReceiptEmailPrintContextOptionsDTO Options { get; set; }

    #endregion

    internal override RegisterReceiptPrintContext ToModel()
    {
      // Without options, default EmailPrintingOptions are used, so ToModel always gets an options
      // object.
      var options = Options?.ToPrintingOptions() ?? new EmailPrintingOptions();
      var printContext =
        new RegisterReceiptPrintContext((PrinterName)this.PrinterName, options);

      return printContext;
    }
  }

  /// <summary>
  /// Register receipt email print context options.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public sealed class RegisterReceiptEmailPrintContextOptionsDTO
  {
    #region Props

    /// <summary>
    /// Json.NET enforces only presence here; EmailAddress takes effect only where data annotation
    /// validation runs.
    /// </summary>
    [JsonProperty(Required = Required.Always)] [EmailAddress]
    public string To { get; set; }

    /// <summary>
    /// Required.Default lets Subject and Body be omitted or null.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public string Subject { get; set; }

    [JsonProperty(Required = Required.Default)]
    public string Body { get; set; }

    #endregion

    internal EmailPrintingOptions ToPrintingOptions()
    {
      return new EmailPrintingOptions
      {
        To = To,
        Subject = Subject,
        Body = Body
      };
    }
  }
}
