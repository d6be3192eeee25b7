/*
 * Tests file-library sync by hosting the updater service in this process on a free loopback port.
 * Each test gets its own temp tree: a server folder holding the Eapp manifest folder, and a client
 * folder as the install target. The constructor sets the static PathResolver paths and initialises
 * the static AppUpdaterHelper, so these tests rely on the assembly-wide setting that runs tests
 * one at a time. Each test writes server files and calls Sync, which fetches the manifest and runs
 * FileSync on its single library. It then checks the client folder, the cache file and the
 * recorded activity, and Dispose closes the client, then the host, then deletes the temp tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using Telvalia.AppUpdaterCore;
using Xunit;

namespace Eapp.Tests
{
    /// <summary>
    /// File-library sync through AppUpdaterHelper and FileSync against the updater stand-in,
    /// hosted in this process on a free 127.0.0.1 port over temp folders.
    /// </summary>
    public class SyncTests : IDisposable
    {
        private const string MANIFEST_NAME = "Eapp";

        private readonly string _RootPath;
        private readonly string _ServerPath;
        private readonly string _ManifestPath;
        private readonly string _ClientPath;
        private readonly ServiceHost _Host;
        /// <summary>
        /// Cleared at the start of each Sync call, so it holds only the last run's entries, such as
        /// "Downloaded a.txt".
        /// </summary>
        private readonly List<string> _Activity = new List<string>();
        /// <summary>
        /// Never cleared, so errors from every Sync in a test show up in the assertion message.
        /// </summary>
        private readonly List<string> _Errors = new List<string>();

        public SyncTests()
        {
            _RootPath = Path.Combine(Path.GetTempPath(), "SyncTests_" + Guid.NewGuid().ToString("N"));
            _ServerPath = Path.Combine(_RootPath, "server");
            _ManifestPath = Path.Combine(_ServerPath, MANIFEST_NAME);
            _ClientPath = Path.Combine(_RootPath, "client");
            // Creating the sub folder also creates the server and Eapp folders above it.
            Directory.CreateDirectory(Path.Combine(_ManifestPath, "sub"));
            Directory.CreateDirectory(_ClientPath);

            int iPort = FreePort();
            _Host = UpdaterService.AppUpdaterService.StartHost(iPort, _ServerPath);
            // Set for each test because PathResolver is static and each test has its own client
            // folder.
            PathResolver.ClientApplicationPath = _ClientPath;
            PathResolver.ClientAuxLocalPath = string.Empty;
            AppUpdaterHelper.Init("127.0.0.1:" + iPort, "SyncTests");
        }

        public void Dispose()
        {
            AppUpdaterHelper.CloseWCFClient();
            // A host that won't close within 5 seconds is aborted, and a failed deletion is
            // ignored, so cleanup never hides the test result.
            try { _Host.Close(TimeSpan.FromSeconds(5)); } catch { _Host.Abort(); }
            try { Directory.Delete(_RootPath, true); } catch { }
        }

        internal static int FreePort()
        {
            // Port 0 lets the system choose a free loopback port; the listener stops right away so
            // the caller can bind it.
            var objListener = new TcpListener(IPAddress.Loopback, 0);
            objListener.Start();
            int iPort = ((IPEndPoint)objListener.LocalEndpoint).Port;
            objListener.Stop();
            return iPort;
        }

        private void ServerFile(string pRelativePath, byte[] pContent, DateTime pLastWriteUtc)
        {
            string strPath = Path.Combine(_ManifestPath, pRelativePath);
            File.WriteAllBytes(strPath, pContent);
            // Set after writing, because writing stamps the current time; tests compare this stamp
            // with the client copy and the cache.
            File.SetLastWriteTimeUtc(strPath, pLastWriteUtc);
        }

        private string ClientFile(string pRelativePath)
        {
            return Path.Combine(_ClientPath, pRelativePath);
        }

        private bool Sync()
        {
            _Activity.Clear();
            Manifest objManifest = AppUpdaterHelper.GetManifest(MANIFEST_NAME);
            var objFileSync = new FileSync();
            objFileSync.FileActivityChanged += (i, n, pFAT, pCFP, strExtra) =>
            {
                // Activity events with no file are skipped, so only per-file entries are kept.
                if (pCFP != null)
                    _Activity.Add(pFAT + " " + pCFP.ServerFileProperties.RelativeFilePath);
            };
            objFileSync.ReportError += (strMessage, pFAT, pCFP) => _Errors.Add(strMessage);
            // Single() throws unless the manifest lists exactly one file library; the returned
            // flag is the sync result, with details in _Errors.
            return objFileSync.Sync(objManifest, objManifest.FileLibraryList.Single(), false, true, false);
        }

        private static byte[] Bytes(int pLength, int pSeed)
        {
            var arrData = new byte[pLength];
            // A fixed seed gives the same bytes on every run, so a failure repeats.
            new Random(pSeed).NextBytes(arrData);
            return arrData;
        }

        [Fact]
        public void Sync_FromEmpty_InstallsFilesAndWritesCache()
        {
            var dtStamp = new DateTime(2020, 5, 1, 10, 0, 0, DateTimeKind.Utc);
            byte[] arrBig = Bytes(50000, 1); // several chunks, starting at 8 KB
            ServerFile("a.txt", Encoding.ASCII.GetBytes("hello"), dtStamp);
            ServerFile(Path.Combine("sub", "b.bin"), arrBig, dtStamp);

            Assert.True(Sync(), string.Join("\n", _Errors));

            Assert.Equal("hello", File.ReadAllText(ClientFile("a.txt")));
            Assert.Equal(arrBig, File.ReadAllBytes(ClientFile(Path.Combine("sub", "b.bin"))));
            Assert.Equal(dtStamp, File.GetLastWriteTimeUtc(ClientFile("a.txt")));
            // The cache sits in the client folder, named AppUpdater plus the cache extension. It
            // has a line naming the manifest and its application token, and one tab-separated line
            // per file with checksum, write-time ticks, relative path and size, such as a.txt with
            // 5 bytes for "hello".
            string[] arrCache = File.ReadAllLines(Path.Combine(_ClientPath, "AppUpdater" + ManifestFileCache.MANIFEST_FILE_CACHE_EXTENSION));
            Assert.Contains(MANIFEST_NAME + "\t" + PathResolver.APPLICATION_TOKEN, arrCache);
            Assert.Contains(AppUpdaterHelper.GetFileCheckSum(ClientFile("a.txt")) + "\t" + dtStamp.Ticks + "\ta.txt\t5", arrCache);
            Assert.Contains(arrCache, x => x.EndsWith("\t" + Path.Combine("sub", "b.bin") + "\t50000"));
        }

        [Fact]
        public void Sync_AfterServerChange_FetchesOnlyTheChangedFile()
        {
            var dtStamp = new DateTime(2020, 5, 1, 10, 0, 0, DateTimeKind.Utc);
            ServerFile("a.txt", Encoding.ASCII.GetBytes("hello"), dtStamp);
            ServerFile(Path.Combine("sub", "b.bin"), Bytes(20000, 2), dtStamp);
            // The first sync fills the client, so the second starts from a known state.
            Assert.True(Sync(), string.Join("\n", _Errors));

            // Same size, other content: only the checksum tells it apart.
            ServerFile("a.txt", Encoding.ASCII.GetBytes("HELLO"), dtStamp.AddDays(1));
            Assert.True(Sync(), string.Join("\n", _Errors));

            Assert.Equal("HELLO", File.ReadAllText(ClientFile("a.txt")));
            // Only a.txt is downloaded again; the unchanged b.bin is just checked.
            Assert.Equal(new[] { "Downloaded a.txt" }, _Activity.Where(x => x.StartsWith("Downloaded")).ToArray());
            Assert.Contains("Checked " + Path.Combine("sub", "b.bin"), _Activity);
        }

        [Fact]
        public void Sync_DeleteOverrides_RemoveFileAndFolder()
        {
            ServerFile("a.txt", Encoding.ASCII.GetBytes("hello"), DateTime.UtcNow.AddHours(-1));
            File.WriteAllText(ClientFile("old.txt"), "obsolete");
            File.WriteAllText(ClientFile("keep.txt"), "mine");
            Directory.CreateDirectory(ClientFile("oldfolder"));
            File.WriteAllText(ClientFile(Path.Combine("oldfolder", "x.txt")), "obsolete");
            // The overrides file sits beside the manifest folder, with one tab-separated path and
            // action per line; keep.txt is not listed and must survive.
            File.WriteAllLines(Path.Combine(_ServerPath, MANIFEST_NAME + UpdaterService.AppUpdaterService.OVERRIDES_EXTENSION),
                new[] { "old.txt\tDelete", "oldfolder\tDeleteFolder" });

            Assert.True(Sync(), string.Join("\n", _Errors));

            Assert.False(File.Exists(ClientFile("old.txt")));
            Assert.False(Directory.Exists(ClientFile("oldfolder")));
            Assert.True(File.Exists(ClientFile("keep.txt")));
            Assert.True(File.Exists(ClientFile("a.txt")));
        }

        [Fact]
        public void GetManifest_InMaintenance_PassesTheMaintenanceFaultOn()
        {
            // A maintenance file in the server folder makes the service refuse manifest requests,
            // with the file's text as the message.
            File.WriteAllText(Path.Combine(_ServerPath, UpdaterService.AppUpdaterService.MAINTENANCE_FILE_NAME), "Back at noon");

            var objFault = Assert.Throws<FaultException>(() => AppUpdaterHelper.GetManifest(MANIFEST_NAME));

            // The service fault reaches the caller with its code name and message intact.
            Assert.Equal("AppUpdaterMaintenanceException", objFault.Code.Name);
            Assert.Equal("Back at noon", objFault.Message);
        }

        [Fact]
        public void Sync_WithCertificate_EncryptsRequestsAndReplies()
        {
            string strCertificates = Path.Combine(_RootPath, "Certificates");
            Directory.CreateDirectory(strCertificates);
            var objCertificates = new EncryptorCertificateCollection
            {
                EncryptorCertificates = new[]
                {
                    new EncryptorCertificate { CertificateName = "Test", PassPhrase = "phrase", SaltValue = "salt-value", HashAlgorithm = "SHA1",
                        PasswordIterations = 2, InitVector = "0123456789abcdef", KeySize = 256 }
                }
            };
            // The certificate data file is named after the certificate, the same name Init is
            // given below.
            Assert.True(EncryptorStore.SaveEncryptorCertificateData(Path.Combine(strCertificates, "Test" + EncryptorStore.CERTIFICATE_DATA_EXTENTION), objCertificates));
            string strOldCertificates = EncryptorStore.CertificateDirectoryPath;
            try
            {
                // The stand-in runs in this process, so both ends read the same certificate store.
                EncryptorStore.CertificateDirectoryPath = strCertificates;
                // Initialises again at the same address, now with the certificate name, so
                // requests and replies both go through that certificate.
                AppUpdaterHelper.Init(AppUpdaterHelper.WebServiceNetworkAddress, "SyncTests", "Test");
                ServerFile("a.txt", Encoding.ASCII.GetBytes("secret"), DateTime.UtcNow.AddHours(-1));

                Assert.True(Sync(), string.Join("\n", _Errors));

                Assert.Equal("secret", File.ReadAllText(ClientFile("a.txt")));
            }
            finally
            {
                // Restored in finally because the path is static and later tests expect the
                // default store.
                EncryptorStore.CertificateDirectoryPath = strOldCertificates;
            }
        }
    }
}
