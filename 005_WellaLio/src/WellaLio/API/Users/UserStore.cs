using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace WellaLio.API.Users
{
    /// <summary>
    /// The users of the API configuration's authentication section.
    /// </summary>
    public sealed class UserStoreOptions
    {
        public User[] Users { get; set; } = Array.Empty<User>();
    }

    public sealed class UserStore : IUserStore
    {
        private readonly IOptionsMonitor<UserStoreOptions> _options;

        public UserStore(IOptionsMonitor<UserStoreOptions> options)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
        }

        public Task<User?> FindByUserNameAsync(string userName, CancellationToken cancellationToken = default)
        {
            // User names match case-sensitively, and with duplicates the first user wins.
            // CurrentValue reflects the users after any reload.
            var user = _options.CurrentValue.Users.FirstOrDefault(i => StringComparer.Ordinal.Equals(i.UserName, userName));
            return Task.FromResult<User?>(user);
        }
    }
}
