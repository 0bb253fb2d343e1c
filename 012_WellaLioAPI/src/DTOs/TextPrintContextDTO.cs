/*
 * Request body for printing text, optionally on a given cash register.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class TextPrintContextDTO
    {
        [JsonProperty]
        public string Text { get; set; }

        [JsonProperty]
        public string CashRegisterCode { get; set; }


        /// <summary>
        /// Without a cash register code, the one-argument constructor is used.
        /// </summary>
        public TextPrintContext ToModel() =>
            CashRegisterCode is not null
                ? new TextPrintContext(Text, CashRegisterCode)
                : new TextPrintContext(Text);
    }
}
