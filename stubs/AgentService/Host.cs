// Stand-in web server for the agent-profile web service, doing xsp4's job: it serves this folder's
// ASP.NET application (AgentServices/AgentService.asmx) through System.Web's own runtime on
// 127.0.0.1. Debian's xsp4 4.2 no longer starts on Mono 6.8 (the TLS types it names left
// Mono.Security), hence this host. Start: mono bin/AgentService.exe [root folder] [port]
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace AgentServices
{
	public class Host : MarshalByRefObject
	{
		public static void Main(string[] args)
		{
			string root = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
			string port = args.Length > 1 ? args[1] : "8082";
			Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", root);
			host.Run("http://127.0.0.1:" + port + "/");
		}

		/// <summary>
		/// Runs in the application's domain: each request goes to HttpRuntime on a pool thread.
		/// </summary>
		public void Run(string prefix)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			Console.WriteLine("Listening on " + prefix);
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				ThreadPool.QueueUserWorkItem(c => HttpRuntime.ProcessRequest(new ListenerWorkerRequest((HttpListenerContext)c)), context);
			}
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}

	/// <summary>
	/// One HttpListener request and its response, as the ASP.NET runtime asks for them.
	/// </summary>
	internal class ListenerWorkerRequest : SimpleWorkerRequest
	{
		private readonly HttpListenerContext _Context;

		public ListenerWorkerRequest(HttpListenerContext context)
			: base(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), TextWriter.Null)
		{
			_Context = context;
		}

		public override string GetUriPath()
		{
			return _Context.Request.Url.AbsolutePath;
		}

		public override string GetFilePath()
		{
			return GetUriPath();
		}

		public override string GetPathInfo()
		{
			return "";
		}

		public override string GetFilePathTranslated()
		{
			return Path.Combine(GetAppPathTranslated(), GetUriPath().TrimStart('/'));
		}

		public override string GetHttpVerbName()
		{
			return _Context.Request.HttpMethod;
		}

		public override string GetKnownRequestHeader(int index)
		{
			return _Context.Request.Headers[GetKnownRequestHeaderName(index)];
		}

		public override string GetUnknownRequestHeader(string name)
		{
			return _Context.Request.Headers[name];
		}

		public override string[][] GetUnknownRequestHeaders()
		{
			string[] names = _Context.Request.Headers.AllKeys;
			string[][] headers = new string[names.Length][];
			for (int i = 0; i < names.Length; i++)
			{
				headers[i] = new string[] { names[i], _Context.Request.Headers[names[i]] };
			}
			return headers;
		}

		public override int ReadEntityBody(byte[] buffer, int size)
		{
			return _Context.Request.InputStream.Read(buffer, 0, size);
		}

		public override void SendStatus(int statusCode, string statusDescription)
		{
			_Context.Response.StatusCode = statusCode;
			_Context.Response.StatusDescription = statusDescription;
		}

		public override void SendKnownResponseHeader(int index, string value)
		{
			switch (index)
			{
				case HeaderContentType:
					_Context.Response.ContentType = value;
					break;
				case HeaderContentLength:
					_Context.Response.ContentLength64 = long.Parse(value);
					break;
				case HeaderTransferEncoding:
				case HeaderConnection:
				case HeaderKeepAlive:
					break;
				default:
					_Context.Response.AppendHeader(GetKnownResponseHeaderName(index), value);
					break;
			}
		}

		public override void SendUnknownResponseHeader(string name, string value)
		{
			_Context.Response.AppendHeader(name, value);
		}

		public override void SendResponseFromMemory(byte[] data, int length)
		{
			_Context.Response.OutputStream.Write(data, 0, length);
		}

		public override void FlushResponse(bool finalFlush)
		{
			_Context.Response.OutputStream.Flush();
		}

		public override void EndOfRequest()
		{
			_Context.Response.Close();
		}
	}
}
