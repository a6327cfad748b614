/*
 * Activates products against one machine's hardware. GetFingerprint builds "NAME:value" lines from
 * network, drive, processor, board, firmware, Windows and video identifiers plus the product id.
 * Activate prefixes the serial to these lines, TripleDES-encrypts and base64-encodes the text,
 * posts it to the activation server, and stores the decoded reply in the SQLite Fingerprints
 * table. IsCodeValid decrypts that stored record and scores how many hardware values still match
 * the current machine. The Check* methods wrap this in a dialog loop, and Deactivate sends the
 * stored record back and deletes it. Most hardware lookups are cached in static fields once read.
 */
namespace DORDANOR.forms.activation
{
	using System;
	using System.Collections.Generic;
	using System.Management;
	using System.IO;
	using System.Net;
	using System.Net.NetworkInformation;
	using System.Security.Cryptography;
	using System.Text;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using DORDANOR.data;
	using DORDANOR.data.files;
	using DORDANOR.data.database;

	/// <summary>
	/// All members are static, so the lazily created cipher and the cached hardware strings are
	/// shared by every caller in the process.
	/// </summary>
	public class Activation
	{
		static Activation ( )
		{
		}

		/// <exception cref="COMException">when WMI is not supported</exception>
		public static bool CheckCourseActivation(short prodId, string courseName, out string password)
		{
			password = null;
			try
			{
				// Only a result of 1 means activated. A result of 0 (no matching record or too few
				// hardware matches) or -1 (serial marked used) starts the activation flow.
				if (Activation.IsCodeValid(prodId, out password) != 1) // activated correctly?
				{
					DialogResult answer;
					// The user is asked about continuing without a connection. Only an explicit No
					// aborts; any other answer goes on to the activation form.
					if ( ! Activation.IsInternetConnection())
					{
						answer = Txt.MessageRequest_No(Txt.get("activation.error.internet-access"));
						if (answer == DialogResult.No) return false;
					}

					using (ActivateCourseForm form = new ActivateCourseForm(prodId, courseName))
					{
						bool isValid = false;
						// After each confirmed dialog, the stored record is read again, because
						// the activation itself happens outside this loop. A result of 0 offers
						// Retry or Cancel, -1 ends the flow, and 1 leaves the loop.
						do
						{
							if (form.ShowDialog() == DialogResult.Cancel)
								return false;

							switch (IsCodeValid(prodId, out password))
							{
								case 0:
									answer = MessageBox.Show(null,
														 Txt.get("activation.error.serial-incorrect"),
														 Txt.get("global.title.error"),
														 MessageBoxButtons.RetryCancel,
														 MessageBoxIcon.Error);
									if (answer != DialogResult.Retry)
										return false;
									break;

								case 1:
									isValid = true;
									break;

								case -1:
									Txt.MessageError(Txt.get("activation.error.serial-used"));
									return false;

							}
						} while ( ! isValid);
					}
				}
				return true;
			}
			catch (Exception e) when (e is COMException || e is NotImplementedException)
			{
				Txt.MessageError(Txt.get("activation.error.no-wmi"));
				return false;
			}
		}

		public static bool DeactivateCourse(string coursePath, string courseName, IWin32Window owner)
		{
			if ( ! File.Exists(coursePath))
				return false;

			short prodId = 0;
			// Patch product ids are collected before the test, so a course that is not secured
			// still offers deactivation when it has patches.
			List<short> patches = new List<short>(SmdifManager.GetSmdifProductIds(coursePath).Values);
			if (DataInputStream.isArchiveSecured(coursePath, out prodId) || patches.Count > 0)
			{
				using (DeactivateCourseForm form = new DeactivateCourseForm(prodId, courseName, patches))
				{
					// Any dialog result other than Yes or No, such as Cancel, falls through to the
					// final false without a message.
					switch (form.ShowDialog(owner))
					{
						case DialogResult.Yes:
							Txt.MessageInfo(Txt.get("activation.info.deactivated"));
							return true;

						case DialogResult.No:
							Txt.MessageError(string.Format("{0}\n\n{1}",
														   Txt.get("activation.error.deactivation-failed"),
														   form.error));
							return false;
					}
				}
			}

			return false;
		}

		public static Dictionary<string, string> CheckPatchesActivation(out bool patchesActivated, string coursePath)
		{
			return CheckPatchesActivation(out patchesActivated, coursePath, String.Empty, String.Empty);
		}

		public static Dictionary<string, string> CheckPatchesActivation(out bool patchesActivated, string coursePath, string courseName)
		{
			return CheckPatchesActivation(out patchesActivated, coursePath, courseName, String.Empty);
		}

		/// <summary>
		/// Each patch product id is checked in turn, and the user may be prompted once per
		/// unactivated patch. A single failure clears patchesActivated, but later patches are still
		/// checked. Passwords are keyed by the patch key, and the first one found for a key wins.
		/// When no password is collected, the result is null rather than an empty dictionary, even
		/// if every patch is activated.
		/// </summary>
		public static Dictionary<string, string> CheckPatchesActivation(out bool patchesActivated, string coursePath, string courseName, string buyUrl)
		{
			patchesActivated = true;
			Dictionary<string, string> passwords = new Dictionary<string, string>();

			foreach (KeyValuePair<string, short> kvp in SmdifManager.GetSmdifProductIds(coursePath))
			{
				string password = null;
				if (CheckPatchActivation(kvp.Value, out password, courseName))
				{
					// An activated record may carry no password, and such entries are left out of
					// the result.
					if (password != null && !passwords.ContainsKey(kvp.Key)) passwords.Add(kvp.Key, password);
				}
				else
					patchesActivated = false;
			}

			if (passwords.Count > 0) return passwords;
			return null;
		}

		/// <exception cref="COMException">when WMI is not supported</exception>
		public static bool CheckPatchActivation(short productId, out string password, string courseName)
		{
			password = null;
			try
			{
				if (Activation.IsCodeValid(productId, out password) != 1) // activated correctly?
				{
					// The prompt only appears when the connectivity test fails, because the &&
					// stops before the message box when a connection exists.
					if ( ! Activation.IsInternetConnection() &&
						 DialogResult.No == Txt.MessageRequest_No(Txt.get("activation.error.internet-access")))
						return false;

					using (var form = new ActivatePatchForm(productId, courseName))
					{
						while (true)
						{
							form.Reset();
							if (form.ShowDialog() == DialogResult.Cancel)
								return false;

							switch (Activation.IsCodeValid(productId, out password))
							{
								case 0:
									if (DialogResult.Retry !=
										MessageBox.Show(null,
														Txt.get("activation.error.serial-incorrect"),
														Txt.get("global.title.error"),
														MessageBoxButtons.RetryCancel,
														MessageBoxIcon.Error))
										return false;
									break;

								case 1:
									return true;

								case -1:
									Txt.MessageError(Txt.get("activation.error.serial-used"));
									return false;

							}
						}
					}
				}
				return true;
			}
			catch (Exception e) when (e is COMException || e is NotImplementedException)
			{
				Txt.MessageError(Txt.get("activation.error.no-wmi"));
				return false;
			}
		}

		/// <exception cref="COMException">when WMI is not supported</exception>
		public static int Activate(string serial, short prodId)
		{
			try
			{
				Txt.Busy(true);
				// The request text is "SERIAL:<serial>" on the first line, followed by the
				// fingerprint lines that end with PROD ID.
				string key      = "SERIAL:" + serial + '\n' + Activation.GetFingerprint(prodId);
				var request     = (HttpWebRequest)WebRequest.Create(URI + ACTIVATE);
				request.Proxy   = WebRequest.DefaultWebProxy;
				request.KeepAlive  = false;
				request.Method  = "POST";
				ServicePoint sp = ServicePointManager.FindServicePoint(request.RequestUri);
				// Turning off Expect100Continue makes the POST send its body at once instead of
				// waiting for a 100 Continue response first.
				if (sp.Expect100Continue)
					sp.Expect100Continue = false;

				string     text;
				byte[]     buffer;
				using (Stream stream = request.GetRequestStream())
				{
					// The body goes through three steps: TripleDES ciphertext, then base64 text,
					// then ASCII bytes of that text.
					buffer = Activation.EncryptKey(key);
					text   = Convert.ToBase64String(buffer);
					buffer = Encoding.ASCII.GetBytes(text);
					stream.Write(buffer, 0, buffer.Length);
					stream.Close();
				}

				int length = 0;
				// Only one Read of at most 1024 bytes is made, so the reply is whatever that
				// single call returns.
				buffer     = new byte[1024];
				using (Stream stream = request.GetResponse().GetResponseStream())
				{
					length = stream.Read(buffer, 0, buffer.Length);
				}
				text   = Encoding.ASCII.GetString(buffer, 0, length);
				buffer = Convert.FromBase64String(text);
				// The decoded reply is stored without further processing. DecryptData later
				// decrypts it with the same TripleDES settings, so the server must answer in that
				// format.
				storeFingerprint(prodId, buffer, serial);
				return 0;
			}
			catch (WebException e)
			{
				DORDANOR.data.Txt.logException(e);
				return -1;
			}
			catch (Exception e) when (e is COMException || e is NotImplementedException)
			{
				return -2;
			}
			finally
			{
				Txt.Busy(false);
			}
		}

		public static bool IsActivated(short productId)
		{
			string password = null;
			return Activation.IsCodeValid(productId, out password) == 1;
		}

		/// <summary>
		/// A course counts as activated only when its archive is secured and the product id read
		/// from it passes IsCodeValid.
		/// </summary>
		public static bool IsActivated(string coursePath)
		{
			if ( ! File.Exists(coursePath))
				return false;

			short productId = 0;
			return DataInputStream.isArchiveSecured(coursePath, out productId) && Activation.IsActivated(productId);
		}

		/// <summary>
		/// A course with no patches returns true, because the loop has nothing to reject.
		/// </summary>
		public static bool ArePatchesActivated(string coursePath)
		{
			foreach (KeyValuePair<string, short> kvp in SmdifManager.GetSmdifProductIds(coursePath))
			{
				if ( ! Activation.IsActivated(kvp.Value))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns 1, 0 or -1. A missing or unreadable record gives an empty string, so every
		/// lookup yields "" and the result is 0.
		/// </summary>
		public static int IsCodeValid(short prodId, out string password)
		{
			string def = Activation.DecryptData(prodId);
			int recordedProdId = 0;
			password = null;

			int.TryParse(GetSerialNumber("PROD ID", def), out recordedProdId);
			if (recordedProdId != prodId)
				return 0;

			string valid = GetSerialNumber("VALID", def);
			if (valid == "-1")
				return -1;

			if (valid == "1")
			{
				int exact = 0;
				string hash = Activation.GetMacAddress();
				// MAC and WINSERIAL matches are worth 2 points each, and the other five are worth
				// 1, for a maximum of 9. A value that is empty on this machine is skipped, which
				// lowers the reachable total.
				if (hash.Length > 0)
					exact += (GetSerialNumber("MAC", def).CompareTo(hash) == 0 ? 2 : 0);

				hash = Activation.GetDriveSerialNumber();
				if (hash.Length > 0)
					exact += (GetSerialNumber("C DRV", def).CompareTo(hash) == 0 ? 1 : 0);

				hash = Activation.GetCPUId();
				if (hash.Length > 0)
					exact += (GetSerialNumber("CPU ID", def).CompareTo(hash) == 0 ? 1 : 0);

				hash = Activation.GetMotherboardName();
				if (hash.Length > 0)
					exact += (GetSerialNumber("MBOARD", def).CompareTo(hash) == 0 ? 1 : 0);

				hash = Activation.GetBIOSDate();
				if (hash.Length > 0)
					exact += (GetSerialNumber("BIOS", def).CompareTo(hash) == 0 ? 1 : 0);

				hash = Activation.GetWinSerialHash();
				if (hash.Length > 0)
					exact += (GetSerialNumber("WINSERIAL", def).CompareTo(hash) == 0 ? 2 : 0);

				hash = Activation.GetVideoCardHash();
				if (hash.Length > 0)
					exact += (GetSerialNumber("VIDEO ID", def).CompareTo(hash) == 0 ? 1 : 0);

				// At least 6 points are needed. If only the drive serial changed, the score is 8
				// and passes. If the network card is replaced and Windows reinstalled, 4 points
				// are lost, the score is 5, and it fails.
				if (exact > 5)
				{
					password = GetSerialNumber("PASSWORD", def);
					return 1;
				}
				return 0;
			}
			return 0;
		}

		/// <exception cref="COMException">when WMI is not supported</exception>
		/// <exception cref="WebException">http related error</exception>
		public static bool Deactivate(short prodId, ref string message)
		{
			try
			{
				Txt.Busy(true);
				string inKey = Activation.DecryptData(prodId);
				if (String.IsNullOrEmpty(inKey)) // Fingerprint for no-serial products not stored
					return true;

				var request        = (HttpWebRequest)WebRequest.Create(URI + DEACTIVATE);
				request.Proxy  = WebRequest.DefaultWebProxy;
				request.KeepAlive  = false;
				request.Method     = "POST";
				ServicePoint point = ServicePointManager.FindServicePoint(request.RequestUri);
				if (point.Expect100Continue)
					point.Expect100Continue = false;

				byte[] outArray;
				string outString;
				using (Stream stream = request.GetRequestStream())
				{
					outArray  = Activation.EncryptKey(inKey);
					outString = Convert.ToBase64String(outArray);
					outArray  = Encoding.ASCII.GetBytes(outString);
					stream.Write(outArray, 0, outArray.Length);
					stream.Close();
				}

				var response = (HttpWebResponse)request.GetResponse();
				var read     = new StreamReader(response.GetResponseStream());
				read.ReadToEnd();
				response.Close();
				deleteFingerprint(prodId);
				message = string.Empty;
				return true;
			}
			catch (WebException e)
			{
				DORDANOR.data.Txt.logException(e);
				message = e.Message;
				return false;
			}
			finally
			{
				Txt.Busy(false);
			}
		}

		/// <summary>
		/// A DNS lookup and then a TCP connection to port 80 of the activation host must both
		/// succeed. Any exception from either step counts as no connection.
		/// </summary>
		public static bool IsInternetConnection()
		{
			try
			{
				Dns.GetHostEntry("www.activation-server.example");
				using (var socket = new System.Net.Sockets.TcpClient("www.activation-server.example", 80))
				{
					socket.Close();
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Creates the shared TripleDES instance once, from the ASCII bytes of the constant key and
		/// IV strings. Zero padding adds trailing NUL bytes to the plaintext, which DecryptData
		/// strips.
		/// </summary>
		private static void InitDes()
		{
			if (Activation.des != null)
				return;

			var key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_24_CHARS");
			var iv  = Encoding.ASCII.GetBytes("IV_PLACE");
			des    = TripleDES.Create();
			des.IV = iv;
			des.Key = key;
			des.Mode = CipherMode.CBC;
			des.Padding = PaddingMode.Zeros;
		}

		private static byte[] EncryptKey(string inKey)
		{
			Activation.InitDes();
			// A new encryptor is created on every call, so no transform state carries over between
			// requests.
			ICryptoTransform encryptor = Activation.des.CreateEncryptor();
			byte[] inArray = Encoding.ASCII.GetBytes(inKey);
			return encryptor.TransformFinalBlock(inArray, 0, inArray.Length);
		}

		/// <summary>
		/// Returns the decrypted record text. An empty string comes back when no row exists, when
		/// the blob length is 0, or when any exception occurs, and the exception is logged.
		/// </summary>
		private static string DecryptData(short prodId)
		{
			try
			{
				SQLite db = SQLite.getInstance();
				// The blob length is selected with the data so the byte buffer can be sized before
				// GetBytes copies into it.
				db.prepareQuery("SELECT length(Data), Data FROM Fingerprints WHERE ProductId = $Id");
				db.addParam("Id", prodId);
				using (var query = db.executeReader())
				{
					if (query.Read())
					{
						int length = query.GetInt32(0);
						if (length > 0)
						{
							byte[] outArray = new byte[length];
							query.GetBytes(1, 0, outArray, 0, length);

							Activation.InitDes();
							ICryptoTransform decryptor = Activation.des.CreateDecryptor();
							byte[] clearData = decryptor.TransformFinalBlock(outArray, 0, outArray.Length);
							return Encoding.ASCII.GetString(clearData).TrimEnd('\0'); // remove trailing padding
						}
					}
				}
			}
			catch (Exception e)
			{
				Txt.logException(e);
			}
			return ""; // not found
		}

		/// <summary>
		/// The existing row is deleted before inserting, so this path keeps at most one fingerprint
		/// row per product. The serial is stored only as the Txt.md5 value.
		/// </summary>
		private static void storeFingerprint(short prodId, byte[] data, string serial)
		{
			SQLite db = SQLite.getInstance();
			deleteFingerprint(prodId);
			db.prepareQuery("INSERT INTO Fingerprints (ProductId, Data, Serial) VALUES ($Id, $Data, $Serial)");
			db.addParam("Id", prodId);
			db.addParam("Data", data);
			db.addParam("Serial", Txt.md5(serial));
			db.executeNonQuery();
		}

		private static void deleteFingerprint(short prodId)
		{
			SQLite db = SQLite.getInstance();
			db.prepareQuery("DELETE FROM Fingerprints WHERE ProductId = $Id");
			db.addParam("Id", prodId);
			db.executeNonQuery();
		}

		/// <summary>
		/// Finds the first occurrence of name and skips one more character for the colon. The value
		/// runs to the next newline or to the end. For example, with "MAC:00aa\nC DRV:1234" and
		/// name "C DRV", the name is at 9, the value starts at 15, it ends at 19, and the result is
		/// "1234".
		/// </summary>
		private static string GetSerialNumber(string name, string key)
		{
			int pos = key.IndexOf(name);
			if (pos == -1)
				return "";

			int crlf = key.IndexOf('\n', pos);
			if (crlf == -1)
				crlf = key.Length;

			pos = pos + name.Length + 1;
			return key.Substring(pos, crlf - pos);
		}

		/// <summary>
		/// The line names here must stay identical to those IsCodeValid reads back, and PROD ID
		/// must remain the product id that the record is checked against.
		/// </summary>
		private static string GetFingerprint(short prodId)
		{
			var sb = new StringBuilder(128);
			sb.Append("MAC:");
			sb.Append(Activation.GetMacAddress());
			sb.Append("\nC DRV:");
			sb.Append(Activation.GetDriveSerialNumber());
			sb.Append("\nCPU ID:");
			sb.Append(Activation.GetCPUId());
			sb.Append("\nMBOARD:");
			sb.Append(Activation.GetMotherboardName());
			sb.Append("\nBIOS:");
			sb.Append(Activation.GetBIOSDate());
			sb.Append("\nWINSERIAL:");
			sb.Append(Activation.GetWinSerialHash());
			sb.Append("\nVIDEO ID:");
			sb.Append(Activation.GetVideoCardHash());
			sb.Append("\nPROD ID:");
			sb.Append(prodId);
			return sb.ToString();
		}

		/// <summary>
		/// Matching is exact and case-sensitive. An absent property or a null value gives "".
		/// </summary>
		private static string GetProperty(string name, ManagementObject obj)
		{
			foreach (PropertyData pd in obj.Properties)
			{
				if (name.CompareTo(pd.Name) == 0)
				{
					if (pd.Value != null)
						return pd.Value.ToString();
					break;
				}
			}
			return "";
		}

		/// <summary>
		/// Among non-loopback interfaces of known type, the last one enumerated wins, so the result
		/// follows the order the system returns.
		/// </summary>
		private static string GetMacAddress()
		{
			if (mac != null)
				return mac;

			mac = "";
			// retrieve the network interfaces (NICs)
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (nic.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
					nic.NetworkInterfaceType != NetworkInterfaceType.Unknown)
				{
					PhysicalAddress sit = nic.GetPhysicalAddress();
					byte[] addr = sit.GetAddressBytes();
					mac = Activation.Bin2Hex(addr);
				}
			}
			return mac;
		}

		private static string GetDriveSerialNumber()
		{
			if (drive != null)
				return drive;

			drive = "";
			// Reads the volume serial of the C: logical disk. A null value leaves the cached
			// result as "".
			var cDrive = new ManagementObject("Win32_LogicalDisk.DeviceID=\"C:\"");
			cDrive.Get();
			if (cDrive["VolumeSerialNumber"] != null)
				drive = cDrive["VolumeSerialNumber"].ToString();

			return drive;
		}

		private static string GetCPUId()
		{
			// Get the CPUId
			if (cpu != null)
				return cpu;

			cpu = "";
			var mc   = new ManagementClass("Win32_Processor");
			var mcol = mc.GetInstances();
			// When several processors are listed, the ProcessorId of the last instance is kept.
			foreach (ManagementObject mo in mcol)
			{
				PropertyData pd = mo.Properties["ProcessorId"];
				if (pd != null && pd.Value != null)
					cpu = pd.Value.ToString();
			}

			return cpu;
		}

		private static string GetMotherboardName()
		{
			if (mboard != null)
				return mboard;

			mboard = "";
			var motherboard = new ManagementClass("Win32_BaseBoard");
			var board       = motherboard.GetInstances();
			foreach (ManagementObject tmp in board)
			{
				PropertyData pd = tmp.Properties["Product"];
				if (pd != null && pd.Value != null)
					mboard = pd.Value.ToString();
			}

			return mboard;
		}

		private static string GetBIOSDate()
		{
			if (bios != null)
				return bios;

			bios = "";
			var biosClass = new ManagementClass("Win32_BIOS");
			var objBios   = biosClass.GetInstances();
			foreach (ManagementObject tmp in objBios)
			{
				PropertyData pd = tmp.Properties["ReleaseDate"];
				if (pd != null && pd.Value != null)
					bios = pd.Value.ToString();
			}

			return bios;
		}

		/// <summary>
		/// This lookup is not cached and runs WMI on every call. It returns the hex form of the
		/// first non-empty serial's string hash.
		/// </summary>
		private static string GetWinSerialHash()
		{
			String    serial;
			var installdate = new ManagementClass("Win32_OperatingSystem");
			var install     = installdate.GetInstances();
			foreach (ManagementObject tmp in install)
			{
				PropertyData serialnumber = tmp.Properties["SerialNumber"];
				if (serialnumber != null && serialnumber.Value != null)
				{
					serial = serialnumber.Value.ToString();
					if (serial != null && serial.Length > 0)
					{
						return String.Format("{0:X}", serial.GetHashCode());
					}
				}
			}
			return "";
		}

		private static string GetVideoCardHash()
		{
			if (video != null)
				return video;

			string signature;
			video = "";
			var videoCard = new ManagementClass("Win32_VideoController");
			var cards     = videoCard.GetInstances();
			foreach (ManagementObject card in cards)
			{
				// Only cards reporting Availability "3" and ConfigManagerErrorCode "0" are used.
				// The last such card's combined name, processor and memory text is hashed.
				if (GetProperty("Availability", card).CompareTo("3") == 0 &&
					GetProperty("ConfigManagerErrorCode", card).CompareTo("0") == 0)
				{
					signature = GetProperty("Name", card);
					signature += GetProperty("VideoProcessor", card);
					signature += GetProperty("AdapterRAM", card);
					video = String.Format("{0:X}", signature.GetHashCode());
				}
			}
			return video;
		}

		/// <summary>
		/// Converts 1-5 bytes (8-40bit) information into hex representation
		/// </summary>
		/// <param name="bin">1-5 bytes of binary information</param>
		/// <returns>hex representation of that information</returns>
		private static string Bin2Hex(byte[] bin)
		{
			// Each byte becomes two lowercase hex digits, for example {0x0A, 0xFF} gives "0aff".
			var tmp = new StringBuilder(bin.Length * 2);
			foreach (byte b in bin)
				tmp.Append(b.ToString("x").PadLeft(2, '0'));
			return tmp.ToString();
		}

		/// <summary>
		/// ACTIVATE and DEACTIVATE are appended to this base to form the two POST endpoints.
		/// </summary>
		private const string URI       = "http://www.activation-server.example/activation/";
		private const string ACTIVATE  = "activate.php";
		private const string DEACTIVATE = "deactivate.php";
		private static TripleDES des;
		/// <summary>
		/// In these caches, null means not yet looked up, while "" means looked up with nothing
		/// found, so a failed lookup is not repeated.
		/// </summary>
		private static string mac, drive, cpu, mboard, bios, winserial, video;
	}
}
