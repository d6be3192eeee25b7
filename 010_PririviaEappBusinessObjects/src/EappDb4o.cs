using System;
using com.db4o;
using com.db4o.config;
using com.db4o.query;
using System.Collections;
using System.Reflection;
using Pririvia.Data.Services;
using System.IO;
using eAppExternalLib;
namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// Summary description for EappDB4o.
	/// </summary>
	public class EappDb4o : Db4oBaseService
	{
		#region Public Properties
		public string DatabaseFileName
		{
			get { return DatabaseFile; }
		}

		/// <summary>
		/// Database Logfile.
		/// If this property is set, then when the database in configured, 
		/// a log file will be opened and the db4o error messages will
		/// be written to it.
		/// </summary>
		public string DatabaseLogFile
		{
			get
			{
				if(DatabaseFile == null)
				{
					throw new ApplicationException("db4o.DatabaseLogFile property not set");
				}
				return _DatabaseLogFile;
			}
			set{ _DatabaseLogFile = value; }
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// This is the default constructor.  The database will be eapp.db
		/// </summary>
		public EappDb4o() : base ("eapp.db")
		{
		}
		/// <summary>
		/// This contructor will allow you to set the database directory to your choice 
		/// of file names
		/// </summary>
		/// <param name="databaseFile"></param>
		public EappDb4o(string databaseFile) : base (databaseFile)
		{
		}
		/// <summary>
		/// This contructor will allow you to set the database directory to your choice 
		/// of file names, as well as the logfile that the database errors will be sent to
		/// </summary>
		/// <param name="databaseFile"></param>
		/// <param name="databaseLogFile"></param>
		public EappDb4o(string databaseFile, string databaseLogFile) : base(databaseFile)
		{
			DatabaseLogFile = databaseLogFile;
		}
		public override void ConfigureDatabase()
		{
			// The base configuration runs first; the settings below go on the global Db4o
			// configuration shared by every container in the process.
			base.ConfigureDatabase ();
			
			// open log file stream
			if(DatabaseLogFile != "" && DatabaseLogFile != null)
			{
				_LogFileStream = new FileStream( DatabaseLogFile, FileMode.Append, FileAccess.Write );
				Db4o.Configure().SetOut( new Db4oLogToStream(_LogFileStream ) );
			}
			// The file is encrypted with the password from Db4oSettings, so the same setting is
			// needed to read an existing database.
			Db4o.Configure().Password(Db4oSettings.Configure_Pass);
			Db4o.Configure().Encrypt(true);
			// Graphs are activated and updated up to 99 levels deep, so a Set on a sale also
			// stores changes to its nested members.
			Db4o.Configure().ActivationDepth(99);
			Db4o.Configure().UpdateDepth(99);
			// Stored objects are rebuilt without running constructors, so field initializers do
			// not run on loaded objects; GetSale fills the resulting null members.
			Db4o.Configure().CallConstructors(false);
			ObjectClass EAPPClass = Db4o.Configure().ObjectClass(typeof(EappSale));
			// EappSale objects fetched in bulk are activated to depth 0; GetSale raises the limit
			// to 99 before loading a single sale.
			EAPPClass.MaximumActivationDepth(0);
		}
		/// <summary>
		/// Backup database to specific path
		/// </summary>
		public void Backup(string path)
		{
			// Without an open container a connection is opened only for the backup and closed
			// again; an open one is used and left open.
			if(DbContainer == null)
			{
				Connect();
				this.DbContainer.Ext().Backup(path);
				Disconnect();
			}
			else
				DbContainer.Ext().Backup(path);
		}
		/// <summary>
		/// Retrieve all objects of a certain type.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public ArrayList RetrieveObjects(Type type)
		{
			this.LogMethod("EappDb4o::RetrieveObjects() - Begin");
			ArrayList eappObjects = new ArrayList();
			ObjectSet allObjects = DbContainer.Get(type);
			while(allObjects.HasNext())
			{
				eappObjects.Add(allObjects.Next());

			}
			this.LogMethod("EappDb4o::RetrieveObjects() - End");
			return eappObjects;
		}
		/// <summary>
		/// Save a sale to the database.  If the sale has never been saved
		/// then it will be inserted and given the next available ID.
		/// </summary>
		/// <param name="s"></param>
		public void SaleSave(EappSale s)
		{
			// Every save and delete commits at once, so each call is its own transaction.
			DbContainer.Set(s);
			DbContainer.Commit();
		}

		/// <summary>
		/// Save a sale index to the database.  If the sale index has never been saved
		/// then it will be inserted and given the next available ID.
		/// </summary>
		/// <param name="si"></param>
		public void SaleIndexSave(EappSaleIndex si)
		{
			DbContainer.Set(si);
			DbContainer.Commit();
		}

		public void ObjectSave(Object o)
		{
			DbContainer.Set(o);
			DbContainer.Commit();
		}

		/// <summary>
		/// Delete a sale from the database.
		/// </summary>
		/// <param name="s"></param>
		public void SaleDelete(EappSale s)
		{
			DbContainer.Delete(s);
			DbContainer.Commit();
		}
		/// <summary>
		/// Delete a sale inddx from the database.
		/// </summary>
		/// <param name="si"></param>
		public void SaleIndexDelete(EappSaleIndex si)
		{
			DbContainer.Delete(si);
			DbContainer.Commit();
		}
		public void SaleIndexDelete(string saleId)
		{
			Query query = DbContainer.Query();
			query.Constrain( typeof( EappSaleIndex ) );
			// "_SaleId" must match the stored field name in EappSaleIndex; a renamed field makes
			// the query match nothing. Each matching index is deleted with its own commit.
			query.Descend("_SaleId").Constrain(saleId);
			ObjectSet sis = query.Execute();
			while(sis.HasNext())
			{
				SaleIndexDelete((EappSaleIndex)sis.Next());
			}
		}
		/// <summary>
		/// Deletes all of the sale indexes in the database
		/// </summary>
		public void ClearSaleIndexes()
		{
			LogMethod("EappDb4o::ClearDatabase() - Begin");
			// get all objects
			ObjectSet allSis = DbContainer.Get(typeof(EappSaleIndex));
			// These deletes are not committed here; they stay pending until a later Commit on this
			// container.
			while(allSis.HasNext())
				DbContainer.Delete(allSis.Next());
			LogMethod("EappDb4o::ClearDatabase() - End");
		}
		/// <summary>
		/// Retrieves a list of all the sales in the sale index.
		/// </summary>
		/// <returns></returns>
		public ArrayList GetSaleIndexList()
		{
			LogMethod("EappDb4o::RetrieveSaleIndexes() - Begin");
			ArrayList eappSalesIndexes = new ArrayList();
			ObjectSet allSis = DbContainer.Get(typeof(EappSaleIndex));
			while(allSis.HasNext())
			{
				eappSalesIndexes.Add(allSis.Next());

			}
			LogMethod("EappDb4o::RetrieveSaleIndexes() - End");

			return eappSalesIndexes;
		}
		/// <summary>
		/// Retrieves a list of all of the sales in the database
		/// </summary>
		/// <returns></returns>
		public ArrayList RetrieveSales()
		{
			LogMethod("EappDb4o::RetrieveSales() - Begin");
			ArrayList eappSales = new ArrayList();
			ObjectSet allSales = DbContainer.Get(typeof(EappSale));
			while(allSales.HasNext())
			{
				eappSales.Add(allSales.Next());
			}
			LogMethod("EappDb4o::RetrieveSales() - End");
			return eappSales;
		}
		/// <summary>
		/// Retrieve a sale by ID from the database.  Returns Null if not found.
		/// </summary>
		/// <param name="saleId"></param>
		/// <returns></returns>
		public EappSale GetSale( string saleId)
		{
			EappSale eappSale = null;
			EappSale tmpSale = new EappSale();
			Type saleType = typeof(EappSale);
			ObjectClass saleMetaData = Db4o.Configure().ObjectClass(saleType);
			// The global limit stays at 99 after this call.
			saleMetaData.MaximumActivationDepth(99);
			Query query = DbContainer.Query();
			query.Constrain( typeof( EappSale ) );
			// Matches the stored "_ObjectID" field by name; only the first match is returned, or
			// null.
			query.Descend("_ObjectID").Constrain(saleId);
			ObjectSet sales = query.Execute();
			if(sales.HasNext())
			{
				eappSale = (EappSale)sales.Next();
				// Members never stored come back null because constructors are not called on load.
				// Each readable property that is null here but set on a fresh EappSale gets the
				// fresh default.
				foreach (PropertyInfo propertyInfoItem in saleType.GetProperties())
				{
					//See if this property is readable
					if(propertyInfoItem.CanRead)
					{
						//Object is null, reset it from temp one
						if(propertyInfoItem.GetValue(eappSale,null) == null &&
							propertyInfoItem.GetValue(tmpSale,null)!=null)
							propertyInfoItem.SetValue(eappSale, propertyInfoItem.GetValue(tmpSale,null),null);
					}
				}
			}
			return eappSale;
		}
		//Users
		public void UserSave(EappUser d)
		{
			DbContainer.Set(d);
			DbContainer.Commit();
		}

		/// <summary>
		/// Delete a user from the database.
		/// </summary>
		/// <param name="d"></param>
		public void UserDelete(EappUser d)
		{
			DbContainer.Delete(d);
			DbContainer.Commit();
		}
		/// <summary>
		/// Delete a user from the database based on the user name.
		/// </summary>
		/// <param name="username"></param>
		public void UserDelete(string username)
		{
			Query query = DbContainer.Query();
			query.Constrain( typeof( EappUser ) );
			// Queries by the stored field names "username" and "password"; renaming either field
			// in EappUser makes these queries match nothing.
			query.Descend("username").Constrain(username);
			ObjectSet dbUser = query.Execute();
			while(dbUser.HasNext())
			{
				UserDelete((EappUser)dbUser.Next());
			}
		}
		public EappUser GetUser(string username, string password)
		{
			Query query = DbContainer.Query();
			query.Constrain( typeof( EappUser ) );
			query.Descend("username").Constrain(username);
			query.Descend("password").Constrain(password);
			ObjectSet dbUser = query.Execute();
			// The first matching user is returned, or null.
			return (dbUser.HasNext() ?(EappUser)dbUser.Next() : null);
		}
		#endregion
		#region Private Data Members
		private string _DatabaseLogFile;
		private FileStream _LogFileStream = null;
		#endregion
	}

	#region Log File Methods
	/// <summary>
	/// These PrintStream subclasses route db4o output to Debug, a stream or Trace. The base gets
	/// null because every print method used is overridden.
	/// </summary>
	public class Db4oLogToDebug : j4o.io.PrintStream
	{
		public Db4oLogToDebug() : base(null)
		{}

		public override void Println()
		{
			System.Diagnostics.Debug.WriteLine("");
		}

		public override void Println(Object o)
		{
			System.Diagnostics.Debug.WriteLine(o);
		}
		public override void Print(Object o)
		{
			System.Diagnostics.Debug.Write(o);
		}
	}

	public class Db4oLogToStream : j4o.io.PrintStream
	{
		StreamWriter writer;

		public Db4oLogToStream(Stream stream) : base(null)
		{
			writer = new StreamWriter(stream);
			// Each message reaches the file at once, so nothing is lost if the writer is never
			// closed.
			writer.AutoFlush=true;
		}

		public override void Println()
		{
			writer.WriteLine();
		}

		public override void Println(Object o)
		{
			writer.WriteLine(o);
		}
		public override void Print(Object o)
		{
			writer.Write(o);
		}
	}

	public class Db4oLogToTrace : j4o.io.PrintStream
	{
		public Db4oLogToTrace() : base(null)
		{}

		public override void Println()
		{
			System.Diagnostics.Trace.WriteLine("");
		}

		public override void Println(Object o)
		{
			System.Diagnostics.Trace.WriteLine(o);
		}
		public override void Print(Object o)
		{
			System.Diagnostics.Trace.Write(o);
		}
	}
	#endregion
}
