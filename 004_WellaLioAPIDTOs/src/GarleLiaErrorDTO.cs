using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

/// <summary>
/// Chyba garleLia.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class GarleLiaErrorDTO
{
    /// <summary>
    /// Vytvára novú inštanciu triedy <see cref="GarleLiaErrorDTO"/>.
    /// </summary>
    public GarleLiaErrorDTO()
    {
    }

    /// <summary>
    /// Vytvára novú inštanciu triedy <see cref="GarleLiaErrorDTO"/>.
    /// </summary>
    /// <param name="model">Modelová hodnota chyby garleLia.</param>
    public GarleLiaErrorDTO(GarleLiaError model)
    {
        // A null model is rejected up front rather than failing later on the property reads.
        if (model == null)
        {
            throw new ArgumentNullException(nameof(model));
        }

        // Code may be null in the model, which is why it is optional in the JSON while Message is
        // required.
        Message = model.Message;
        Code = model.Code;
    }

    /// <summary>
    /// Správa chyby.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public string Message { get; set; }

    /// <summary>
    /// Kód chyby.
    /// </summary>
    [JsonProperty]
    public int? Code { get; set; }

    public GarleLiaError ToGarleLiaError() => new(Message, Code);
}
