/*
 * User holds one account's id, name parts and access type as plain properties, with IsAdmin
 * derived from AccessType.
 */
namespace GSImportController.Model
{
	public class User
	{
		private string userid;

		private string salutation;

		private string firstname;

		private string lastname;

		private string accesstype;

		public string UserId
		{
			get
			{
				return userid;
			}
			set
			{
				userid = value;
			}
		}

		public string Salutation
		{
			get
			{
				return salutation;
			}
			set
			{
				salutation = value;
			}
		}

		public string FirstName
		{
			get
			{
				return firstname;
			}
			set
			{
				firstname = value;
			}
		}

		public string LastName
		{
			get
			{
				return lastname;
			}
			set
			{
				lastname = value;
			}
		}

		public string AccessType
		{
			get
			{
				return accesstype;
			}
			set
			{
				accesstype = value;
			}
		}

		/// <summary>
		/// True only for the exact string "A". The comparison is ordinal and case-sensitive, so "a"
		/// or null gives false.
		/// </summary>
		public bool IsAdmin
		{
			get
			{
				return AccessType == "A";
			}
		}
	}
}
