/*
 * Looks up and stores Setting objects in a db4o database, matching them on group, section and key.
 * Both public calls go through the protected GetSetting, which returns the stored object or the
 * default passed in, so reads fall back to a default value and writes either update the found
 * object or store a new one. DbContainer comes from the base class and must be open before either
 * call.
 */
using Pririvia.Business;
using System;
namespace Pririvia.Data.Services
{
    using com.db4o;
    using com.db4o.query;
    using Pririvia;
    using Pririvia.Framework.Logging;
    public class Db4oSettingService : Db4oBaseService, ISettingService
    {

        public Db4oSettingService(string databaseFile)
            : base(databaseFile)
        {
        }
        protected Pririvia.Business.Setting GetSetting(Pririvia.Business.Setting defaultSetting)
        {
            //
            // This is an internal function to 
            // retrive a setting based on a default setting
            //
            Pririvia.Business.Setting setting = defaultSetting;
            // Each Descend constrains a Setting field by name, so all three fields must equal the
            // default's values; only the first match is used.
            com.db4o.query.Query q = this.DbContainer.Query();
            q.Constrain(typeof(Pririvia.Business.Setting));
            q.Descend("Group").Constrain(defaultSetting.Group);
            q.Descend("Section").Constrain(defaultSetting.Section);
            q.Descend("Key").Constrain(defaultSetting.Key);
            com.db4o.ObjectSet sets = q.Execute();
            if(sets.HasNext())
                setting = (Pririvia.Business.Setting)sets.Next();
            else
                Log("Failed to find setting for [" + defaultSetting.Group + ", " + defaultSetting.Section + ", " + defaultSetting.Key + "].", PriorityEnumeration.DEBUG);

            return setting;
        }
        #region ISettingService Members

        public string GetSetting(string group, string section, string key, string defaultValue)
        {
            Pririvia.Business.Setting defaultSetting = new Pririvia.Business.Setting(group, section, key, defaultValue);
            Pririvia.Business.Setting setting = this.GetSetting(defaultSetting);
            return setting.Data;
        }

        public void SetSetting(string group, string section, string key, string data)
        {
            try
            {
                Pririvia.Business.Setting defaultSetting = new Pririvia.Business.Setting(group, section, key, data);
                Pririvia.Business.Setting setting = this.GetSetting(defaultSetting);
                setting.Data = data;
                // Set stores the object when it came from the default path and updates it when it
                // came from the query, and Commit makes the change durable. Any exception is
                // logged at ERROR and not rethrown.
                this.DbContainer.Set(setting);
                this.DbContainer.Commit();
            }
            catch (Exception ex)
            {
                Log(ex.Message, Pririvia.Framework.Logging.PriorityEnumeration.ERROR);
            }

        }

        #endregion
    }
}
