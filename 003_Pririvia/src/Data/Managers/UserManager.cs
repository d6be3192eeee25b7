namespace Pririvia.Data.Managers
{
	using System;
	using System.Data;
	using System.IO;
	using System.Xml.Serialization;

	using Pririvia.Business;
	using Pririvia.Data.Services;
	using Pririvia.Framework.Logging;
	using Pririvia.Framework.Security;

	/// <summary>
	/// Finds users and their rings through the user service of its kind.
	/// </summary>
	public class UserManager : BaseManager
	{
		public UserManager(ServiceTypeEnumeration serviceType) : base(serviceType)
		{
		}

		public UserManager(string strApplicationName, ServiceTypeEnumeration serviceType) : base(strApplicationName, serviceType)
		{
		}

		public UserManager(ServiceTypeEnumeration serviceType, string databaseFile) : base(serviceType, databaseFile)
		{
		}

		public UserManager(string strApplicationName, ServiceTypeEnumeration serviceType, string databaseFile) : base(strApplicationName, serviceType, databaseFile)
		{
		}

		protected override IDataService GetService()
		{
			IDataService service = null;
			switch (this.ServiceType)
			{
				case ServiceTypeEnumeration.Sql:
					service = new SqlUserService();
					break;
				case ServiceTypeEnumeration.Web:
					service = new WebUserService();
					break;
				case ServiceTypeEnumeration.Db4o:
					service = new Db4oUserService(this.DatabaseFile);
					break;
			}
			HookUpHandler(service);
			return service;
		}

		/// <summary>
		/// The user with this name and password, with his rings; null when there is none.
		/// </summary>
		public User GetUser(string username, string password)
		{
			LogMethod("GetUser() : begin");
			if (this.ServiceType == ServiceTypeEnumeration.Db4o)
			{
				return ((Db4oUserService)this.Service).GetUser(username, password);
			}
			User user = null;
			DataSet ds = ((IUserService)this.Service).GetUserProfile(username, password);
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				user = LoadUserProfile(ds, 0, true);
			}
			LogMethod("GetUser() : end");
			return user;
		}

		/// <summary>
		/// Builds the user of one row of a profile table (columns id, user_name, password, full_name,
		/// email, tax_id); with loadRings his user and system rings are read too.
		/// </summary>
		protected User LoadUserProfile(DataSet ds, int row, bool loadRings)
		{
			DataRow dr = ds.Tables[0].Rows[row];
			User user = new User(Convert.ToInt32(dr["id"]), Text(dr, "user_name"), Text(dr, "password"));
			user.FullName = Text(dr, "full_name");
			user.Email = Text(dr, "email");
			user.TaxId = Text(dr, "tax_id");
			if (loadRings)
			{
				AddRings(user, ((IUserService)this.Service).GetUserRings(user.Id));
				AddRings(user, ((IUserService)this.Service).GetUserSystemRings(user.Id));
			}
			return user;
		}

		private static string Text(DataRow dr, string column)
		{
			return dr.Table.Columns.Contains(column) && dr[column] != DBNull.Value ? ((string)dr[column]).Trim() : "";
		}

		/// <summary>
		/// Each row's ring_xml column holds a serialized SecurityRing.
		/// </summary>
		private void AddRings(User user, DataSet ds)
		{
			if (ds == null || ds.Tables.Count == 0 || !ds.Tables[0].Columns.Contains("ring_xml"))
			{
				return;
			}
			Type[] types = { typeof(SecurityToken), typeof(EappSecurityToken), typeof(WebSecurityToken), typeof(UmsSecurityToken) };
			XmlSerializer serializer = new XmlSerializer(typeof(SecurityRing), types);
			foreach (DataRow dr in ds.Tables[0].Rows)
			{
				try
				{
					user.KeyRing.Rings.Add((SecurityRing)serializer.Deserialize(new StringReader((string)dr["ring_xml"])));
				}
				catch (Exception ex)
				{
					Log("Failed to read a ring of user [" + user.Name + "]. " + ex.Message, PriorityEnumeration.ERROR);
				}
			}
		}
	}
}
