/*
 * Downloads the body of a URL and returns it as a string.
 */
namespace Pririvia.Net
{
	using System.Net;
	using System.IO;
	using System.Text;

	/// <summary>
	/// Summary description for HtmlReader.
	/// </summary>
	public class HtmlReader
	{
		public HtmlReader()
		{
		}

		/// <summary>
		/// Blocks until the whole response is read, and decodes it as UTF-8 whatever charset the
		/// server declares. Request errors reach the caller.
		/// </summary>
		public static string ReadUrl(string strURL)
		{
			WebRequest oRq = WebRequest.Create(strURL);
			WebResponse oRs = oRq.GetResponse();
			Stream stream = oRs.GetResponseStream();
			Encoding encode = System.Text.Encoding.GetEncoding("utf-8");
			StreamReader sr = new StreamReader(stream, encode);
			string result = sr.ReadToEnd();
			sr.Close();
			oRs.Close();

			return result;

		}
	}
}
