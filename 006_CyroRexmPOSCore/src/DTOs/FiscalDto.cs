/*
 * Maps a Fiscal model and a versioned DTO keyed by Name, with settings as a string dictionary that
 * the model wraps in FiscalSettings. ToModel wraps the settings first, assigns the fields inside
 * BeginInit/EndInit and copies the version before EndInit. Create reads the version up front and
 * applies it after building the DTO.
 */
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.mPOS.Core.DTOs
{
    public class FiscalDto : VersionableObjectDto
    {
        [Key]
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// This Version string is copied as plain data and is separate from the object version
        /// handled through SetVersionFrom, GetVersion and SetVersion.
        /// </summary>
        public string Version { get; set; }
        public string DKP { get; set;  }
        public Dictionary<string, string> Settings { get; set; }

        public Fiscal ToModel()
        {
            var settings = Settings.IfNotNull(s => new FiscalSettings(s));

            var model = new Fiscal();

            model.BeginInit();

            model.IsActive = IsActive;
            model.Name = Name;
            model.Type = Type;
            model.Version = Version;
            model.DKP = DKP;
            model.Settings = settings;

            model.SetVersionFrom(this);
            model.EndInit();

            return model;
        }

        public static FiscalDto Create(Fiscal fiscal)
        {
            if (fiscal == null) throw new ArgumentNullException(nameof(fiscal));

            var version = fiscal.GetVersion();
            // Null settings stay null.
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
