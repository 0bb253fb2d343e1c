/*
 * Registers user storage and password hashing. UserStoreOptions are filled from the API
 * configuration's authentication user list, with each entry mapped to a User built from its user
 * name and password. The store, the manager and the password hasher are registered as singletons.
 */
using WellaLio.API.Configuration;
using WellaLio.API.Users;
using Microsoft.AspNetCore.Identity;

// ReSharper disable once CheckNamespace
namespace Microsoft.Extensions.DependencyInjection;

public static class UserServiceCollectionExtensions
{
    public static IServiceCollection AddUsers(this IServiceCollection self)
    {
        self.AddOptions<UserStoreOptions>()
            .DependsOnApiConfiguration((configuration, options) =>
            {
                options.Users = configuration.Authentication.Users
                    .Select(i => new User(i.UserName, i.Password))
                    .ToArray();
            });

        self.AddSingleton<PasswordHasher<User>>();
        self.Configure<PasswordHasherOptions>(opts =>
        {
            opts.CompatibilityMode = PasswordHasherCompatibilityMode.IdentityV3;
            // New hashes use the IdentityV3 format with 10000 iterations.
            opts.IterationCount = 10000;
        });

        self.AddSingleton<IUserStore, UserStore>();
        self.AddSingleton<UserManager>();

        return self;
    }
}
