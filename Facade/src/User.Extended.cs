/*
 * Extends the user model with persistence and account operations. Each method wraps this instance
 * in a new DataAccess.UserDAC. Update-style methods return true only when the data call reports
 * more than zero affected rows. SignIn, Load, PasswordRecovery and UserNameRecovery copy the
 * access object's fields back into this instance only on success, so a failed call leaves them
 * unchanged by Clone.
 */
using System;
using System.Data;
using welvario.logger;

namespace Facade
{
	[Serializable]
	public class User : Model.UserInfo
	{
		public User()
		{
		}

		public User(Model.UserInfo info)
		{
			Clone(info);
		}

		public User(string username, string password)
			: base(username, password)
		{
		}

		public string Add()
		{
			var dataAccess = new DataAccess.UserDAC(this);

			var l_Message = dataAccess.InsertOne();

			// Copies the identifier held by the access object after the insert onto this instance,
			// so later calls made on this instance carry it.
			UserId = dataAccess.UserId;

			return l_Message;
		}

		public bool Modify()
		{
			if (new DataAccess.UserDAC(this).UpdateOne() > 0)
				return true;

			return false;
		}

		public bool Remove()
		{
			if (new DataAccess.UserDAC(this).DeleteOne() > 0)
				return true;

			return false;
		}

		/// <summary>
		/// Finds a match through SelectOne, whereas Load uses SelectOneById; both replace this
		/// instance's fields only when a match is found.
		/// </summary>
		public bool SignIn()
		{
			var dataAccess = new DataAccess.UserDAC(this);

			if (dataAccess.SelectOne())
			{
				Clone(dataAccess);
				return true;
			}

			return false;
		}

		public bool Load()
		{
			var dataAccess = new DataAccess.UserDAC(this);

			if (dataAccess.SelectOneById())
			{
				Clone(dataAccess);
				return true;
			}

			return false;
		}
		public bool SignOut()
		{
			try
			{
				return true;
			}
			catch (Exception ex)
			{
				LoggerAsync.Current.LogError(ex);
				return false;
			}
		}

		public DataSet LoadAll()
		{
			return new DataAccess.UserDAC(this).SelectAll();
		}


		public bool ModifyPassword()
		{
			if (new DataAccess.UserDAC(this).ChangePassword() > 0)
				return true;

			return false;
		}

		public bool PasswordRecovery()
		{
			var l_DataAccess = new DataAccess.UserDAC(this);

			if (l_DataAccess.PasswordRecovery())
			{
				Clone(l_DataAccess);
				return true;
			}

			return false;
		}

		public bool UserNameRecovery()
		{
			var l_DataAccess = new DataAccess.UserDAC(this);

			if (l_DataAccess.UserNameRecovery())
			{
				Clone(l_DataAccess);
				return true;
			}

			return false;
		}

		public bool ModifyUserNamePassword()
		{
			if (new DataAccess.UserDAC(this).ChangeUserNamePassword() > 0)
				return true;

			return false;
		}

		public bool ModifyUserName()
		{
			if (new DataAccess.UserDAC(this).ChangeUserName() > 0)
				return true;

			return false;
		}
	}
}
