/*
 * Binds a license key file to one Windows machine, checks its registration state, and exchanges
 * XML requests with remote registration and update services. KeyManager holds one Key in _key and
 * stores it as a binary file at _filePath. CreateKey builds that key from a master key, an
 * installation key and hardware values. InitializeKey, CheckRegistration, KeyExistsAndIsValid and
 * the identifier getters reload _key from disk; the other members use whatever _key already holds,
 * so one of these loading calls must come first. Stored strings pass through EncryptData and
 * DecryptData. UpdateWebserviceManager posts version queries to the update service URL of the
 * Configuration it is given.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Webservice.Controller;
using IxriNo.DataWarehouse.Webservice.Models;
using CyraRex.Initialize.Model;
using System;
using System.IO;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Xml;

namespace CyraRex.Initialize.Controller {
	public class KeyManager {

		#region Attributes

		/// <summary>
		/// The key currently in memory; it stays null until CreateKey or a loading method runs, and
		/// members that read it without reloading throw until then.
		/// </summary>
		private Key _key;
		private string _filePath;
		/// <summary>
		/// Length of the test period in days, measured from Key.Created.
		/// </summary>
		private const int TEST_PERIOD = 5;
		/// <summary>
		/// Ten characters indexed by a single decimal digit 0-9 when the offline registration key
		/// is built, so every index is in range.
		/// </summary>
		private const string MAPPING = "THORENILSB";
		/// <summary>
		/// Starting salt and its growth for EncryptData/DecryptData: the salt added to character i
		/// is (i+1)(i+2), giving 2, 6, 12, 20, and so on.
		/// </summary>
		private const int CRYPT_KEY = 0;
		private const int CRYPT_SALT = 2;
		private const int CRYPT_SALT_ADD = 2;

		#endregion

		#region Properties

		public string FilePath {
			get { return _filePath; }
		}

		#endregion
       
		#region Constructor

		/// <summary>
		/// Only stores the path; no file is read here.
		/// </summary>
		public KeyManager(string keyFilePath) {
			_filePath = keyFilePath;
		}

		#endregion

		#region Methods

		public void InitializeKey() {
			_key = DeserializeKey(_filePath);
		}

		/// <summary>
		/// The checks run in order and the first failure wins, so only one message is ever added. A
		/// key with no Registered date fails with an empty message, which separates "not registered
		/// yet" from "registration broken". If both online and offline keys are present, both must
		/// pass.
		/// </summary>
		public bool CheckRegistration(ref string errorMessage) {
			bool result = true;

			errorMessage = string.Empty;

			_key = DeserializeKey(_filePath);

			if(!_key.Registered.HasValue) {
				result = false;
			} else if(_key.Created > _key.Registered) {
				result = false;
                errorMessage += "Error: The registration is less than the creation date.";
			} else if(_key.Registered > DateTime.Now) {
				result = false;
                errorMessage += "Error: The registration date is in the future.";
			} else if(string.IsNullOrEmpty(_key.OnlineRegistrationKey) && string.IsNullOrEmpty(_key.OfflineRegistrationKey)) {
				result = false;
                errorMessage += "Error: There are no registry keys.";
			} else if(!string.IsNullOrEmpty(_key.OnlineRegistrationKey) && !CheckOnlineRegistrationKey(DecryptData(_key.OnlineRegistrationKey))) {
				result = false;
                errorMessage += "Error: The online registration key is invalid.";
			} else if(!string.IsNullOrEmpty(_key.OfflineRegistrationKey) && !CheckOfflineRegistrationKey(DecryptData(_key.OfflineRegistrationKey))) {
				result = false;
                errorMessage += "Error: The offline registration key is invalid.";
			}

			return result;
		}

		/// <summary>
		/// Requires _key to be loaded already. On success, the key is stored in its encoded form,
		/// stamped with the current time and written back to _filePath. Unlike CheckRegistration,
		/// errorMessage is appended to and not cleared.
		/// </summary>
		public bool SetOfflineRegistration(string registrationKey, ref string errorMessage) {
			bool result = true;
			if(CheckOfflineRegistrationKey(registrationKey)) {
				_key.OfflineRegistrationKey = EncryptData(registrationKey);
				_key.Registered = DateTime.Now;
				SerializeKey(_filePath);
			} else {
				errorMessage += "Error: The offline registration key is invalid.";
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Checks a given registration key IS VALID (registered)
		/// </summary>
		/// <param name="enteredRegistrationKey">given RegKey</param>
		/// <returns>true = registered, false= wrong key</returns>
		public bool CheckOfflineRegistrationKey(string enteredRegistrationKey) {
			// The installation key is decoded before the expected value is computed from it.
			return CheckOfflineRegistrationKey(DecryptData(_key.InstallationKey), enteredRegistrationKey);
		}

		public bool CheckOfflineRegistrationKey(string key, string enteredRegistrationKey) {
			string registrationKey = CalculateOfflineRegistrationKeyChecksum(key);
			return (enteredRegistrationKey == registrationKey);
		}

		/// <summary>
		/// Calculates the offline registration key created from a installation key
		/// </summary>
		/// <param name="installationKey">Installationskey</param>
		private static string CalculateOfflineRegistrationKeyChecksum(string installationKey) {
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			ASCIIEncoding ae = new ASCIIEncoding();
			string _registrationKey = string.Empty;

			byte[] Chars = ae.GetBytes(installationKey);
			byte[] hash = md5.ComputeHash(Chars);

			string s0 = Convert.ToString(hash[0]),
			s1 = Convert.ToString(hash[3]),
			s2 = Convert.ToString(hash[7]),
			s3 = Convert.ToString(hash[11]);

			s0 = s0.Substring(s0.Length - 1, 1);
			s1 = s1.Substring(s1.Length - 1, 1);
			s2 = s2.Substring(s2.Length - 1, 1);
			s3 = s3.Substring(s3.Length - 1, 1);
			_registrationKey += MAPPING[Convert.ToInt32(s0)].ToString();
			_registrationKey += MAPPING[Convert.ToInt32(s1)].ToString();
			_registrationKey += MAPPING[Convert.ToInt32(s2)].ToString();
			_registrationKey += MAPPING[Convert.ToInt32(s3)].ToString();
			return _registrationKey;
		}

		/// <summary>
		/// Only the last character of registrationKey is compared: it must equal the checksum
		/// computed over the installation key without its own last character. An empty
		/// registrationKey would throw, so callers check for empty first.
		/// </summary>
		private bool CheckOnlineRegistrationKey(string registrationKey) {
			string installationKey = DecryptData(_key.InstallationKey);
			string registrationKey2 = Checksum.CalculateOnlineRegistrationKeyChecksum(installationKey.Substring(0, installationKey.Length - 1));
			return (registrationKey[registrationKey.Length - 1].ToString() == registrationKey2);
		}

		/// <summary>
		/// Returns true for "1" and false for "0". It returns null for "-1", for a missing or
		/// unexpected value, for a response with another action, and when any exception is thrown;
		/// exceptions are logged.
		/// </summary>
		public bool? CheckMasterKeyActivation(Configuration configuration, ref string errorMessage) {
			bool? result = null;
			try {
				HttpXmlRequest req = new HttpXmlRequest() {
					Action = "CheckMasterKeyActivationRequest",
					Parameters = {
						new Parameter() { Key = "MasterKey", Value = DecryptData(_key.MasterKey) }
					}
				};
				XmlDocument xmlRequest = HttpXmlController.ToXML(req);
				XmlDocument xmlResponse = HttpXmlController.PostXMLTransaction(configuration.RegistrationServiceUrl, xmlRequest);
				HttpXmlResponse resp = null;
				HttpXmlController.FromXML(xmlResponse, out resp);
				string masterKeyIsActivated = string.Empty;
				if(resp != null && resp.Action == "CheckMasterKeyActivationResponse") {
					for(int i = 0; i < resp.Parameters.Count; i++) {
						if(resp.Parameters[i].Key == "MasterKeyIsActivated") {
							masterKeyIsActivated = resp.Parameters[i].Value;
							break;
						}
					}
				}
				if(masterKeyIsActivated == "-1")
					result = null;
				else if(masterKeyIsActivated == "0")
					result = false;
				else if(masterKeyIsActivated == "1")
					result = true;
			} catch(Exception ex) {
				ex.Log();
			}
			return result;
		}

		/// <summary>
		/// The default is false here, not null. A missing value, another response action or an
		/// exception gives false, and only "-1" gives null.
		/// </summary>
		public bool? RegisterCustomer(Configuration configuration, RegistrationCustomer registrationCustomer, ref string errorMessage) {
			bool? result = false;
			try {
				HttpXmlRequest req = new HttpXmlRequest() {
					Action = "RegisterCustomerRequest",
					Parameters = {
						new Parameter { Key = "MasterKey", Value = DecryptData(_key.MasterKey) },
						new Parameter { Key = "Company", Value = registrationCustomer.Company },
						new Parameter { Key = "Name2", Value = registrationCustomer.Name2 },
						new Parameter { Key = "Street", Value = registrationCustomer.Street },
						new Parameter { Key = "Zipcode", Value = registrationCustomer.Zipcode },
						new Parameter { Key = "City", Value = registrationCustomer.City },
						new Parameter { Key = "Country", Value = registrationCustomer.Country },
						new Parameter { Key = "AddressAddition", Value = registrationCustomer.AddressAddition },
						new Parameter { Key = "AddressAddition2", Value = registrationCustomer.AddressAddition2 },
						new Parameter { Key = "AddressAddition3", Value = registrationCustomer.AddressAddition3 },
						new Parameter { Key = "Phone", Value = registrationCustomer.Phone },
						new Parameter { Key = "Phone2", Value = registrationCustomer.Phone2 },
						new Parameter { Key = "Mobile", Value = registrationCustomer.Mobile },
						new Parameter { Key = "Fax", Value = registrationCustomer.Fax },
						new Parameter { Key = "Email", Value = registrationCustomer.Email },
						new Parameter { Key = "WebAddress", Value = registrationCustomer.WebAddress },
						new Parameter { Key = "Firstname", Value = registrationCustomer.Firstname },
						new Parameter { Key = "Lastname", Value = registrationCustomer.Lastname }
					}
				};
				XmlDocument xmlRequest = HttpXmlController.ToXML(req);
				XmlDocument xmlResponse = HttpXmlController.PostXMLTransaction(configuration.RegistrationServiceUrl, xmlRequest);
				HttpXmlResponse resp = null;
				HttpXmlController.FromXML(xmlResponse, out resp);
				string customerIsRegistered = string.Empty;
				if(resp != null && resp.Action == "RegisterCustomerResponse") {
					for(int i = 0; i < resp.Parameters.Count; i++) {
						if(resp.Parameters[i].Key == "CustomerIsRegistered") {
							customerIsRegistered = resp.Parameters[i].Value;
							break;
						}
					}
				}
				if(customerIsRegistered == "-1")
					result = null;
				else if(customerIsRegistered == "0")
					result = false;
				else if(customerIsRegistered == "1")
					result = true;
			} catch(Exception ex) {
				ex.Log();
			}
			return result;
		}

		/// <summary>
		/// Posts the decoded master and installation keys and expects a RegisterKey back. The
		/// exception thrown for an empty key is caught and logged below, and the empty key then
		/// leads to the error message. The key is stored and written to disk only if
		/// CheckOnlineRegistrationKey accepts it.
		/// </summary>
		public bool SetOnlineRegistration(Configuration configuration, ref string errorMessage) {
			bool result = false;
			string registerKey = string.Empty;
			try {
				HttpXmlRequest req = new HttpXmlRequest() {
					Action = "RegisterRequest",
					Parameters = {
						new Parameter { Key = "MasterKey", Value = DecryptData(_key.MasterKey) },
						new Parameter { Key = "InstallKey", Value = DecryptData(_key.InstallationKey)  },
						new Parameter { Key = "Variant", Value = "ENTERPRISE" }
					}
				};
				XmlDocument xmlRequest = HttpXmlController.ToXML(req);
				XmlDocument xmlResponse = HttpXmlController.PostXMLTransaction(configuration.RegistrationServiceUrl, xmlRequest);
				HttpXmlResponse resp = null;
				HttpXmlController.FromXML(xmlResponse, out resp);
				if(resp != null && resp.Action == "RegisterResponse") {
					for(int i = 0; i < resp.Parameters.Count; i++) {
						if(resp.Parameters[i].Key == "RegisterKey") {
							registerKey = resp.Parameters[i].Value;
							break;
						}
					}

					if(String.IsNullOrEmpty(registerKey))
						throw new Exception("Invalid registrationkey");
				}
			} catch(Exception ex) {
				ex.Log();
			}

			if(!String.IsNullOrEmpty(registerKey) && CheckOnlineRegistrationKey(registerKey)) {
				_key.OnlineRegistrationKey = EncryptData(registerKey);
				_key.Registered = DateTime.Now;
				SerializeKey(_filePath);
				result = true;
			} else {
				errorMessage += "Error: The online registration key sent by webservice is invalid.";
			}

			return result;
		}

		/// <summary>
		/// Maps the service value as follows: "-1" and "1" give true, "0" gives false, and anything
		/// else or an exception gives null.
		/// </summary>
		public bool? CheckDatabaseRegistration(Configuration configuration, string masterKey) {
			bool? result = null;
			try {
				HttpXmlRequest req = new HttpXmlRequest() {
					Action = "CheckDatabaseRegistrationRequest",
					Parameters = {
						new Parameter { Key = "MasterKey", Value = masterKey }
					}
				};
				XmlDocument xmlRequest = HttpXmlController.ToXML(req);
				XmlDocument xmlResponse = HttpXmlController.PostXMLTransaction(configuration.RegistrationServiceUrl, xmlRequest);
				HttpXmlResponse resp = null;
				HttpXmlController.FromXML(xmlResponse, out resp);
				string databaseIsRegistered = string.Empty;
				if(resp != null && resp.Action == "CheckDatabaseRegistrationResponse") {
					for(int i = 0; i < resp.Parameters.Count; i++) {
						if(resp.Parameters[i].Key == "DatabaseIsRegistered") {
							databaseIsRegistered = resp.Parameters[i].Value;
							break;
						}
					}
				}
				if(databaseIsRegistered == "-1")
					result = true;
				else if(databaseIsRegistered == "0")
					result = false;
				else if(databaseIsRegistered == "1")
					result = true;
			} catch(Exception ex) {
				ex.Log();
			}
			return result;
		}

		/// <summary>
		/// Reports failure only through errorMessageBuilder, and only when a response arrives
		/// without "1". Exceptions are logged, and no message is added for them.
		/// </summary>
		public void RegisterDatabase(Configuration configuration, string masterKey, StringBuilder errorMessageBuilder) {
			try {
				HttpXmlRequest req = new HttpXmlRequest() {
					Action = "RegisterDatabaseRequest",
					Parameters = {
						new Parameter { Key = "MasterKey", Value = masterKey }
					}
				};
				XmlDocument xmlRequest = HttpXmlController.ToXML(req);
				XmlDocument xmlResponse = HttpXmlController.PostXMLTransaction(configuration.RegistrationServiceUrl, xmlRequest);
				HttpXmlResponse resp = null;
				HttpXmlController.FromXML(xmlResponse, out resp);
				bool databaseIsRegistered = false;
				if(resp != null && resp.Action == "RegisterDatabaseResponse") {
					for(int i = 0; i < resp.Parameters.Count; i++) {
						if(resp.Parameters[i].Key == "DatabaseIsRegistered") {
							databaseIsRegistered = resp.Parameters[i].Value == "1";
							break;
						}
					}
				}
				if(!databaseIsRegistered) {
					errorMessageBuilder.AppendLine(configuration.TranslationCollection.GetTranslation("ErrorMessageDatabaseRegistationFailed"));
				}
			} catch(Exception ex) {
				ex.Log();
			}
		}

		/// <summary>
		/// Reloads the key from disk. If the file is missing, it returns the literal placeholder
		/// text. An installation key shorter than 8 characters makes Substring throw; the
		/// 12-character variant below behaves the same with 12.
		/// </summary>
		public string GetKeyAsIdentifier8Chars() {
			string result = "No key available";
			if(File.Exists(_filePath)) {
				_key = DeserializeKey(_filePath);
				result = DecryptData(_key.InstallationKey).Substring(0, 8);
			}
			return result;
		}

		public string GetKeyAsIdentifier12Chars() {
			string result = "No key available";
			if(File.Exists(_filePath)) {
				_key = DeserializeKey(_filePath);
				result = DecryptData(_key.InstallationKey).Substring(0, 12);
			}
			return result;
		}

		/// <summary>
		/// Returns an empty string when the file does not exist.
		/// </summary>
		public string GetMasterKey() {
			string result = "";
			if(File.Exists(_filePath)) {
				_key = DeserializeKey(_filePath);
				result = DecryptData(_key.MasterKey);
			}
			return result;
		}

		/// <summary>
		/// Returns false with an empty message when the path is empty or the file is missing.
		/// "Wrong machine" is added only when a loaded key fails CheckMachine.
		/// </summary>
		public bool KeyExistsAndIsValid(ref string errorMessage) {
			bool result = false;

			errorMessage = string.Empty;

			if(!string.IsNullOrEmpty(_filePath) && File.Exists(_filePath)) {
				_key = DeserializeKey(_filePath);
				
				if(CheckMachine(_key)) {
					result = true;
				} else {
					errorMessage += "Error: Wrong machine.";
				}
			}

			return result;
		}

		/// <summary>
		/// Weighs mismatches: computer name 3, MAC list 3, CPU id 5. A single mismatch scores at
		/// most 5 and passes. Any two score 6, 8 or 11, and then the stored domain name decides.
		/// For example, a new network card plus a renamed computer scores 6, and the key still
		/// passes if the domain value is unchanged. Comparisons ignore case.
		/// </summary>
		private bool CheckMachine(Key key) {
			bool result = true;
			int errorValue = 0;

			if(string.Compare(DecryptData(key.ComputerName), GetComputername(), true) != 0)
				errorValue += 3;
			if(string.Compare(DecryptData(key.MacAddress), GetMacAddresses(), true) != 0)
				errorValue += 3;
			if(string.Compare(DecryptData(key.CpuId), GetCpuId(), true) != 0)
				errorValue += 5;
			if(errorValue > 5)
				if(string.Compare(DecryptData(key.DomainName), GetDomainName(), true) != 0)
					result = false;

			return result;
		}

		/// <summary>
		/// The file name is the first 8 characters of masterKey plus ".xek", so a shorter master
		/// key throws. _filePath is replaced, so later calls use the new file. Registered is left
		/// unset, so CheckRegistration returns false until a registration is stored.
		/// </summary>
		public bool CreateKey(string masterKey, string installationKey, ref string errorMessage, string path=null) {
			bool result = true;

			if(CheckInstallationKey(installationKey)) {
				_key = new Key();

				_key.MasterKey = EncryptData(masterKey);
				_key.InstallationKey = EncryptData(installationKey);
				_key.Created = DateTime.Now;
				_key.ComputerName = EncryptData(GetComputername());
				_key.MacAddress = EncryptData(GetMacAddresses());
				_key.CpuId = EncryptData(GetCpuId());
				_key.DomainName = EncryptData(GetDomainName());
				if (path == null)
				{
					_filePath = Path.Combine(AppDataFiles.KEY_PATH, String.Format("{0}.xek", masterKey.Substring(0, 8)));
				}
				else {
					_filePath = Path.Combine(path, String.Format("{0}.xek", masterKey.Substring(0, 8)));
				}

				SerializeKey(_filePath);
			} else {
				result = false;
				errorMessage += "Error: Invalid key.";
			}

			return result;
		}

		/// <summary>
		/// The last four characters are the checksum of the rest, computed with multiplier 11 and
		/// addend 7. A key shorter than 4 characters makes Substring throw.
		/// </summary>
		public static bool CheckInstallationKey(string installationKey) {
			string installationKey2 = installationKey.Substring(0, installationKey.Length - 4);
			string checksum = installationKey.Substring(installationKey.Length - 4, 4);
			int multiplikator = 11;
			int summand = 7;

			string calcedChecksum = Checksum.CalculateInstallationKeyChecksum(installationKey2, multiplikator, summand);

			return (checksum == calcedChecksum);
		}

		private void SerializeKey(string filePath) {
			IFormatter formatter = new BinaryFormatter();
			// FileMode.Create overwrites any existing key file.
			Stream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
			formatter.Serialize(stream, _key);
			stream.Close();
		}

		private Key DeserializeKey(string filePath) {
			IFormatter formatter = new BinaryFormatter();
			// The binder limits which types the file may produce.
			formatter.Binder = new KeyBinder();
			Stream stream = new FileStream(filePath, FileMode.Open);
			Key key = (Key) formatter.Deserialize(stream);
			stream.Close();
			return key;
		}

		private sealed class KeyBinder : SerializationBinder {
			public override Type BindToType(string assemblyName, string typeName) {
				// Resolves the assembly-qualified name and accepts it only if it comes from the
				// assembly of Key or the assembly of object; anything else, or an unknown name,
				// throws SerializationException.
				Type type = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
				if(type == null || (type.Assembly != typeof(Key).Assembly && type.Assembly != typeof(object).Assembly))
					throw new SerializationException("Unexpected type in key file: " + typeName);
				return type;
			}
		}

		/// <summary>
		/// Writes each character's code plus a growing salt as decimal numbers joined by "-". For
		/// example, "AB" becomes 65+2 and 66+6, which is "67-72". An empty or null input gives an
		/// empty string.
		/// </summary>
		private string EncryptData(string data) {
			string result = string.Empty;
			if(!string.IsNullOrEmpty(data)) {
				char[] chars = data.ToCharArray();
				int salt = CRYPT_KEY;
				int saltbase = CRYPT_SALT;
				for(int i = 0; i < chars.Length; i++) {
					salt += saltbase;
					result += Convert.ToString(Convert.ToInt32(chars[i]) + salt);
					if(i < chars.Length - 1)
						result += "-";
					saltbase += CRYPT_SALT_ADD;
				}
			}
			return result;
		}

		private string DecryptData(string data) {
			ASCIIEncoding aEnc = new ASCIIEncoding();
			string result = string.Empty;
			if(!string.IsNullOrEmpty(data)) {
				string[] numbers = data.Split('-');
				byte[] chars = new byte[numbers.Length];
				int salt = CRYPT_KEY;
				int saltbase = CRYPT_SALT;
				for(int i = 0; i < numbers.Length; i++) {
					salt += saltbase;
					// Reverses EncryptData: "67-72" gives 67-2=65 and 72-6=66, which is "AB".
					// Convert.ToByte throws if a result falls outside 0-255, and ASCII decoding
					// turns bytes above 127 into '?'.
					chars[i] += Convert.ToByte(Convert.ToInt32(numbers[i]) - salt);
					saltbase += CRYPT_SALT_ADD;
				}
				result = aEnc.GetString(chars);
			}
			return result;
		}

		#endregion

		#region Key Managment

		public string InstallationKey {
			get { return DecryptData(_key.InstallationKey); }
		}

		/// <summary>
		/// Convert.ToInt32 rounds the elapsed days to the nearest whole number, with halves going
		/// to even. So 5.4 days counts as 5 and is still inside the period, while 5.6 counts as 6
		/// and is outside. A null Created date throws.
		/// </summary>
		public bool InsideTestPeriod {
			get {
				DateTime now = DateTime.Now;
				DateTime created = _key.Created.Value;
				if(Convert.ToInt32(now.Subtract(created).TotalDays) > TEST_PERIOD) {
					return false;
				} else
					return true;
			}
		}

		/// <summary>
		/// Uses the same rounding, so 2.5 elapsed days rounds to 2 and leaves 3. After the period
		/// ends, the value goes negative.
		/// </summary>
		public int DaysLeft {
			get {
				DateTime now = DateTime.Now;
				DateTime created = _key.Created.Value;
				return TEST_PERIOD - Convert.ToInt32(now.Subtract(created).TotalDays);
			}
		}

		#endregion

		#region Soft- and Hardware Management

		/// <summary>
		/// Concatenates the non-empty physical addresses of all interfaces in enumeration order,
		/// joined by "-". Adding or removing an adapter changes the string and counts as a mismatch
		/// in CheckMachine.
		/// </summary>
		public static string GetMacAddresses() {
			string result = string.Empty;
			NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
			foreach(NetworkInterface adapter in adapters) {
				string str = adapter.GetPhysicalAddress().ToString();
				if(!string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(str))
					result += "-";
				if(!string.IsNullOrEmpty(str))
					result += str;
			}
			return result;
		}

		public string GetComputername() {
			string result = string.Empty;
			result = Environment.MachineName;
			return result;
		}

		/// <summary>
		/// Takes the processor ID of the first WMI processor instance. Any failure, including a
		/// null value, is swallowed and yields an empty string.
		/// </summary>
		public string GetCpuId() {
			string result = string.Empty;
			try {
				ManagementClass objClass = new ManagementClass("win32_processor");
				foreach(ManagementObject info in objClass.GetInstances()) {
					if(string.IsNullOrEmpty(result)) {
						result = info.Properties["processorID"].Value.ToString();
						break;
					}
				}
			} catch { }
			return result;
		}

		public string GetDomainName() {
			string result = string.Empty;
			// Returns the current Windows account name, not only a domain, so logging in as
			// another user also changes the stored value.
			result = WindowsIdentity.GetCurrent().Name;
			return result;
		}

		#endregion

	}

	public class UpdateWebserviceManager {
		#region Attributes

		private Configuration _configuration;

		#endregion

		public UpdateWebserviceManager(Configuration configuration) { _configuration = configuration; }

		/// <summary>
		/// -100 signals that no version was received. The loop does not break, so the last matching
		/// parameter wins. A value that fails to convert is logged and leaves the earlier result.
		/// </summary>
		public int GetMaxAllowedDatabaseVersion(string identifier, string masterKey) {
			int result = -100;
			try {
				XmlDocument xmlRequest = HttpXmlController.ToXML(new HttpXmlRequest {
					Action = "CheckForMaxAllowedDatabaseVersionRequest",
					Parameters =
					{
						new Parameter { Key = "ClientIdentifier", Value = identifier },
						new Parameter { Key = "MasterKey", Value = masterKey }
					}
				});

				XmlDocument xmlResponse = HttpXmlController.PostXMLTransaction(_configuration.UpdateServiceUrl, xmlRequest);
				HttpXmlResponse resp = null;
				HttpXmlController.FromXML(xmlResponse, out resp);
				if(resp != null && resp.Action == "CheckForMaxAllowedDatabaseVersionResponse") {
					for(int i = 0; i < resp.Parameters.Count; i++) {
						if(resp.Parameters[i].Key == "MaxAllowedDatabaseVersion") {
							result = Convert.ToInt32(resp.Parameters[i].Value);
						}
					}
				}
			} catch(Exception ex) {
				ex.Log();
			}
			return result;
		}

		public bool CheckIfClientIsLatestVersion(string branch, string product, string clientVersion, string identifier, string masterKey, ref string downloadLink, ref Settings settings) {

			bool result = false;
			downloadLink = string.Empty;

			// For a client version containing "B", AppDataFiles.VERSION is lowered by one while
			// VERSION_NAME is read. The part before the first space is then sent, and VERSION is
			// restored.
			if(clientVersion.Contains("B")) {
				AppDataFiles.VERSION -= 1;
				clientVersion = AppDataFiles.VERSION_NAME;
				string[] versions = clientVersion.Split(' ');
				clientVersion = versions[0];
				AppDataFiles.VERSION += 1;
			}

			try {
				XmlDocument xmlRequest = HttpXmlController.ToXML(new HttpXmlRequest {
					Action = "CheckForUpdatesRequest",
					Parameters =
					{
						new Parameter { Key = "Branch", Value = branch },
						new Parameter { Key = "Product", Value = product },
						new Parameter { Key = "ClientVersion", Value = clientVersion },
						new Parameter { Key = "ClientIdentifier", Value = identifier },
						new Parameter { Key = "MasterKey", Value = masterKey },
						new Parameter { Key = "B", Value = settings != null ? settings.B.ToString() : string.Empty }
					}
				});

				XmlDocument xmlResponse = HttpXmlController.PostXMLTransaction(_configuration.UpdateServiceUrl, xmlRequest);
				HttpXmlResponse resp = null;
				HttpXmlController.FromXML(xmlResponse, out resp);
				if(resp != null && resp.Action == "CheckForUpdatesResponse") {
					for(int i = 0; i < resp.Parameters.Count; i++) {
						// Status "1" means true. C and D are applied only when settings is given.
						// A D below 1 is logged together with the request XML and not stored.
						if(resp.Parameters[i].Key == "Status") {
							result = resp.Parameters[i].Value == "1";
						}
						if(resp.Parameters[i].Key == "DownloadLink") {
							downloadLink = resp.Parameters[i].Value;
						}
						if(settings != null) {
							if(resp.Parameters[i].Key == "C") {
								settings.C = Convert.ToInt32(resp.Parameters[i].Value) == 1;
							}
							if(resp.Parameters[i].Key == "D") {
								int _D = Convert.ToInt32(resp.Parameters[i].Value);
								if(_D > 0)
									settings.D = _D;
								else
									ExceptionLog.Log(String.Format("Webservice gibt D<1 zurück. XML:\r\n{0}", xmlRequest));
							}
						}
					}
					// UpdateD runs only when the response action matched, after all parameters
					// have been read.
					if(settings != null)
						settings.UpdateD();
				}
			} catch(Exception ex) {
				ex.Log();
			}

			return result;
		}
	}
}
