/*
 * Carries a stored user profile, keyed by Id and versioned through VersionableModelDto, and
 * converts it to UserProfile or builds it from either a User or a UserProfile. Devices are mapped
 * one by one through UserDeviceDto in each direction, and the version number is copied over on
 * every conversion. Password data never enters the DTO; only whether a password exists does.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

using Newtonsoft.Json;

using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    /// <summary>
    /// GetId returns Id, which is also the [Key] for storage.
    /// </summary>
    public class UserProfileDto : VersionableModelDto
    {
        [Key]
        public string Id { get; set; }

        public bool IsActive { get; set; }

        public bool IsVirtual { get; set; }

        public string UserName { get; set; }

        public string FeatureName { get; set; }

        public string Name { get; set; }

        public List<UserDeviceDto>? Devices { get; set; }

        public bool HasPassword { get; set; }


        /// <summary>
        /// When Devices is null the ?. skips the whole chain, IfNotNull included, so the model gets
        /// null devices rather than an empty UserDeviceList.
        /// </summary>
        public UserProfile ToModel()
        {
            UserDeviceList? devices = Devices
                ?.Select(i => i.ToModel())
                .IfNotNull(i => new UserDeviceList(i));

            return new UserProfile
            {
                Id = Id,
                IsActive = IsActive,
                IsVirtual = IsVirtual,
                UserName = UserName,
                FeatureName = FeatureName,
                Name = Name,
                Devices = devices,
                HasPassword = HasPassword,
            }.SetVersionFrom(this);
        }

        /// <summary>
        /// HasPassword is true only for a non-empty PasswordHash: null or "" both give false, and
        /// the hash itself is not copied.
        /// </summary>
        public static UserProfileDto Create(User user)
        {
            if (user == null)
            {
                throw new System.ArgumentNullException(nameof(user));
            }

            var devices = user.Devices?.Select(UserDeviceDto.Create).ToList();
            bool hasPassword = !string.IsNullOrEmpty(user.PasswordHash);

            UserProfileDto model = new()
            {
                Id = user.Id,
                IsActive = user.IsActive,
                IsVirtual = user.IsVirtual,
                Name = user.Name,
                UserName = user.UserName,
                FeatureName = user.FeatureName,
                Devices = devices,
                HasPassword = hasPassword,
            };

            model.SetVersionFrom(user);

            return model;
        }

        /// <summary>
        /// Unlike the User overload, HasPassword is copied directly from the profile.
        /// </summary>
        public static UserProfileDto Create(UserProfile user)
        {
            if (user == (UserProfile)null)
            {
                throw new System.ArgumentNullException(nameof(user));
            }

            var devices = user.Devices?.Select(UserDeviceDto.Create).ToList();

            UserProfileDto model = new()
            {
                Id = user.Id,
                IsActive = user.IsActive,
                IsVirtual = user.IsVirtual,
                Name = user.Name,
                UserName = user.UserName,
                FeatureName = user.FeatureName,
                Devices = devices,
                HasPassword = user.HasPassword,
            };

            model.SetVersionFrom(user);

            return model;
        }

        public override object GetId() => Id;
    }
}
