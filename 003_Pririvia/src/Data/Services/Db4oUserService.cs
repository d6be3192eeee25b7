/*
 * Reads and writes User and SecurityRing objects in the db4o container inherited from
 * Db4oBaseService, through DbContainer and Log. Lookups constrain a query by type and by stored
 * field name, then return the first match or null. List methods gather every match into an
 * ArrayList. Each save or delete commits at once, and any exception is logged rather than thrown,
 * so callers get no failure signal.
 */
using System;
using System.Collections;
using com.db4o.query;
using Pririvia.Framework.Security;
using Pririvia.Framework.Logging;
using PriorityEnumeration = Pririvia.Framework.Logging.PriorityEnumeration;
using Pririvia.Business;

namespace Pririvia.Data.Services
{
	public class Db4oUserService  : Db4oBaseService
	{		
		public Db4oUserService(string databaseFile) : base(databaseFile)
		{						
		}

		public User GetUserByName(string username)
		{
			User user = null;
			// load user by username
			Query query = DbContainer.Query();
			query.Constrain(typeof(User));
			// These strings must match the stored field names of User, and the compiler does not
			// check them.
			query.Descend("_Name").Constrain(username);
			com.db4o.ObjectSet results = query.Execute();
			if (results.HasNext())
			{
				user = results.Next() as User;
			}
		
			return user;
		}

		public User GetUser(string username, string password)
		{
			User user = null;
			// load user by username
			Query query = DbContainer.Query();
			query.Constrain(typeof(User));
			query.Descend("_Name").Constrain(username);
			com.db4o.ObjectSet results = query.Execute();
			if (results.HasNext())
			{
				user = results.Next() as User;
				// The password is compared after loading by name, so a wrong password and an
				// unknown name both return null but log different warnings.
				if (user.Password != password) // incorrect password
				{
					user = null;
					Log("Password not valid for user [" + username + "].", PriorityEnumeration.WARN);
				}
			}
			else
			{
				Log("Failed to find user [" + username + "].", PriorityEnumeration.WARN);
			}

			return user;
		}

		public User GetUser(string taxId)
		{
			User user = null;
			// load user by tax id
			Query query = DbContainer.Query();
			query.Constrain(typeof(User));
			query.Descend("_TaxId").Constrain(taxId);
			com.db4o.ObjectSet results = query.Execute();
			if (results.HasNext())
			{
				user = results.Next() as User;		
			}
			else
			{
				Log("Failed to find user for taxId [" + taxId + "].", PriorityEnumeration.WARN);
			}

			return user;
		}

		public void SetRing(SecurityRing ring)
		{
			try
			{
				// Set stores a new object or updates one the container already holds, and Commit
				// makes the change durable.
				DbContainer.Set(ring);
				DbContainer.Commit();
			}
			catch(Exception e)
			{
				Log(e.Message, PriorityEnumeration.ERROR);
			}
		}

		public ArrayList GetRingList()
		{
			ArrayList rings = new ArrayList();
			// load all rings
			Query query = DbContainer.Query();
			query.Constrain(typeof(SecurityRing));
			// Id greater than -1 keeps rings with Id 0 or above, so a ring with Id -1 or lower is
			// left out.
			query.Descend("_Id").Constrain(-1).Greater();
			com.db4o.ObjectSet results = query.Execute();
			while (results.HasNext())
			{
				rings.Add(results.Next());
			}

			return rings;
		}

		public void DeleteRing(SecurityRing ring)
		{
			try
			{
				DbContainer.Delete(ring);
				DbContainer.Commit();
			}
			catch(Exception e)
			{
				Log(e.Message, PriorityEnumeration.ERROR);
			}
		}

		public void SetUser(User user)
		{
			try
			{
				DbContainer.Set(user);
				DbContainer.Commit();
			}
			catch(Exception e)
			{
				Log(e.Message, PriorityEnumeration.ERROR);
			}
		}

		public ArrayList GetUserList()
		{
			ArrayList users = new ArrayList();
			// load all users
			Query query = DbContainer.Query();
			// There is no field constraint here, so every stored User is returned, and an empty
			// database yields an empty list, not null.
			query.Constrain(typeof(User));
			com.db4o.ObjectSet results = query.Execute();
			while (results.HasNext())
				users.Add(results.Next());

			return users;
		}

		public void DeleteUser(User user)
		{
			try
			{
				DbContainer.Delete(user);
				DbContainer.Commit();
			}
			catch(Exception e)
			{
				Log(e.Message, PriorityEnumeration.ERROR);
			}
		}
	}
}
