/*
 * Holds a user name and an optional password. Only the two-argument constructor checks the user
 * name, through Guard.IsNotWhiteSpace, while the parameterless constructor and the setters accept
 * any value.
 */
using CommunityToolkit.Diagnostics;
using System;

namespace CyroRex.Expose.Net.Client;

public sealed class UserCredentials
{
    public UserCredentials()
    {
    }

    public UserCredentials(string userName, string? password)
    {
        Guard.IsNotWhiteSpace(userName, nameof(userName));

        UserName = userName;
        Password = password;
    }

    public string UserName { get; set; } = String.Empty;
    public string? Password { get; set; }
}
