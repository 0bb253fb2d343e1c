/*
 * Transfers a user's display name, user name and feature name to and from UserInfo.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class UserInfoDto
    {
        public string Name { get; set; }
        public string UserName { get; set; }
        public string FeatureName { get; set; }

        public UserInfo ToModel() => new(Name, UserName, FeatureName);

        /// <summary>
        /// Lets callers map an optional user without a null check: null in gives null out.
        /// </summary>
        public static UserInfoDto? CreateOrNull(UserInfo? model)
        {
            return model is not null ? Create(model) : null;
        }

        public static UserInfoDto Create(UserInfo model) => new()
        {
            Name = model.Name,
            UserName = model.UserName,
            FeatureName = model.FeatureName,
        };
    }
}
