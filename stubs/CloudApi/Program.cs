// Stand-in for the cloud sign-in and update API (a sign-in service, not rebuilt): an HTTP server
// on 127.0.0.1 that answers POST .../agentlogin from a small users file, lists the files of a
// release folder at presigned-style addresses on itself and serves those files.
// Usage: CloudApi.exe <port> <users.json> <release folder> <release version>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CloudApi
{
    public static class Program
    {
        private const string Bucket = "eapp-releases";
        private static string _Users;
        private static string _Release;
        private static string _Version;
        private static int _Port;

        public static void Main(string[] args)
        {
            _Port = int.Parse(args[0]);
            _Users = args[1];
            _Release = Path.GetFullPath(args[2]);
            _Version = args[3];
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + _Port + "/");
            listener.Start();
            Console.WriteLine("CloudApi listening on 127.0.0.1:" + _Port);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod == "POST" && path.EndsWith("/agentlogin"))
            {
                string auth = request.Headers["Authorization"] ?? "";
                if (!auth.StartsWith("Bearer ") || auth.Split('.').Length != 3 || string.IsNullOrEmpty(request.Headers["TrackingNumber"]))
                {
                    context.Response.StatusCode = 401;
                    return;
                }
                JObject login = JObject.Parse(new StreamReader(request.InputStream).ReadToEnd());
                Write(context, Login(login));
            }
            else if (request.HttpMethod == "GET" && path.StartsWith("/" + Bucket + "/") && request.Url.Query.Contains("X-Amz-Signature"))
            {
                // Any request whose query contains X-Amz-Signature is served here, with no check
                // of the signature or of X-Amz-Expires. Amazon S3, by contrast, rejects a
                // presigned address whose signature does not match or whose expiry has passed. The
                // key is also taken by cutting off as many characters as "/<bucket>/<version>/"
                // would need, without comparing that prefix, whereas in S3 a different prefix
                // names a different object.
                string file = Path.GetFullPath(Path.Combine(_Release, Uri.UnescapeDataString(path.Substring(Bucket.Length + 2 + _Version.Length + 1))));
                if (!file.StartsWith(_Release + Path.DirectorySeparatorChar) || !File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                byte[] data = File.ReadAllBytes(file);
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        private static JObject Login(JObject login)
        {
            JObject user = JArray.Parse(File.ReadAllText(_Users)).Children<JObject>()
                .FirstOrDefault(u => (string)u["username"] == (string)login["username"]);
            if (user == null || (string)user["password"] != (string)login["password"])
            {
                return new JObject(
                    new JProperty("errorMessage", "Secure authentication failed: invalid user name or password."),
                    new JProperty("secureAuthenticateData", new JObject(new JProperty("isSuccess", false), new JProperty("statusCode", 401))));
            }
            bool upToDate = (string)login["existingEAppVersion"] == _Version;
            string prefix = _Version + "/";
            JArray files = new JArray();
            if (!upToDate)
            {
                foreach (string file in Directory.GetFiles(_Release, "*", SearchOption.AllDirectories))
                {
                    string relative = file.Substring(_Release.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
                    files.Add(new JObject(
                        new JProperty("fileName", relative),
                        new JProperty("fileUrl", "http://127.0.0.1:" + _Port + "/" + Bucket + "/" + prefix + relative
                            + "?X-Amz-Expires=3600&X-Amz-Signature=" + Guid.NewGuid().ToString("N")),
                        new JProperty("fileSize", new FileInfo(file).Length)));
                }
            }
            return new JObject(
                new JProperty("secureAuthenticateData", new JObject(
                    new JProperty("isSuccess", true),
                    new JProperty("username", user["username"]),
                    new JProperty("passwordLastSetUtc", user["passwordLastSetUtc"]),
                    new JProperty("daysToExpire", user["daysToExpire"] ?? 90),
                    new JProperty("showPasswordExpireMessage", (int)(user["daysToExpire"] ?? 90) <= 14))),
                new JProperty("authorizationData", new JObject(
                    new JProperty("isSuccess", true),
                    new JProperty("sgaPercent", user["sgaPercent"] ?? "0"),
                    new JProperty("userDTO", new JObject(
                        new JProperty("id", user["id"]), new JProperty("fullName", user["fullName"]),
                        new JProperty("email", user["email"]), new JProperty("taxId", user["taxId"]))),
                    new JProperty("systemRingDto", new JArray(user["rings"].Select(r => new JObject(new JProperty("ringId", r))))),
                    new JProperty("agentCollection", user["agents"]))),
                new JProperty("appUpdaterDownloadData", new JObject(
                    new JProperty("isSuccess", true),
                    new JProperty("s3Version", _Version),
                    new JProperty("existingEAppVersion", login["existingEAppVersion"]),
                    new JProperty("isVersionUpToDate", upToDate),
                    new JProperty("bucketName", Bucket),
                    new JProperty("s3DownloadPrefix", prefix),
                    new JProperty("presignedUrlWithCredentials", files))),
                new JProperty("logEntries", new JArray("agentlogin for " + user["username"])));
        }

        private static void Write(HttpListenerContext context, JObject answer)
        {
            byte[] data = Encoding.UTF8.GetBytes(answer.ToString());
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
