/*
 * Maps a user profile with its devices between the UserProfile model and a versioned DTO, keyed by
 * user name. ToModel builds the profile inside BeginInit/EndInit and copies the version. Two
 * Create overloads start from either a User or a UserProfile. For a User, the password flag comes
 * from the stored hash; for a UserProfile, it is copied as it stands.
 */
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CyroRex.mPOS.Core.DTOs
{
    /// <summary>
    /// Versioned DTO whose identity, given by both the Key attribute and GetId, is the user name.
    /// </summary>
    public class UserProfileDto : VersionableModelDto
    {
        [Key]
        public string UserName { get; set; }

        public bool IsActive { get; set; }

        public string Name { get; set; }

        public List<UserDeviceDto> Devices { get; set; }

        public bool HasPassword { get; set; }

        public UserProfile ToModel()
        {
            // Devices become an array of models, or null when the DTO has no list.
            var devices = this.Devices?.Select(i => i.ToModel()).ToArray();

            var result = new UserProfile();

            result.BeginInit();

            result.IsActive = this.IsActive;
            result.UserName = this.UserName;
            result.Name = this.Name;
            result.Devices = devices;
            result.HasPassword = this.HasPassword;
            // The version is copied inside the init bracket, before EndInit.
            result.SetVersionFrom(this);

            result.EndInit();

            return result;
        }

        /// <summary>
        /// Throws for a null user. The DTO never carries the hash itself, only whether one exists.
        /// </summary>
        public static UserProfileDto Create(User user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            List<UserDeviceDto> devices = user.Devices?.Select(UserDeviceDto.Create).ToList();
            // For example, a null or empty PasswordHash gives false, and any non-empty hash gives
            // true.
            bool hasPassword = !string.IsNullOrEmpty(user.PasswordHash);

            var result = new UserProfileDto()
            {
                IsActive = user.IsActive,
                Name = user.Name,
                UserName = user.UserName,
                Devices = devices,
                HasPassword = hasPassword
            };

            // The version is taken from the user after the DTO is built.
            result.SetVersionFrom(user);

            return result;
        }

        /// <summary>
        /// Same mapping for a UserProfile, which already carries HasPassword.
        /// </summary>
        public static UserProfileDto Create(UserProfile user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            List<UserDeviceDto> devices = user.Devices?.Select(UserDeviceDto.Create).ToList();

            var result = new UserProfileDto()
            {
                IsActive = user.IsActive,
                Name = user.Name,
                UserName = user.UserName,
                Devices = devices,
                HasPassword = user.HasPassword
            };

            result.SetVersionFrom(user);

            return result;
        }

        /// <summary>
        /// GetId returns the user name, matching the Key attribute on UserName.
        /// </summary>
        public override object GetId()
        {
            return this.UserName;
        }
    }
}
