/*
 * Converts users between the core User model and the document stored in MongoDB. Create copies a
 * User, its devices and its version into a new UserDto, and ToModel rebuilds a User from a stored
 * UserDto. UserName is both the [Key] and the value GetId returns, so it identifies the document.
 */
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CyroRex.mPOS.Data.MongoDB.DTOs
{
    public sealed class UserDto : VersionableModelDto
    {
        [Key]
        public string          UserName { get; set; }
        public bool            IsActive { get; set; }
        public string              Name { get; set; }
        public string      PasswordHash { get; set; }
        public string              Salt { get; set; }
        public List<UserDeviceDto> Devices { get; set; }

        public override object GetId()
        {
            return UserName;
        }

        public User ToModel()
        {
            // If Devices is null, the null-conditional chain skips Select, ToList and IfNotNull
            // entirely. The rebuilt user then gets a null device list, not an empty one.
            var devices = Devices?.Select(i => i.ToModel()).ToList().IfNotNull(i => new UserDeviceList(i));

            var user = new User(Salt, PasswordHash);
            user.BeginInit();
            user.IsActive = IsActive;
            user.Name = Name;
            user.UserName = UserName;
            user.Devices = devices;
            user.EndInit();
            user.SetVersionFrom(this);

            return user;
        }

        public static UserDto Create(User user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            var dto = new UserDto()
            {
                IsActive = user.IsActive,
                Name = user.Name,
                UserName = user.UserName,
                PasswordHash = user.PasswordHash,
                Salt = user.Salt,
                Devices = user.Devices?.Select(UserDeviceDto.Create).ToList()
            };
            dto.SetVersionFrom(user);

            return dto;
        }
    }
}
