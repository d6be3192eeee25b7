/*
 * Opens a db4o object file of plan data and reads whole classes of stored objects from it. The
 * constructor only records the path. Connect sets db4o's global configuration and then opens the
 * file. The Get methods query the open container and copy every matching object into an ArrayList.
 * Connect must succeed before any query, and Disconnect closes the container.
 */
using System;
using System.Collections;
using com.db4o;
using com.db4o.query;

namespace Pririvia.Eapp.Pdf
{	
	public class Db4oPlanFileHelper
	{
		private ObjectContainer _db;

        private string _databaseFile = string.Empty;
        public string DatabaseFile
        {
        	get { return _databaseFile; }
        }

        private string _DB4oClient = "";
        private bool _Encrypt = false;

		public Db4oPlanFileHelper(string fileName)
		{
            _databaseFile = fileName;
		}

		public bool Connect()
		{	
            bool ret = false;
			// Fields tagged with this attribute, such as the event fields in BenefitCoverage, are
			// not stored.
			com.db4o.Db4o.Configure().MarkTransient("Pririvia.Framework.Delegate");

            // Depth 99 loads and saves object graphs, including nested collections, to 99 levels,
            // so plan records come back with their child lists filled in.
            com.db4o.Db4o.Configure().ActivationDepth(99);
            com.db4o.Db4o.Configure().UpdateDepth(99);
			com.db4o.Db4o.Configure().Password(_DB4oClient);
			com.db4o.Db4o.Configure().Encrypt(_Encrypt);
			com.db4o.Db4o.Configure().MessageLevel(0);
            // Field indexes speed up queries that constrain on plan, base type, state and date
            // fields.
            com.db4o.Db4o.Configure().ObjectClass(typeof(PlanCodeData)).ObjectField("Plob").Indexed(true);
            com.db4o.Db4o.Configure().ObjectClass(typeof(PlanCodeData)).ObjectField("BaseType").Indexed(true);
            com.db4o.Db4o.Configure().ObjectClass(typeof(PlanStateData)).ObjectField("State").Indexed(true);
            com.db4o.Db4o.Configure().ObjectClass(typeof(PlanStateData)).ObjectField("StartDate").Indexed(true);
            com.db4o.Db4o.Configure().ObjectClass(typeof(PlanStateData)).ObjectField("EndDate").Indexed(true);
			// Configuration is read when the file is opened, so every setting above must come
			// first.
			_db = com.db4o.Db4o.OpenFile(DatabaseFile);
            if (_db != null)
                ret = true;

            return ret;
		}

        public void Disconnect()
        {
            _db.Close();
        }

        /// <summary>
        /// A type constraint alone returns every stored PlanCodeData in the order db4o yields them;
        /// no sorting is applied here.
        /// </summary>
        public ArrayList GetPlanCodes()
        {
            ArrayList plans = new ArrayList();
            Query query = _db.Query();
            query.Constrain(typeof(PlanCodeData));
            ObjectSet result = query.Execute();
            while (result.HasNext())
            {
                plans.Add(result.Next());
            }
            return plans;
        }

        public ArrayList GetForms()
        {
            ArrayList forms = new ArrayList();
            Query query = _db.Query();
            query.Constrain(typeof(FormInformationData));
            ObjectSet result = query.Execute();
            while (result.HasNext())
            {
                forms.Add(result.Next());
            }
            return forms;
        }

        public ArrayList GetMibBirthplaces()
        {
            ArrayList forms = new ArrayList();
            Query query = _db.Query();
            query.Constrain(typeof(MibBirthplaceData));
            ObjectSet result = query.Execute();
            while (result.HasNext())
            {
                forms.Add(result.Next());
            }
            return forms;
        }
	}
}
