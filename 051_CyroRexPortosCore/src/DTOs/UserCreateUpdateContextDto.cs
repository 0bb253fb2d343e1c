/*
 * Carries the fields for creating or updating a user, including both password entries and the
 * device list, and copies them one to one into and out of UserCreateUpdateContext. Devices are
 * mapped element by element through UserDeviceDto in each direction, so both directions need a
 * non-null device list.
 */
using System.Collections.Generic;
using System.Linq;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public sealed class UserCreateUpdateContextDto
    {
        public string Id { get; set; }
        public bool IsActive { get; set; }
        public bool IsVirtual { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string FeatureName { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public List<UserDeviceDto> Devices { get; set; }

        /// <summary>
        /// Starting Devices as an empty list lets ToModel run on a freshly built DTO, and the names
        /// begin empty rather than null.
        /// </summary>
        public UserCreateUpdateContextDto()
        {
            Devices = new List<UserDeviceDto>();
            UserName = string.Empty;
            Name = string.Empty;
        }

        /// <summary>
        /// Each device goes through UserDeviceDto.Create, which throws on a null element, and a
        /// null Devices list on the model makes Select throw.
        /// </summary>
        public static UserCreateUpdateContextDto Create(UserCreateUpdateContext model) => new()
        {
            Id = model.Id,
            IsActive = model.IsActive,
            IsVirtual = model.IsVirtual,
            Name = model.Name,
            UserName = model.UserName,
            FeatureName = model.FeatureName,
            Password = model.Password,
            ConfirmPassword = model.ConfirmPassword,
            Devices = model.Devices.Select(UserDeviceDto.Create).ToList(),
        };

        /// <summary>
        /// Devices must be non-null here, or Select throws.
        /// </summary>
        public UserCreateUpdateContext ToModel() => new()
        {
            Id = Id,
            IsActive = IsActive,
            IsVirtual = IsVirtual,
            Name = Name,
            UserName = UserName,
            FeatureName = FeatureName,
            Password = Password,
            ConfirmPassword = ConfirmPassword,
            Devices = Devices.Select(i => i.ToModel()).ToList(),
        };
    }
}
