using System;


using Pririvia;
using Pririvia.Framework;
using com.db4o;

namespace Pririvia.Data.Services
{
    /// <summary>
    /// Wraps one db4o file. Connect always applies the configuration before opening, because db4o
    /// ignores it once the file is open.
    /// </summary>
    public class Db4oBaseService : Pririvia.Framework.PririviaBase, IDataService
    {

        private string _Password = "";
        private bool _Encrypt;

        protected string DatabaseFile;
        protected com.db4o.ObjectContainer DbContainer;

        /// <summary>
        /// Password and Encrypt take effect only at the next Connect, where they are copied into
        /// the configuration.
        /// </summary>
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        public bool Encrypt
        {
            get { return _Encrypt; }
            set { _Encrypt = value; }
        }

        public Db4oBaseService(string databaseFile)
        {
            this.DatabaseFile = databaseFile;

        }
        public bool Connect()
        {
            // establish connection to the database file, configure if need be
            bool success = false;
            this.ConfigureDatabase();
            this.DbContainer = DbContainer = Db4o.OpenFile(this.DatabaseFile);
            if (this.DbContainer != null)
                success = true;

            return success;
        }
        /// <summary>
        /// Must follow a successful Connect; DbContainer is null until then.
        /// </summary>
        public void Disconnect()
        {
            // disconnect from the db4o database
            DbContainer.Close();
        }
        /// <summary>
        /// Db4o.Configure() is process-wide, so these settings also apply to every other file
        /// opened later.
        /// </summary>
        public virtual void ConfigureDatabase()
        {
            // Configure the database file.  This can't
            // be done after the file is opened.  Because
            // of this I made this virtual if the "methodology" needed to be
            // changed by subclasses

            Db4o.Configure().MarkTransient("Pririvia.Framework.Delegate");
            // A depth of 99 loads and saves nested objects together with their parent.
            Db4o.Configure().ActivationDepth(99);
            Db4o.Configure().UpdateDepth(99);
            Db4o.Configure().MessageLevel(0);
            Db4o.Configure().Password(this._Password);
            Db4o.Configure().Encrypt(this._Encrypt);
            
        }
    }
}
