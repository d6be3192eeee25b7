/*
 * Checks several standalone library jobs one at a time: loading DMS folder settings from XML,
 * fetching a page over HTTP, and mapping an answer code to its text. It also covers an XML round
 * trip of the signature store, a bound combo box writing its selected value into an object, and
 * the two sort orders of ComboData. The tests share only a per-instance temp folder for the DMS
 * file, deleted in Dispose. The HTTP test serves its own page on a free loopback port.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Pririvia.Business;
using Pririvia.Controls;
using Pririvia.Net;
using Pririvia.Utilities;
using Xunit;

namespace Eapp.Tests
{
	/// <summary>
	/// The library jobs of part 003 that callers use: DMS settings, reading a page, mainframe
	/// answer codes, the signature store, the bound combo box and combo data sorting.
	/// </summary>
	public class FrameworkTests : IDisposable
	{
		private readonly string _Dir = Path.Combine(Path.GetTempPath(), "eapp-framework-" + Guid.NewGuid().ToString("N"));

		public FrameworkTests()
		{
			Directory.CreateDirectory(_Dir);
		}

		public void Dispose()
		{
			Directory.Delete(_Dir, true);
		}

		[Fact]
		public void DmsSettingsAreReadFromTheirXml()
		{
			string file = Path.Combine(_Dir, "dms.xml");
			File.WriteAllText(file, "<DMSSettings><Folders><DMSFolder DMSFolderName='APPS' UserFolderDescription='Applications' LoadDir='c:/load' Application='EAPP' ApplicationGroup='NB'>"
				+ "<Fields><DMSFieldDescriptor DMSFieldName='POLICY' DataType='10Char' Visible='true' Description='Policy number' DefaultValue='0'><Value>A123</Value></DMSFieldDescriptor>"
				+ "<DMSFieldDescriptor DMSFieldName='STATE' /></Fields></DMSFolder></Folders></DMSSettings>");
			// The second descriptor has only a name, so the test expects Visible to be false and
			// Value to be null when those attributes and elements are absent.
			DMSSettings settings = DMSSettings.GetDmsSettings(file);
			DMSFolder folder = Assert.Single(settings.Folders);
			Assert.Equal("APPS", folder.DMSFolderName);
			Assert.Equal("NB", folder.ApplicationGroup);
			Assert.Equal(2, folder.Fields.Length);
			Assert.True(folder.Fields[0].Visible);
			Assert.Equal("A123", folder.Fields[0].Value);
			Assert.False(folder.Fields[1].Visible);
			Assert.Null(folder.Fields[1].Value);
		}

		[Fact]
		public void HtmlReaderReadsAPageServedOnThisMachine()
		{
			// Binding port 0 lets the system choose a free port. The probe is stopped at once, and
			// that port number is handed to HttpListener.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			Thread server = new Thread(() =>
			{
				// The server thread answers a single request, echoing the query string so the test
				// can see it arrived.
				HttpListenerContext context = listener.GetContext();
				// The page contains a non-ASCII character written as UTF-8, so the assertion also
				// requires ReadUrl to decode the body as UTF-8.
				byte[] page = Encoding.UTF8.GetBytes("<html>Prime \u00e0 payer " + context.Request.Url.Query + "</html>");
				context.Response.OutputStream.Write(page, 0, page.Length);
				context.Response.Close();
			});
			server.Start();
			try
			{
				Assert.Equal("<html>Prime \u00e0 payer ?plan=7</html>", HtmlReader.ReadUrl(prefix + "rates?plan=7"));
			}
			finally
			{
				// Join waits up to five seconds for the server thread before the listener is
				// closed.
				server.Join(5000);
				listener.Close();
			}
		}

		[Fact]
		public void Wtr0011AnswerGivesTheTextOfItsCode()
		{
			Wtr0011Answer answer = new Wtr0011Answer();
			answer.ErrorCode = "NOZ";
			Assert.Equal("Zip not found", answer.ErrorDescription);
			// The lookup is case-sensitive: "NOZ" has a text, while "noz" falls back to "Unknown".
			answer.ErrorCode = "noz";
			Assert.Equal("Unknown", answer.ErrorDescription);
		}

		[Fact]
		public void SignatureStoreRoundTripsThroughXml()
		{
			SignatureStore store = new SignatureStore();
			SignatureInformation info = new SignatureInformation();
			info.ControlName = "InsuredSignature";
			info.Data = "12,14;15,20";
			store.SignatureInformationCollection.Add(info);
			XmlSerializer serializer = new XmlSerializer(typeof(SignatureStore));
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, store);
			// Each entry is serialized as its own SignatureInformation element.
			Assert.Contains("<SignatureInformation>", writer.ToString());

			SignatureStore read = (SignatureStore)serializer.Deserialize(new StringReader(writer.ToString()));
			SignatureInformation back = (SignatureInformation)Assert.Single(read.SignatureInformationCollection);
			Assert.Equal("InsuredSignature", back.ControlName);
			Assert.Equal("12,14;15,20", back.Data);
		}

		public class BillingChoice
		{
			/// <summary>
			/// Mode is typed object, so the binding stores SelectedValue with its own type, here
			/// the int 1.
			/// </summary>
			private object _Mode;

			public object Mode
			{
				get { return _Mode; }
				set { _Mode = value; }
			}
		}

		[Fact]
		public void BoundComboBoxPushesTheSelectedValueIntoTheBoundObject()
		{
			BillingChoice choice = new BillingChoice();
			BoundComboBox combo = new BoundComboBox();
			// The combo box is never placed on a form, so it is given a BindingContext for
			// DataSource and DataBindings to work.
			combo.BindingContext = new BindingContext();
			combo.DataSource = new ArrayList { new ComboData(12, "Monthly"), new ComboData(1, "Annual") };
			combo.DisplayMember = "Description";
			combo.ValueMember = "Value";
			combo.DataBindings.Add("SelectedValue", choice, "Mode");
			// Index 1 is the Annual item, whose Value is 1, and the binding must write that int
			// into choice.Mode.
			combo.SelectedIndex = 1;
			Assert.Equal(1, choice.Mode);
		}

		[Fact]
		public void ComboDataSortsByDescriptionOrByValue()
		{
			ArrayList items = new ArrayList { new ComboData(10.0, "10"), new ComboData(5.0, "5"), new ComboData(20.0, "20") };
			// By default the sort compares Description as text, so "10" < "20" < "5" and "5" ends
			// up last.
			items.Sort();
			Assert.Equal("10", ((ComboData)items[0]).Description);
			Assert.Equal("5", ((ComboData)items[2]).Description);

			foreach (ComboData item in items)
			{
				// Every item is switched to value sorting, because the sort compares items with
				// one another.
				item.SortByValue = true;
			}
			items.Sort();
			// By value, the doubles order as 5.0, 10.0, 20.0.
			Assert.Equal(new object[] { 5.0, 10.0, 20.0 }, new object[] { ((ComboData)items[0]).Value, ((ComboData)items[1]).Value, ((ComboData)items[2]).Value });
		}
	}
}
