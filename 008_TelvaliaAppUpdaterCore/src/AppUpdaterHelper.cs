/*
 * Client-side helper for a WCF update service: it holds a process-wide machine identity, agent ID,
 * session and server address, builds and caches one net.tcp channel, and wraps each service
 * operation in a retry loop. Init must run before any service call, because the AppUpdaterWS
 * getter throws while no address is set. Changing the address drops the cached channel, so the
 * next call builds a new one. Each request identifies the caller through GenerateAgentID, which
 * joins the registry-persisted MachineGUID with the agent ID. The file also computes MD5 checksums
 * and gathers FileProperties for local files, reusing a checksum from a ManifestFileCache when
 * size and timestamp still match.
 */
using System.ServiceModel.Description;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.IO;
using System.ServiceModel.Channels;
using System;
using Microsoft.Win32;

namespace Telvalia.AppUpdaterCore
{
    public class AppUpdaterHelper
    {
		/// <summary>
		/// Each service wrapper makes one attempt plus this many retries. With 2, the counter goes
		/// 2→1→0→-1, so there are three attempts before the error is wrapped in
		/// AppUpdaterException.
		/// </summary>
		private const int MAX_SERVICE_RETRY_COUNT = 2;
	    /// <summary>
	    /// Reset to the starting size whenever GenerateWCFClient builds a new channel. The
	    /// initializer can use the const declared below, because a constant needs no runtime
	    /// initialization order.
	    /// </summary>
	    public static int CurrentChunkSize = _iStartingChunkSize;
		private static Guid _MachineGUID = Guid.Empty;
	    internal static Guid _SessionGUID = Guid.NewGuid();
		private const int _iStartingChunkSize = 8192;
		private static string _AgentID = "Unknown";
		private static string _CertificateName = "";
		private static string _WebServiceNetworkAddress;
		/// <summary>
		/// This flag and MaxAllowedRefreshCalls are static, so the limits in RefreshManifest apply
		/// to the whole process, not to each manifest or each call.
		/// </summary>
		private static bool HasCalledRefreshManifest = false;
		private static int MaxAllowedRefreshCalls = 5;

		/// <summary>
		/// Cached channel shared by all the wrappers. The WebServiceNetworkAddress setter clears
		/// it, and the AppUpdaterWS getter rebuilds it when it is null or faulted.
		/// </summary>
		private static IAppUpdaterWS _AppUpdaterWS;

		/// <summary>
		/// Resolved lazily. If the registry cannot be opened, the field stays empty and the next
		/// access tries again. A failed write after a successful read still keeps the value in
		/// memory.
		/// </summary>
		public static Guid MachineGUID
		{
			get
			{
				if (_MachineGUID.Equals(Guid.Empty))
				{
					RegistryKey objRegVGI = null;
					RegistryKey objRegLNL = null;
					try
					{
						//try to retrieve an existing value from the registry
						string strVGI = "Software\\WELMEZO";
						string strLNL = "Software\\LNL";
						objRegVGI = Registry.LocalMachine.OpenSubKey(strVGI, true);
						objRegLNL = Registry.LocalMachine.OpenSubKey(strLNL, true);
						if (objRegVGI == null)
						{
							// Creating the WELMEZO key here means the value can be written back
							// below.
							objRegVGI = Registry.LocalMachine.CreateSubKey(strVGI);
						}
						//the LNL key is used when the agent was installed on a LNL hardware device.
						try
						{
							if (objRegLNL != null)
							{
								//check LNL first because it will take precedent
								_MachineGUID = new Guid(Convert.ToString(objRegLNL.GetValue("MachineGUID", Guid.NewGuid().ToString("N"))));
							}
							else
							{
								// When the value is missing, a freshly generated GUID is used as
								// the default and is then persisted below.
								_MachineGUID = new Guid(Convert.ToString(objRegVGI.GetValue("MachineGUID", Guid.NewGuid().ToString("N"))));
							}
							if (_MachineGUID.Equals(Guid.Empty))
								throw new Exception("Missing MachineGUID");
						}
						catch
						{
							// Any stored value that cannot be parsed, or that is empty, ends up
							// here and is replaced by a new GUID.
							_MachineGUID = Guid.NewGuid();
						}

						// The resolved GUID is written back to each key that is open, so they
						// agree on later runs.
						objRegVGI.SetValue("MachineGUID", _MachineGUID.ToString("N"));
						if (objRegLNL != null)
						{
							//Make sure to also update the LNL key
							objRegLNL.SetValue("MachineGUID", _MachineGUID.ToString("N"));
						}

					}
					catch
					{
						//a user may be unable to write to the registry; proceed instead of throwing a harsh error
					}
					finally
					{
						if (objRegLNL != null)
						{
							objRegLNL.Close();
						}
						if (objRegVGI != null)
						{
							objRegVGI.Close();
						}
					}
				}

				return _MachineGUID;
			}
		}

		public static void Init(string pServerAddress, string pAgentID, Guid pSessionGUID)
		{
			Init(pServerAddress, pAgentID, pSessionGUID, string.Empty);
		}
		public static void Init(string pServerAddress, string pAgentID)
		{
			Init(pServerAddress, pAgentID, Guid.NewGuid(), string.Empty);
		}
		public static void Init(string pServerAddress, string pAgentID, string pCertificateName)
		{
			Init(pServerAddress, pAgentID, Guid.NewGuid(), pCertificateName);
		}
		/// <summary>
		/// Setting the address to empty first makes the setter close and discard any existing
		/// channel, even when the new address equals the old one. The second assignment then finds
		/// an empty current address and closes nothing.
		/// </summary>
		public static void Init(string pServerAddress, string pAgentID, Guid pSessionGUID, string pCertificateName)
		{
			_AgentID = pAgentID;
			_SessionGUID = pSessionGUID;
			_CertificateName = pCertificateName;
			WebServiceNetworkAddress = "";
		    WebServiceNetworkAddress = pServerAddress;
		    EncryptorStore.CurrentClientCertificateName = pCertificateName;
		}

		public static string GenerateAgentID
		{
			get
			{
				// A GUID formatted "N" (32 hex digits, no dashes), then an underscore, then the
				// agent ID. The agent ID is "Unknown" if Init has not run.
				return MachineGUID.ToString("N") + "_" + _AgentID;
			}
		}

		public static string WebServiceNetworkAddress
		{
			get
			{
				return _WebServiceNetworkAddress;
			}
			set
			{
				// Only a change away from a non-empty address closes the channel, so the first
				// assignment after startup has nothing to close.
				if (!string.IsNullOrEmpty(_WebServiceNetworkAddress) && _WebServiceNetworkAddress != value)
				{
					CloseWCFClient();
					_AppUpdaterWS = null;
				}
				_WebServiceNetworkAddress = value;
			}
		}

		public static IAppUpdaterWS AppUpdaterWS
		{
			get
			{
				if (string.IsNullOrEmpty(WebServiceNetworkAddress))
				{
					throw new AppUpdaterException("Missing WebServiceNetworkAddress");
				}
				// Channel proxies implement IContextChannel, so the cast can read the state. A
				// faulted channel is replaced by a new one. GenerateWCFClient can return null,
				// which leaves the field null.
				if (_AppUpdaterWS == null || ((IContextChannel) _AppUpdaterWS).State == CommunicationState.Faulted)
				{
					_AppUpdaterWS = GenerateWCFClient(WebServiceNetworkAddress);
				}
				return _AppUpdaterWS;
			}
		}

		/// <summary>
		/// The binding the client and the service must share.
		/// </summary>
		public static NetTcpBinding CreateBinding()
		{
			// All four timeouts are 20 minutes and every size quota is int.MaxValue, so the
			// binding does not reject large messages.
			var objBinding = new NetTcpBinding();
			objBinding.ReceiveTimeout = new TimeSpan(0, 20, 0);
			objBinding.SendTimeout = new TimeSpan(0, 20, 0);
			objBinding.OpenTimeout = new TimeSpan(0, 20, 0);
			objBinding.CloseTimeout = new TimeSpan(0, 20, 0);
			objBinding.MaxReceivedMessageSize = int.MaxValue;
			objBinding.MaxBufferSize = int.MaxValue;
			objBinding.MaxBufferPoolSize = int.MaxValue;
			objBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
			objBinding.ReaderQuotas.MaxDepth = int.MaxValue;
			objBinding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
			objBinding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
			objBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;

			// Transport security is off. Encryption is added as an endpoint behavior in
			// GenerateWCFClient.
			objBinding.Security.Mode = SecurityMode.None;
			return objBinding;
		}

		private static IAppUpdaterWS GenerateWCFClient(string pNetworkAddress)
		{
			var objBinding = CreateBinding();
			EndpointIdentity endIdentify = new SpnEndpointIdentity("");
			var objEndpointAddress = new EndpointAddress(new Uri("net.tcp://" + pNetworkAddress), endIdentify);

			ChannelFactory<IAppUpdaterWS> objChannelFactory = null;
			objChannelFactory = new ChannelFactory<IAppUpdaterWS>(objBinding, objEndpointAddress);

			//hook up the encryption/decryption
			var objSME = new ServiceMessageEncrypting();
			objChannelFactory.Endpoint.Behaviors.Add(objSME);

			//create the client
			IAppUpdaterWS objClient = null;
			objClient = objChannelFactory.CreateChannel();
			// Only when the factory reports Opened does this set the operation timeout and reset
			// the chunk size. Otherwise it returns null.
			if (objChannelFactory.State == CommunicationState.Opened)
			{
				((IContextChannel) objClient).OperationTimeout = new TimeSpan(0, 20, 0);
                CurrentChunkSize = _iStartingChunkSize;
				return objClient;
			}
			return null;
		}

		/// <summary>
		/// Closes with a 10-second timeout and ignores any failure. It does not clear the cached
		/// field; the address setter does that itself.
		/// </summary>
		public static void CloseWCFClient()
		{
			if (_AppUpdaterWS != null)
			{
				try
				{
					((ICommunicationObject) _AppUpdaterWS).Close(new TimeSpan(0, 0, 10));
				}
				catch
				{
				}
			}
		}

		public static string ServiceStatus()
		{
			string strResult = null;
			int iCnt = MAX_SERVICE_RETRY_COUNT;
			// Pattern shared by every wrapper below. The maintenance and encryption fault codes
			// are rethrown at once without retry. Every other failure retries through the
			// AppUpdaterWS getter, which rebuilds a faulted channel.
			while (iCnt >= 0)
			{
				try
				{
					strResult = AppUpdaterWS.ServiceStatus(GenerateAgentID);
					// Setting the counter to -1 ends the loop after a success.
					iCnt = -1;
				}
				catch (Exception ex)
				{
					iCnt -= 1;
					if (ex is FaultException)
					{
					    if (((FaultException) ex).Code.Name == "AppUpdaterMaintenanceException" ||
					        ((FaultException) ex).Code.Name == "AppUpdaterEncryptionException")
					    {
					        throw ex;
					    }
					}
					if (iCnt < 0)
					{
						throw new AppUpdaterException("ServiceStatus Error", ex);
					}
				}
			}
			return strResult;
		}

		public static Manifest GetManifest(string ManifestName)
		{
			Manifest objResult = null;

			int iCnt = MAX_SERVICE_RETRY_COUNT;
			while (iCnt >= 0)
			{
				try
				{
					objResult = AppUpdaterWS.GetManifest(GenerateAgentID, ManifestName);
					iCnt = -1;
				}
				catch (Exception ex)
				{
					iCnt -= 1;
					if (ex is FaultException)
					{
					    if (((FaultException) ex).Code.Name == "AppUpdaterMaintenanceException" ||
					        ((FaultException) ex).Code.Name == "AppUpdaterEncryptionException")
					    {
					        throw ex;
					    }
					}
					if (iCnt < 0)
					{
						throw new AppUpdaterException("GetManifest Error", ex);
					}
				}
			}
			return objResult;
		}

		public static Manifest RefreshManifest(string ManifestName, string FileLibraryName, FileProperties FilePropertyOutOfSync)
		{
			Manifest objResult = null;
			int iCnt = MAX_SERVICE_RETRY_COUNT;
			while (iCnt >= 0)
			{
				try
				{
					// The first call in the process asks the server to refresh. Later calls only
					// fetch the manifest, at most MaxAllowedRefreshCalls (5) times in total, and
					// after that the exception below is raised.
					if (!HasCalledRefreshManifest)
					{
						objResult = AppUpdaterWS.RefreshManifest(GenerateAgentID, ManifestName, FileLibraryName, FilePropertyOutOfSync);
						// Set only after the call succeeds, so a failed refresh is retried as a
						// refresh rather than as a plain fetch.
						HasCalledRefreshManifest = true;
					}
					else if (MaxAllowedRefreshCalls > 0)
					{
						//Call the Manifest again without triggering a refresh
						objResult = AppUpdaterWS.GetManifest(GenerateAgentID, ManifestName);
						MaxAllowedRefreshCalls = MaxAllowedRefreshCalls - 1;
					}
					else
					{
						// The counter is already -1, so the catch drops it to -2 and wraps the
						// error without retrying.
						iCnt = -1;
						throw new Exception("Max refresh requests exceeded.");
					}
					iCnt = -1;
				}
				catch (Exception ex)
				{
					iCnt -= 1;
					if (ex is FaultException)
					{
					    if (((FaultException) ex).Code.Name == "AppUpdaterMaintenanceException" ||
					        ((FaultException) ex).Code.Name == "AppUpdaterEncryptionException")
					    {
					        throw ex;
					    }
					}
					if (iCnt < 0)
					{
						throw new AppUpdaterException("RefreshManifest Error", ex);
					}
				}
			}
			return objResult;
		}

		public static string GetManifestCheckSum(string ManifestName)
		{
			string strResult = null;
			int iCnt = MAX_SERVICE_RETRY_COUNT;
			while (iCnt >= 0)
			{
				try
				{
					strResult = AppUpdaterWS.GetManifestCheckSum(GenerateAgentID, ManifestName);
					iCnt = -1;
				}
				catch (Exception ex)
				{
					iCnt -= 1;
					if (ex is FaultException)
					{
					    if (((FaultException) ex).Code.Name == "AppUpdaterMaintenanceException" ||
					        ((FaultException) ex).Code.Name == "AppUpdaterEncryptionException")
					    {
					        throw ex;
					    }
					}
					if (iCnt < 0)
					{
						throw new AppUpdaterException("GetManifestCheckSum Error", ex);
					}
				}
			}
			return strResult;
		}

		public static bool SetActivityStatus(string ManifestName, string LibraryName, string Status)
		{
			var boolResult = false;
			int iCnt = MAX_SERVICE_RETRY_COUNT;
			while (iCnt >= 0)
			{
				try
				{
					boolResult = AppUpdaterWS.SetActivityStatus(GenerateAgentID, ManifestName, LibraryName, Status);
					iCnt = -1;
				}
				catch (Exception ex)
				{
					iCnt -= 1;
					if (ex is FaultException)
					{
					    if (((FaultException) ex).Code.Name == "AppUpdaterMaintenanceException" ||
					        ((FaultException) ex).Code.Name == "AppUpdaterEncryptionException")
					    {
					        throw ex;
					    }
					}
					if (iCnt < 0)
					{
						throw new AppUpdaterException("SetActivityStatus Error", ex);
					}
				}
			}
			return boolResult;
		}

		/// <summary>
		/// Makes a single attempt with no retry. Any error, including a missing address, is
		/// swallowed and reported as false.
		/// </summary>
		public static bool CloseConnection()
		{
			var boolResult = false;
			try
			{
				boolResult = AppUpdaterWS.CloseActivityStatus(GenerateAgentID);
			}
			catch
			{
			}
			return boolResult;
		}

		public static string GetFileCheckSum(string pFilePath)
		{
			try
			{
				// Hashes through a 1,200,000-byte buffer. Any failure, such as a missing or locked
				// file, returns an empty string instead of throwing.
				using (BufferedStream objFile = new BufferedStream(File.OpenRead(pFilePath), 1200000))
				{
					MD5 md5Hasher = new MD5CryptoServiceProvider();
					byte[] arrHashedBytes = null;
					arrHashedBytes = md5Hasher.ComputeHash(objFile);
                    Logger.Info("CheckSumed:"+pFilePath);
					var objSb = new StringBuilder();
					// Each of the 16 MD5 bytes becomes two lowercase hex digits, giving a
					// 32-character string; for example, byte 0x0A becomes "0a".
					for (int i = 0; i < arrHashedBytes.Length; i++)
					{
						objSb.Append(arrHashedBytes[i].ToString("x2"));
					}
					return objSb.ToString();
				}
			}
			catch
			{
				return string.Empty;
			}
		}
		public static string GetStringCheckSum(string pString)
		{
			try
			{
				MD5 md5Hasher = new MD5CryptoServiceProvider();
				byte[] arrHashedBytes = null;
				// ASCII encoding turns characters outside ASCII into '?', so strings that differ
				// only in such characters hash the same. A null input ends in the catch and
				// returns an empty string.
				arrHashedBytes = md5Hasher.ComputeHash(System.Text.Encoding.ASCII.GetBytes(pString));
				var objSb = new StringBuilder();
				for (int i = 0; i < arrHashedBytes.Length; i++)
				{
					objSb.Append(arrHashedBytes[i].ToString("x2"));
				}
				return objSb.ToString();
			}
			catch
			{
				return string.Empty;
			}
		}
		public static bool SetFileDate(string pClientFilePath, DateTime pDateTime)
		{
			try
			{
				// If this succeeds and the next call fails, the last-write time stays changed
				// while false is returned.
				File.SetLastWriteTime(pClientFilePath, pDateTime);
				File.SetCreationTime(pClientFilePath, pDateTime);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static FileProperties GetFileProperties(string pBasePath, string pRelativeFilePath)
		{
			ManifestFileCache objManifestFileCache = null;
			// With no cache, the checksum is always computed from the file.
			return GetFileProperties(pBasePath, pRelativeFilePath, ref objManifestFileCache, null, FileOverrideTypes.Always, FileOverrideExistTypes.Any);
		}

		public static FileProperties GetFileProperties(string pBasePath, string pRelativeFilePath, ref ManifestFileCache objManifestFileCache, string pLibraryName, FileOverrideTypes pFOT, FileOverrideExistTypes pFOET)
		{
			// Leading backslashes are trimmed because Path.Combine returns a rooted second
			// argument unchanged, which would discard the base path.
			string strFilePath = Path.Combine(pBasePath, pRelativeFilePath.TrimStart('\\'));
			// Rejects relative paths that resolve outside the base, for example "..\other\x.dll".
			if (!IsInsideBasePath(pBasePath, strFilePath))
			{
				throw new AppUpdaterException("Invalid RelativeFilePath: " + pRelativeFilePath);
			}
			var objResult = new FileProperties();
			objResult.RelativeFilePath = pRelativeFilePath;
			objResult.LastModified = File.GetLastWriteTimeUtc(strFilePath);
			objResult.FileOverrideType = pFOT;
			objResult.FileOverrideExistType = pFOET;

			// A missing file is reported with Size -1 and keeps the default empty checksum.
			objResult.Size = -1;
			var objFileInfo = new FileInfo(strFilePath);
			if (objFileInfo.Exists)
			{
				objResult.Size = objFileInfo.Length;

				if (objManifestFileCache != null)
				{
					FileCache objFileCache = objManifestFileCache.FindFile_ByName(pLibraryName, pRelativeFilePath);
					if (objFileCache != null)
					{
						//validate lastmodified and size, and reuse the cached checksum to save CPU time
						if (IsMatch_LastModified(objFileCache.LastModified, objResult.LastModified) && objFileCache.Size == objResult.Size)
						{
							objResult.CheckSum = objFileCache.CheckSum;
						}
						else
						{
							//Remove the file if there is a mismatch.
							objManifestFileCache.RemoveFile(objFileCache);
						}
					}
				}

				// Empty when there is no cache, no entry, a stale entry that was just removed, or
				// a cached empty checksum. Only in those cases is the file hashed again.
				if (string.IsNullOrEmpty(objResult.CheckSum))
				{
					objResult.CheckSum = GetFileCheckSum(strFilePath);
				}
			}
			return objResult;
		}

		private static bool IsInsideBasePath(string pBasePath, string pFilePath)
		{
			// An empty base means the current directory. The trailing separator keeps "C:\app"
			// from matching "C:\app2\x.dll". A relative path that resolves to the base itself has
			// no trailing separator and is rejected.
			string strBase = Path.GetFullPath(string.IsNullOrEmpty(pBasePath) ? "." : pBasePath);
			if (!strBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				strBase += Path.DirectorySeparatorChar;
			}
			string strFull = Path.GetFullPath(pFilePath);
			return strFull.StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
		}

		public static bool IsMatch_LastModified(DateTime dt1, DateTime dt2)
		{
			//for datetime values, some code may change the time (make it greater) while saving to a file (or even when in memory)
			//the operations is very consistent, but can be 1 or 2 seconds off, so we to allow for some tolerance when comparing dates 
			TimeSpan objTs = dt1.Subtract(dt2);
			// Checks parts of the difference in either direction. A 2.9 s gap has Seconds 2 and
			// matches, while 3 s does not. A gap of exactly one day has zero hours, minutes and
			// seconds, so only the TotalDays check rejects it.
			if (objTs.Hours == 0 && objTs.Minutes == 0 && Math.Abs(objTs.Seconds) <= 2 && Math.Floor(Math.Abs(objTs.TotalDays)) == 0)
			{
				return true;
			}
			return false;
		}

    }

}
