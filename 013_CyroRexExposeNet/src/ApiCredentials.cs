/*
 * Holds a public and private key pair; both setters turn null into an empty string, so the getters
 * never return null.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net;

public class ApiCredentials
{
    private string _publicKey = string.Empty;
    private string _privateKey = string.Empty;

    public ApiCredentials() { }

    /// <summary>
    /// Goes through the property setters, so null arguments are stored as empty strings.
    /// </summary>
    public ApiCredentials(string publicKey, string privateKey)
    {
        this.PublicKey = publicKey;
        this.PrivateKey = privateKey;
    }

    public string PublicKey
    {
        get => this._publicKey;
        [param: AllowNull]
        set => this._publicKey = value ?? string.Empty;
    }

    public string PrivateKey
    {
        get => this._privateKey;
        [param: AllowNull]
        set => this._privateKey = value ?? string.Empty;
    }
}
