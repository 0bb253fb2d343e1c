/*
 * Carries the name of the member being validated, settable at any time.
 */
namespace WellaLio.Core.Validation
{
	public sealed class ValidationContext
	{
		private string memberName;

		public ValidationContext()
		{ }

		public string MemberName
		{
			get
			{
				return this.memberName;
			}
			set
			{
				this.memberName = value;
			}
		}
	}
}
