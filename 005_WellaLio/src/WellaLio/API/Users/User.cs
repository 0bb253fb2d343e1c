namespace WellaLio.API.Users
{
    /// <summary>
    /// A user the API accepts, with the hash of its password (ASP.NET Core Identity's V3 format).
    /// </summary>
    public sealed class User
    {
        public User(string userName, string passwordHash)
        {
            UserName = userName ?? throw new System.ArgumentNullException(nameof(userName));
            PasswordHash = passwordHash;
        }

        public string UserName { get; }

        public string PasswordHash { get; }
    }
}
