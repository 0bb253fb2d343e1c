/*
 * Mutable fiscal record identified by Name and validated by one shared FiscalValidator. DeepClone
 * copies the scalar fields, clones Settings and copies the version, while IFiscal sees the
 * settings only as IReadOnlySettings.
 */
using CyroRex.Data;
using CyroRex.Validation;
using CyroRex.Portos.Core.Validators;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.Portos.Core.Models
{
    public sealed class Fiscal : VersionableResource, IFiscal, IDeepCloneable<Fiscal>
    {
        private static readonly FiscalValidator validator = new FiscalValidator();

        public Fiscal() : base("fiscals", validator) { }

        public bool IsActive { get; set; }
        [Key]
        public string Name { get; set; }
        public string Type { get; set; }
        public string Version { get; set; }
        public string DKP { get; set; }
        public FiscalSettings Settings { get; set; }
        Interfaces.IReadOnlySettings IFiscal.Settings => Settings;

        public override string GetId()
        {
            return Name;
        }

        public Fiscal DeepClone()
        {
            // Settings must be set before cloning, because DeepClone is called on it without a
            // null check.
            var settings = Settings.DeepClone();

            var fiscal = new Fiscal
            {
                IsActive = IsActive,
                Name = Name,
                Type = Type,
                Version = Version,
                DKP = DKP,
                Settings = settings
            };

            // Carries the version over so the clone matches the source's version.
            fiscal.SetVersionFrom(this);

            return fiscal;
        }
        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
