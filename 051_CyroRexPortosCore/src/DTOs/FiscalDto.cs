/*
 * Converts a fiscal device record between its transfer form and the Fiscal model. It turns the
 * settings dictionary into FiscalSettings and back, and carries the object version across with
 * SetVersionFrom in one direction and GetVersion plus SetVersion in the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class FiscalDto : VersionableObjectDto
    {
        [Key]
        public string Name { get; set; }

        public bool IsActive { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// This string is a value of the record itself and is separate from the integer object
        /// version that GetVersion and SetVersion handle.
        /// </summary>
        public string Version { get; set; }

        public string DKP { get; set; }

        public Dictionary<string, string> Settings { get; set; }

        public Fiscal ToModel()
        {
            // Settings are passed to IfNotNull with the FiscalSettings constructor before the
            // model is built.
            var settings = Settings.IfNotNull(
                (s) => new FiscalSettings(s));
            var model = new Fiscal
            {
                IsActive = IsActive,
                Name = Name,
                Type = Type,
                Version = Version,
                DKP = DKP,
                Settings = settings
            };
            model.SetVersionFrom(this);
            return model;
        }

        public static FiscalDto Create(Fiscal fiscal)
        {
            if (fiscal == null)
            {
                throw new ArgumentNullException(nameof(fiscal));
            }

            int version = fiscal.GetVersion();
            // Settings that are null on the model stay null in the DTO.
            var settings = fiscal.Settings?.ToDictionary();
            var dto = new FiscalDto
            {
                IsActive = fiscal.IsActive,
                Name = fiscal.Name,
                Type = fiscal.Type,
                Version = fiscal.Version,
                DKP = fiscal.DKP,
                Settings = settings
            };
            dto.SetVersion(version);
            return dto;
        }
    }
}
