// Stand-in for the sign-in service: a membership provider and a role provider whose users,
// passwords and roles are the attributes of their own entries in web.config. Only ValidateUser
// and GetRolesForUser do work; nothing can be changed through them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.Security;

namespace SignIn
{
	static class Entries
	{
		/// <summary>
		/// "name:value;name:value" as a dictionary.
		/// </summary>
		public static Dictionary<string, string> Read(NameValueCollection config, string attribute)
		{
			Dictionary<string, string> entries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string entry in (config[attribute] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int colon = entry.IndexOf(':');
				if (colon > 0)
					entries[entry.Substring(0, colon).Trim()] = entry.Substring(colon + 1);
			}
			config.Remove(attribute);
			return entries;
		}
	}

	/// <summary>
	/// &lt;add name="..." type="SignIn.ConfigMembershipProvider, SignIn" users="alice:secret;bob:pass" /&gt;
	/// </summary>
	public class ConfigMembershipProvider : MembershipProvider
	{
		Dictionary<string, string> passwords;

		public override void Initialize(string name, NameValueCollection config)
		{
			passwords = Entries.Read(config, "users");
			base.Initialize(name, config);
		}

		public override bool ValidateUser(string username, string password)
		{
			string stored;
			return username != null && passwords.TryGetValue(username, out stored) && stored == password;
		}

		public override string ApplicationName { get; set; }
		public override bool EnablePasswordReset { get { return false; } }
		public override bool EnablePasswordRetrieval { get { return false; } }
		public override int MaxInvalidPasswordAttempts { get { return 0; } }
		public override int MinRequiredNonAlphanumericCharacters { get { return 0; } }
		public override int MinRequiredPasswordLength { get { return 0; } }
		public override int PasswordAttemptWindow { get { return 0; } }
		public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Clear; } }
		public override string PasswordStrengthRegularExpression { get { return ""; } }
		public override bool RequiresQuestionAndAnswer { get { return false; } }
		public override bool RequiresUniqueEmail { get { return false; } }

		public override bool ChangePassword(string username, string oldPassword, string newPassword) { throw new NotSupportedException(); }
		public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
		public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status) { throw new NotSupportedException(); }
		public override bool DeleteUser(string username, bool deleteAllRelatedData) { throw new NotSupportedException(); }
		public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
		public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
		public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
		public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
		public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
		public override MembershipUser GetUser(string username, bool userIsOnline) { throw new NotSupportedException(); }
		public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) { throw new NotSupportedException(); }
		public override string GetUserNameByEmail(string email) { throw new NotSupportedException(); }
		public override string ResetPassword(string username, string answer) { throw new NotSupportedException(); }
		public override bool UnlockUser(string userName) { throw new NotSupportedException(); }
		public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }
	}

	/// <summary>
	/// &lt;add name="..." type="SignIn.ConfigRoleProvider, SignIn" roles="alice:Admin,Users;bob:Users" /&gt;
	/// </summary>
	public class ConfigRoleProvider : RoleProvider
	{
		Dictionary<string, string> roles;

		public override void Initialize(string name, NameValueCollection config)
		{
			roles = Entries.Read(config, "roles");
			base.Initialize(name, config);
		}

		public override string[] GetRolesForUser(string username)
		{
			string list;
			if (username == null || !roles.TryGetValue(username, out list))
				return new string[0];
			return list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}

		public override string ApplicationName { get; set; }

		public override void AddUsersToRoles(string[] usernames, string[] roleNames) { throw new NotSupportedException(); }
		public override void CreateRole(string roleName) { throw new NotSupportedException(); }
		public override bool DeleteRole(string roleName, bool throwOnPopulatedRole) { throw new NotSupportedException(); }
		public override string[] FindUsersInRole(string roleName, string usernameToMatch) { throw new NotSupportedException(); }
		public override string[] GetAllRoles() { throw new NotSupportedException(); }
		public override string[] GetUsersInRole(string roleName) { throw new NotSupportedException(); }
		public override bool IsUserInRole(string username, string roleName) { throw new NotSupportedException(); }
		public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames) { throw new NotSupportedException(); }
		public override bool RoleExists(string roleName) { throw new NotSupportedException(); }
	}
}
