// Stand-in for the agent-profile web service (AgentServices/AgentService.asmx) that the eApp's
// AgentServiceProxy calls: users, their rings, agents with their situation and licences, kept in
// App_Data/AgentData.xml and looked up and updated there.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web.Hosting;
using System.Web.Services;
using System.Xml.Serialization;
using Pririvia.Business;
using Pririvia.Framework.Security;

namespace AgentServices
{
	[WebService(Namespace = "http://pririvia.com/AgentServices/")]
	public class AgentService : WebService
	{
		private static readonly object FileLock = new object();
		private static readonly string[] UserColumns = { "id", "user_name", "password", "full_name", "email", "tax_id" };
		private static readonly string[] RingColumns = { "id", "name", "ring_xml" };

		private static string DataFile
		{
			get { return HostingEnvironment.MapPath("~/App_Data/AgentData.xml"); }
		}

		/// <summary>
		/// The data file's tables; a column named name:int, name:bool or name:date has that type.
		/// </summary>
		private static DataSet Load()
		{
			DataSet data = new DataSet("AgentData");
			Table(data, "user", "id:int", "user_name", "password", "full_name", "email", "tax_id");
			Table(data, "ring", "id:int", "name", "ring_xml");
			Table(data, "user_ring", "user_id:int", "ring_id:int", "is_user_defined:bool");
			Table(data, "agent", "user_id:int", "agent_Number", "company_code", "last_name", "first_name", "middle_name",
				"address1", "city", "state", "zip", "situation_code", "contract_type", "start_date:date", "end_date:date");
			Table(data, "license", "ab_agtNum", "type", "start_date:date", "end_date:date", "state");
			data.ReadXml(DataFile, XmlReadMode.IgnoreSchema);
			return data;
		}

		private static void Table(DataSet data, string name, params string[] columns)
		{
			DataTable table = data.Tables.Add(name);
			foreach (string column in columns)
			{
				string[] parts = column.Split(':');
				Type type = parts.Length == 1 ? typeof(string) : parts[1] == "int" ? typeof(int) : parts[1] == "bool" ? typeof(bool) : typeof(DateTime);
				table.Columns.Add(parts[0], type).ColumnMapping = parts[0] == "ring_xml" ? MappingType.Element : MappingType.Attribute;
			}
		}

		private static DataSet Read()
		{
			lock (FileLock)
			{
				return Load();
			}
		}

		private static void Update(Action<DataSet> change)
		{
			lock (FileLock)
			{
				DataSet data = Load();
				change(data);
				data.WriteXml(DataFile);
			}
		}

		/// <summary>
		/// Rows of a table matching a filter whose {n} stand for the values, quoted as the filter
		/// syntax wants them.
		/// </summary>
		private static DataRow[] Rows(DataSet data, string table, string filter, params object[] values)
		{
			object[] literals = new object[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				object value = values[i];
				literals[i] = value is string ? "'" + ((string)value).Replace("'", "''") + "'"
					: value is bool ? ((bool)value ? "true" : "false")
					: value;
			}
			return data.Tables[table].Select(string.Format(filter, literals));
		}

		private static string Active(bool activeOnly)
		{
			return activeOnly ? " AND (end_date IS NULL OR end_date >= #" + DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#)" : "";
		}

		/// <summary>
		/// A data set of one table holding these columns of the rows, in this order.
		/// </summary>
		private static DataSet Result(IEnumerable<DataRow> rows, string table, DataSet data, params string[] columns)
		{
			DataSet result = new DataSet();
			Add(result, rows, data.Tables[table], columns);
			return result;
		}

		private static void Add(DataSet result, IEnumerable<DataRow> rows, DataTable source, string[] columns)
		{
			DataTable table = result.Tables.Add(source.TableName);
			foreach (string column in columns)
			{
				table.Columns.Add(column, source.Columns[column].DataType);
			}
			foreach (DataRow row in rows)
			{
				DataRow copy = table.NewRow();
				foreach (string column in columns)
				{
					copy[column] = row[column];
				}
				table.Rows.Add(copy);
			}
		}

		private static List<DataRow> RingRows(DataSet data, int userId, bool isUserDefined)
		{
			List<DataRow> rings = new List<DataRow>();
			foreach (DataRow link in Rows(data, "user_ring", "user_id = {0} AND is_user_defined = {1}", userId, isUserDefined))
			{
				rings.AddRange(Rows(data, "ring", "id = {0}", link["ring_id"]));
			}
			return rings;
		}

		private static DateTime Date(object value, DateTime none)
		{
			return value == DBNull.Value ? none : (DateTime)value;
		}

		[WebMethod]
		public DataSet GetUserProfile(string username, string password)
		{
			DataSet data = Read();
			return Result(Rows(data, "user", "user_name = {0} AND password = {1}", username, password), "user", data, UserColumns);
		}

		[WebMethod]
		public DataSet GetUserProfileByTaxId(string taxId)
		{
			DataSet data = Read();
			return Result(Rows(data, "user", "tax_id = {0}", taxId), "user", data, UserColumns);
		}

		[WebMethod]
		public DataSet GetUserProfileByUsername(string username)
		{
			DataSet data = Read();
			return Result(Rows(data, "user", "user_name = {0}", username), "user", data, UserColumns);
		}

		[WebMethod]
		public int AddUser(string username, string taxId, string password, string fullname, string email)
		{
			int id = 0;
			Update(data =>
			{
				object max = data.Tables["user"].Compute("MAX(id)", "");
				id = max == DBNull.Value ? 1 : (int)max + 1;
				data.Tables["user"].Rows.Add(id, username, password, fullname, email, taxId);
			});
			return id;
		}

		[WebMethod]
		public void UpdateUser(int id, string username, string taxId, string password, string fullname, string email)
		{
			Update(data =>
			{
				foreach (DataRow row in Rows(data, "user", "id = {0}", id))
				{
					row.ItemArray = new object[] { id, username, password, fullname, email, taxId };
				}
			});
		}

		[WebMethod]
		public DataSet GetUserRings(int userId)
		{
			DataSet data = Read();
			return Result(RingRows(data, userId, true), "ring", data, RingColumns);
		}

		[WebMethod]
		public DataSet GetUserSystemRings(int userId)
		{
			DataSet data = Read();
			return Result(RingRows(data, userId, false), "ring", data, RingColumns);
		}

		[WebMethod]
		public void AddUserRing(int userId, int ringId, bool isUserDefined)
		{
			Update(data =>
			{
				if (Rows(data, "user_ring", "user_id = {0} AND ring_id = {1} AND is_user_defined = {2}", userId, ringId, isUserDefined).Length == 0)
				{
					data.Tables["user_ring"].Rows.Add(userId, ringId, isUserDefined);
				}
			});
		}

		[WebMethod]
		public void RemoveUserRing(int userId, int ringId, bool isUserDefined)
		{
			Update(data =>
			{
				foreach (DataRow row in Rows(data, "user_ring", "user_id = {0} AND ring_id = {1} AND is_user_defined = {2}", userId, ringId, isUserDefined))
				{
					row.Delete();
				}
			});
		}

		/// <summary>
		/// The agent's tax id when it ends with these four digits, else "".
		/// </summary>
		[WebMethod]
		public string GetAgentTaxId(string agentNumber, string ssnLast4)
		{
			DataSet data = Read();
			foreach (DataRow agent in Rows(data, "agent", "agent_Number = {0}", agentNumber))
			{
				foreach (DataRow user in Rows(data, "user", "id = {0}", agent["user_id"]))
				{
					string taxId = (string)user["tax_id"];
					if (ssnLast4 != null && ssnLast4.Length == 4 && taxId.EndsWith(ssnLast4))
					{
						return taxId;
					}
				}
			}
			return "";
		}

		/// <summary>
		/// Two tables: the user's agent numbers in this company, and their licences.
		/// </summary>
		[WebMethod]
		public DataSet GetAgentInformation(int userId, string companyCode, bool activeOnly)
		{
			DataSet data = Read();
			DataRow[] agents = Rows(data, "agent", "user_id = {0} AND company_code = {1}" + Active(activeOnly), userId, companyCode);
			List<DataRow> licenses = new List<DataRow>();
			foreach (DataRow agent in agents)
			{
				licenses.AddRange(Rows(data, "license", "ab_agtNum = {0}" + Active(activeOnly), agent["agent_Number"]));
			}
			DataSet result = Result(agents, "agent", data, "user_id", "agent_Number", "last_name", "first_name", "middle_name",
				"address1", "city", "state", "zip", "situation_code", "contract_type", "start_date", "end_date");
			Add(result, licenses, data.Tables["license"], new string[] { "ab_agtNum", "type", "start_date", "end_date", "state" });
			return result;
		}

		[WebMethod]
		public DataSet GetLicenseInformation(string agentNumber, bool activeOnly)
		{
			DataSet data = Read();
			DataRow[] licenses = Rows(data, "license", "ab_agtNum = {0}" + Active(activeOnly), agentNumber);
			return Result(licenses, "license", data, "type", "start_date", "end_date", "state");
		}

		/// <summary>
		/// The user with his rings, agent numbers and licences, binary serialized; null when the
		/// name and password match no user.
		/// </summary>
		[WebMethod]
		public byte[] GetAgentUser(string username, string password)
		{
			DataSet data = Read();
			DataRow[] users = Rows(data, "user", "user_name = {0} AND password = {1}", username, password);
			if (users.Length == 0)
			{
				return null;
			}
			DataRow row = users[0];
			AgentUser user = new AgentUser(new User((int)row["id"], username, password));
			user.FullName = (string)row["full_name"];
			user.Email = (string)row["email"];
			user.TaxId = (string)row["tax_id"];
			Type[] types = { typeof(SecurityToken), typeof(EappSecurityToken), typeof(WebSecurityToken), typeof(UmsSecurityToken) };
			XmlSerializer serializer = new XmlSerializer(typeof(SecurityRing), types);
			List<DataRow> rings = RingRows(data, user.Id, true);
			rings.AddRange(RingRows(data, user.Id, false));
			foreach (DataRow ring in rings)
			{
				user.KeyRing.Rings.Add(serializer.Deserialize(new StringReader((string)ring["ring_xml"])));
			}
			foreach (DataRow a in Rows(data, "agent", "user_id = {0}", user.Id))
			{
				PririviaAgent agent = new PririviaAgent();
				agent.Number = (string)a["agent_Number"];
				agent.LastName = (string)a["last_name"];
				agent.FirstName = (string)a["first_name"];
				agent.MiddleName = (string)a["middle_name"];
				agent.Address1 = (string)a["address1"];
				agent.City = (string)a["city"];
				agent.State = (string)a["state"];
				agent.Zip = (string)a["zip"];
				agent.ActiveSituation.Code = (string)a["situation_code"];
				agent.ActiveSituation.ContractType = (string)a["contract_type"];
				agent.ActiveSituation.StartDate = Date(a["start_date"], DateTime.MaxValue);
				agent.ActiveSituation.EndDate = Date(a["end_date"], DateTime.MaxValue);
				foreach (DataRow l in Rows(data, "license", "ab_agtNum = {0}", agent.Number))
				{
					agent.LicenseCollection.Add(new License((string)l["state"], (string)l["type"],
						Date(l["start_date"], DateTime.MinValue), Date(l["end_date"], DateTime.MaxValue)));
				}
				user.AgentCollection.Add(agent);
			}
			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, user);
			return stream.ToArray();
		}
	}
}
