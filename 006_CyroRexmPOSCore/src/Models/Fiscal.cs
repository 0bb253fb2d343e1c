/*
 * Describes a fiscal device record keyed by Name, with a shared static validator, property setters
 * routed through SetValue and a deep clone that keeps the version.
 */
using System.ComponentModel.DataAnnotations;

using CyroRex.Data;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class Fiscal : VersionableModel<string>, IFiscal, IDeepCloneable<Fiscal>
	{
		private static readonly FiscalValidator validator = new FiscalValidator();

		#region Private fields

		bool isActive;
		string name;
		string type;
		string version;
		string dkp;

		FiscalSettings settings;

		#endregion


		#region Constructors

		public Fiscal() : base(validator) { }
		#endregion


		#region IFiscal Members

		public bool IsActive {
			get => isActive;
			set => SetValue(ref isActive, value);
		}

		[Key]
		public string Name {
			get => name;
			set => SetValue(ref name, value);
		}

		public string Type {
			get => type;
			set => SetValue(ref type, value);
		}

		public string Version {
			get => version;
			set => SetValue(ref version, value);
		}

		public string DKP {
			get => dkp;
			set => SetValue(ref dkp, value);
		}

		public FiscalSettings Settings {
			get => settings;
			set => SetValue(ref settings, value);
		}
		#endregion


		/// <summary>
		/// The [Key] Name doubles as the id, so renaming a Fiscal changes its identity.
		/// </summary>
		public override string GetId()
		{
			return Name;
		}

		#region IDeepCloneable<Fiscal> Members

		public Fiscal DeepClone()
		{
			// Settings is cloned so the copy gets its own object; a null Settings stays null.
			var settings = this.Settings?.DeepClone();
			var ver = GetVersion();

			// Fields are assigned directly, bypassing SetValue, and the version read above is
			// restored afterwards with SetVersion.
			var clone = new Fiscal {
				isActive = isActive,
				name = name,
				type = type,
				version = version,
				dkp = dkp,
				settings = settings
			};
			clone.SetVersion(ver);

			return clone;
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
		#endregion
	}
}
