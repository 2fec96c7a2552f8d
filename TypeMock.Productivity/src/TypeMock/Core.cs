/*
 * Reads, validates and stores product license codes and some related settings. License and company
 * name live under a TypeMock registry key in HKLM, or, when the TMOCK_NO_REGISTRY environment
 * variable holds a positive number, in process environment variables. Check drops a five-character
 * prefix from long codes, requires five groups of four characters, swaps four characters back into
 * place, verifies a SHA-1 checksum that includes the company name, then decides the result from
 * the type character and the encoded date. Timed evaluation and temporary licenses also depend on
 * small files in the system directory, each holding a tick count whose age sets the days
 * remaining.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;
using System.Globalization;
using System.Text;
using Microsoft.Win32;

namespace TypeMock
{
	internal class Core
	{
		/// <summary>
		/// Static initializers run in text order, so this field has to stay above the two paths
		/// built from it or they would start with null.
		/// </summary>
		static readonly string PATH_FOR_FILES = Core.GetPathForSystemFiles();
		static readonly string FULL_FILENAME_FOR_TEMP = PATH_FOR_FILES + "\\tmCore.dll";
        internal static readonly string FULL_FILENAME_FOR_EVAL = PATH_FOR_FILES + FILE_FOR_EVAL;

        const string FILE_FOR_TEMP = "\\tmCore.dll";
		internal const string FILE_FOR_EVAL = "\\tmService.dll";
		const int EVALUATION_DURATION = 21;
		const int TEMP_LICENSE_DURATION = 30;

		/// <summary>
		/// Offset in a PE file where the 4-byte position of the PE header is stored.
		/// </summary>
		const int PeHeaderOffset = 60;

		/// <summary>
		/// Offset of the linker timestamp from the start of the PE header.
		/// </summary>
		const int LinkerTimestampOffset = 8; 

		/// <summary>
		/// Negative, so it moves the build date seven days earlier.
		/// </summary>
		const int GRACE_DAYS = -7;
		static DateTime versionDate;
        bool isAutoReg;
        /// <summary>
        /// Static, so the build date is computed once per process and shared by every instance.
        /// </summary>
        static bool dateSet = false;
        
		public readonly string DEMO_LICENSE = "Demo License";

		#region ctor - IsAutoReg

        public Core()
        {
            IsAutoReg = false;

            // A value with a 0x prefix has its leading '0', 'x' and 'X' characters trimmed and the
            // rest is parsed as decimal: "0x1" gives 1 and switches storage to environment
            // variables.
            string isAutoRegvar = Environment.GetEnvironmentVariable("TMOCK_NO_REGISTRY");
            if (string.IsNullOrEmpty(isAutoRegvar)) return;

            if (isAutoRegvar.StartsWith("0x") || isAutoRegvar.StartsWith("0X"))
            {
                isAutoRegvar = isAutoRegvar.TrimStart(new char[] { '0', 'x', 'X' });
            }

            int autoRegValue = int.Parse(isAutoRegvar);
            if (autoRegValue > 0)
                IsAutoReg = true;
        }

        bool IsAutoReg
        {
            get { return isAutoReg; }
            set { isAutoReg = value; }
        }

        #endregion

        DateTime VersionDate
		{
			get
			{
				if (!dateSet)
				{
					string filePath = Assembly.GetCallingAssembly().GetName().CodeBase;
					filePath = filePath.Remove(0, "file:///".Length);
					filePath = filePath.Replace("/", "\\");
					byte[] buffer = new byte[2048];
					using (Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
					{
                        stream.Read(buffer, 0, 2048);
					}
					int offset = BitConverter.ToInt32(buffer, PeHeaderOffset);
					// The timestamp is seconds since 1970-01-01, then moved back by GRACE_DAYS.
					int creationDateEpochOffset = BitConverter.ToInt32(buffer, offset + LinkerTimestampOffset);
					DateTime time = new DateTime(1970, 1, 1, 0, 0, 0);
					time = time.AddSeconds(creationDateEpochOffset).AddDays(GRACE_DAYS);

					// Only the whole-hour part of the local UTC offset is added; an offset of
					// +5:30 adds five hours.
					versionDate = time.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(time).Hours);
					dateSet = true;
				}
				return versionDate;
			}
		}

		/// <summary>
		/// Undoes the same swaps Check uses and renders year, month, day, type character and seat
		/// count joined by "x"; a code shorter than 13 characters after removing hyphens gives an
		/// empty string.
		/// </summary>
		public string GetLicenseString(string license)
		{
			license = license.Replace("-", "");
			if (license.Length < 13)
			{
				return "";
			}

			char[] arr = license.ToCharArray();
			// After these four swaps, positions 0 to 3 hold the day, month, year and license-type
			// characters.
			Swap(arr, 5, 0);
			Swap(arr, 13, 1);
			Swap(arr, 7, 2);
			Swap(arr, 9, 3);

			int Day = arr[0] - 'A';
			int Month = arr[1] - 'B';
			// Year counts from 2005: 'C' gives 2005 and 'D' gives 2006; day and month count from
			// 'A' and 'B'.
			int Year = arr[2] - 'C' + 2005;
			int serial = 0;
			// A '7', '8' or '9' at position 4 means the count is two hex digits at positions 6 and
			// 7; "0A" gives 10, multiplied by 50 unless the marker is '9'.
			if (isLargeNumber(arr[4]))
			{
				string num = new string(arr, 6, 2);
				serial = int.Parse(num, NumberStyles.HexNumber);
				if (arr[4] != '9')
				{
					serial *= 50;
				}
			}
			else
			{
				// Letters map to 1 for 'A' upward; a digit gives a negative value and is remapped
				// after the letters, so '0' becomes 26 and '1' becomes 27.
				serial = arr[4] - 'A' + 1;
				if (serial < 0)
				{
					serial = arr[4] - 48 + ('Z' - 'A') + 1;
				}
			}
			return Year.ToString() + "x" + Month.ToString() + "x" + Day.ToString() + "x" + arr[3] + serial.ToString();
		}

		public string GetLicenseString()
		{
			return GetLicenseString(License);
		}

		/// <summary>
		/// True only when the code exactly equals the DemoLicense constant.
		/// </summary>
		public bool DemoEnabled(string code, string companyName)
		{
			return (DemoLicense == code);
		}

		public static bool IsEvaluation(string code)
		{
			return GetLicenseType(code) == LicenseType.EvaluationExtended || GetLicenseType(code) == LicenseType.EvaluationTimed;
		}

		public bool IsEvaluationTimed(string code )
		{
			return GetLicenseType(code) == LicenseType.EvaluationTimed;
		}

		public bool IsEvaluationExtended(string code)
		{
			return GetLicenseType(code) == LicenseType.EvaluationExtended;
		}

		public bool IsExtended()
		{
			return GetLicenseType(License) == LicenseType.EvaluationExtended ||
					GetLicenseType(License) == LicenseType.CommunityExtended;
		}

		public bool IsCommunity()
		{
			// None also covers empty or too-short codes, so a missing license counts as community.
			return GetLicenseType(License) == LicenseType.None || GetLicenseType(License) == LicenseType.CommunityExtended;
		}

		/// <summary>
		/// The character at index 11 of the hyphenated code is cast to the enum, so the enum's
		/// values are character codes; it is the same character Check finds at index 3 after its
		/// swaps.
		/// </summary>
		private static LicenseType GetLicenseType(string code)
		{
			string licenseAfterParse = StripLicenseIfPrefixExists(code);
			if (licenseAfterParse.Length < 12)
                return LicenseType.None; 
            return (LicenseType)licenseAfterParse[11];
		}

		/// <summary>
		/// More than five hyphen-separated groups means a prefix such as "XXXX-" is present; its
		/// first five characters are removed.
		/// </summary>
		static string StripLicenseIfPrefixExists(string code)
		{
			string[] codeForCheckSplit = code.Split('-');
			if (codeForCheckSplit.Length > 5)
			{
				return code.Remove(0, 5);
			}
			return code;
		}

		public static bool IsTemporary(string code)
		{
			LicenseType type = GetLicenseType(code);
			return (type == LicenseType.EnterpriseTemp || type == LicenseType.ProfessionalTemp);
		}

		public static bool IsEnterprise(string license)
		{
			LicenseType type = GetLicenseType(license);
			return (type == LicenseType.Enterprise ||
					type == LicenseType.EnterpriseTimed ||
					type == LicenseType.EnterpriseTemp);
		}

		[Obsolete("Professional licenses are obsolete starting version 5.0")]
		public bool IsProfessional(CoreEnum result)
		{
			LicenseType type = GetLicenseType(License);
			return (type == LicenseType.Professional ||
					type == LicenseType.ProfessionalTemp ||
					type == LicenseType.ProfessionalTimed);
		}
        
        [Obsolete("Professional licenses are obsolete starting version 5.0")]
        public static bool IsProfessional(string license)
        {
            LicenseType type = GetLicenseType(license);
            return (type == LicenseType.Professional ||
                    type == LicenseType.ProfessionalTemp ||
                    type == LicenseType.ProfessionalTimed);
        }

        [Obsolete("Community licenses are obsolete starting version 5.0")]
        public static bool IsCommunity(string license)
        {
            LicenseType type = GetLicenseType(license);
            return type == LicenseType.CommunityExtended;
        }
        
        /// <summary>
        /// Each shorter overload supplies throwaway out variables and forwards, and checkTempFile
        /// defaults to true.
        /// </summary>
        public CoreEnum Check(string code, string companyName)
		{
			int daysTillEnd;
			return Check(code, companyName, out daysTillEnd);
		}

		public CoreEnum Check(string code, string companyName, out int daysTillEnd)
		{
			int i;
			return Check(code, companyName, out daysTillEnd, out i);
		}

		public CoreEnum Check(string code, string companyName, out int daysTillEnd, out int number)
		{
			return Check(code, companyName, out daysTillEnd, out number, true);
		}

		public CoreEnum Check(string code, string companyName, out int daysTillEnd, out int number, bool checkTempFile)
		{
			bool b;
			return Check(code, companyName, out daysTillEnd, out number, checkTempFile, out b);
		}

		public CoreEnum Check(string code, string companyName, out int daysTillEnd, out int number, bool checkTempFile, out bool isTemp)
		{
			bool b;
			return Check(code, companyName, out daysTillEnd, out number, checkTempFile, out isTemp, out b);
		}

		public CoreEnum Check(string code, string companyName, out int daysTillEnd, out int number, bool checkTempFile, out bool isTemp, out bool isSite)
		{
			// All outputs are set first, so every return path, early failures included, leaves
			// them defined.
			daysTillEnd = 0;
            number = 0;
            isTemp = false;
            isSite = false;

			string codeForCheck = code;
			// A plain code is 24 characters (five groups of four plus four hyphens); anything
			// longer is treated as carrying a five-character prefix.
			if (codeForCheck.Length > 24)
			{
				codeForCheck = codeForCheck.Substring(5);
			}
			try
			{
				CoreEnum res = VerifyLicenseStructure(codeForCheck);
				if (res != CoreEnum.Fine)
				{
					// When the structure is wrong, an evaluation file more than 180 days past its
					// end turns the result into OutOfDate; a missing evaluation file makes
					// DaysForEvaluation throw, which the catch turns into Failed.
					if (DaysForEvaluation() < -180)
					{
						return CoreEnum.OutOfDate;
					}
					return res;
				}
			}
			catch
			{
				return CoreEnum.Failed;
			}
			string temp = codeForCheck.Replace("-", "");
			char[] dateChar = temp.ToCharArray();
			Swap(dateChar, 5, 0);
			Swap(dateChar, 13, 1);
			Swap(dateChar, 7, 2);
			Swap(dateChar, 9, 3);
			LicenseType type = (LicenseType)dateChar[3];
			if (type == LicenseType.EnterpriseTemp || type == LicenseType.ProfessionalTemp)
			{
				// Temporary codes are checked against an empty company name, so their checksum
				// does not depend on the registered company.
				companyName = "";
			}

			//code parsed well, now check SHA
			try
			{
				CoreEnum res = VerifyLicenseDateStructure(dateChar, companyName);
				if (res != CoreEnum.Fine)
				{
					if (DaysForEvaluation() < -180)
					{
						return CoreEnum.OutOfDate;
					}
					return res; 
				}
			}
			catch
			{
				return CoreEnum.Failed; 
			}

			// An impossible date, such as month 0, makes the DateTime constructor throw, and the
			// outer catch returns Failed.
			int day = dateChar[0] - 'A';
			int month = dateChar[1] - 'B';
			int year = dateChar[2] - 'C' + 2005;

			// A '8' marker at position 4 marks a site license and also means a large seat count.
			if (dateChar[4] == '8')
			{
				isSite = true;
			}
			number = GetLicenseNumber(dateChar);

			try 
			{
				DateTime licenseDate = new DateTime(year, month, day);
				DateTime currLicenseDate = new DateTime(
					DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

				TimeSpan diff = licenseDate.Subtract(DateTime.Now);
				// The difference is taken from the current time of day and Days truncates, so a
				// license ending tomorrow morning may report 0.
				daysTillEnd = diff.Days;

                switch (type)
                {
                    case LicenseType.EnterpriseTimed:
                        isTemp = true;
                        // Timed licenses are compared with today's date.
                        if (licenseDate.CompareTo(currLicenseDate) < 0)
                            return CoreEnum.OutOfDate;
                        return CoreEnum.Fine;
                    case LicenseType.Enterprise:
                        // Perpetual licenses are compared with the calling assembly's build date
                        // minus the grace days, not with today.
                        if (licenseDate.CompareTo(VersionDate) < 0)
                            return CoreEnum.OutOfDate;
                        return CoreEnum.Fine;
                    case LicenseType.EnterpriseTemp:
                        isTemp = true;
                        // Temporary licenses ignore the encoded date and take their remaining days
                        // from the temp file.
                        return CheckTemp(out daysTillEnd, checkTempFile, CoreEnum.Fine);
                    case LicenseType.ProfessionalTimed:
                        if (licenseDate.CompareTo(DateTime.Now) < 0)
                            return CoreEnum.OutOfDate;

                        isTemp = true;
                        return CoreEnum.Professional;
                    case LicenseType.Professional:
                        if (licenseDate.CompareTo(VersionDate) < 0)
                            return CoreEnum.OutOfDate;
                        return CoreEnum.Professional;
                    case LicenseType.ProfessionalTemp:
                        isTemp = true;
                        return CheckTemp(out daysTillEnd, checkTempFile, CoreEnum.Professional);
                    case LicenseType.EvaluationTimed:
                        return CheckEvaluation(out daysTillEnd);
                    case LicenseType.CommunityExtended:
                        // CommunityExtended codes always end here as OutOfDate.
                        return CoreEnum.OutOfDate;
                    case LicenseType.EvaluationExtended:
                        if (licenseDate.CompareTo(currLicenseDate) < 0)
                            return CoreEnum.OutOfDate;
                        return CoreEnum.Fine;
                    case LicenseType.None:
                        if (DaysForEvaluation() < -180)
                            return CoreEnum.OutOfDate;
                        return CoreEnum.Failed;
                    default:
                        return CoreEnum.Failed;
                }
      
			}
			catch (Exception)
			{
				return CoreEnum.Failed;
			}
		}

		/// <summary>
		/// Hashes the first 6 unscrambled characters (8 when the count is large) plus the
		/// upper-cased company name as UTF-16 with SHA-1, and compares every other hash byte in hex
		/// with the following character pairs: 7 pairs at 6 to 19, or 6 pairs at 8 to 19, both
		/// ending at character 20.
		/// </summary>
		private static CoreEnum VerifyLicenseDateStructure(char[] dateChar, string companyName)
		{
			int start = 6;
			int end = 7;

			if (isLargeNumber(dateChar[4]))
			{
				start = 8;
				end = 6;
			}

			string checkSum = new string(dateChar, 0, start);
			checkSum += companyName.ToUpper();

			SHA1CryptoServiceProvider sha1Enc = new SHA1CryptoServiceProvider();
			UnicodeEncoding ByteConverter = new UnicodeEncoding();
			byte[] results = sha1Enc.ComputeHash(ByteConverter.GetBytes(checkSum));
			// BitConverter gives upper-case "AB-CD-..." text, so the split yields 20 two-character
			// hex strings and the comparison is case-sensitive.
			string checkSumAsString = BitConverter.ToString(results);
			string[] sha = checkSumAsString.Split('-');

			for (int i = 0; i < end; i++)
			{
				if (sha[i * 2] != new string(dateChar, start + i * 2, 2))
				{
					return CoreEnum.Failed; // the checksum failed
				}
			}
			return CoreEnum.Fine;
		}
		/// <summary>
		/// Same count rules as in GetLicenseString.
		/// </summary>
		private static int GetLicenseNumber(char[] dateChar)
		{
			int num;
			if (isLargeNumber(dateChar[4]))
			{
				string size = new string(dateChar, 6, 2);
				num = int.Parse(size, NumberStyles.HexNumber);
				if (dateChar[4] != '9')
				{
					num *= 50;
				}
			}
			else
			{
				num = dateChar[4] - 'A' + 1;
				if (num < 0)
				{
					num = dateChar[4] - 48 + ('Z' - 'A') + 1;
				}
			}
			return num;
		}
		/// <summary>
		/// Requires exactly five groups of exactly four characters, so later steps can rely on 20
		/// characters once hyphens are removed.
		/// </summary>
		private CoreEnum VerifyLicenseStructure(string codeForCheck)
		{
			string[] pieces = codeForCheck.Split('-');
			if (pieces.Length != 5)
			{
				return CoreEnum.Failed;
			}
			for (int i = 0; i < pieces.Length; i++)
			{
				if (pieces[i].Length != 4)
				{
					return CoreEnum.Failed;
				}
			}
			return CoreEnum.Fine;
		}

        private static bool isLargeNumber(char dateChar)
        {
            return (dateChar == '9' || dateChar == '8' || dateChar == '7');
        }

        /// <summary>
        /// "C:\Windows\system32" has its last segment removed and becomes "C:\Windows\SysWOW64",
        /// which is used only when that folder exists.
        /// </summary>
        internal static string GetPathForSystemFiles()
		{
			string x32 = Environment.SystemDirectory;

			if (x32 != string.Empty)
			{
                int xc = x32.LastIndexOf("\\");
                int length = x32.Length;
				int lastSection = length - xc;
				string x64 = x32.Remove(xc, lastSection) + @"\SysWOW64";

				if (Directory.Exists(x64))
				{
					x32 = x64; 
				}
			}
			return x32;
		}

		/// <summary>
		/// A temporary code needs a new marker file only when none exists yet.
		/// </summary>
		public bool NeedsTempFile(string code)
		{
			return IsTemporary(code) && !File.Exists(FULL_FILENAME_FOR_TEMP);
		}

		/// <summary>
		/// Stores the current DateTime tick count as 8 bytes; FileDate later checks it against the
		/// file's creation time.
		/// </summary>
		public void CreateTempFile()
		{
            using (Stream stream = new FileStream(FULL_FILENAME_FOR_TEMP, FileMode.Create, FileAccess.Write))
			{
				byte[] ticksData = BitConverter.GetBytes(DateTime.Now.Ticks);
				stream.Write(ticksData, 0, ticksData.Length);
			}
		}

		public void HandleCreatingTempFile(string code)
		{
			try
			{
				// File.Delete is reached both for codes that are not temporary and for temporary
				// codes whose file already exists.
				if (NeedsTempFile(code))
				{
					CreateTempFile();
				}
				else
				{
					File.Delete(FULL_FILENAME_FOR_TEMP);
				}
			}
			catch (UnauthorizedAccessException)
			{
				throw new UnauthorizedAccessException(
					"Could not set license, access to \"C:\\Windows\\system32\" is denied");
			}
		}

		private static void DeleteEvaluationFile()
		{
			if (File.Exists(FULL_FILENAME_FOR_EVAL))
			{
				File.Delete(FULL_FILENAME_FOR_EVAL);
			}
		}

		public void HandleEvaluationCode()
		{
			HandleEvaluationCode(string.Empty);
		}

		public void HandleEvaluationCode(string licensePrefix)
		{
			// Nothing changes when the stored license already checks out, or when it is out of
			// date and this is not a major install; Failed results go on to install the
			// evaluation.
			CoreEnum res = Check(License, CompanyName);
			if (res == CoreEnum.Fine)
				return;
			// Reading the flag also deletes it, so only the first call after it is set sees a
			// major install.
			bool major = GetAndRemoveIsMajor();
			if (res == CoreEnum.OutOfDate && !major)
			{
				return;
			}
			try
			{
				CreateTmService();
			}
			catch (UnauthorizedAccessException)
			{
				throw new UnauthorizedAccessException(
					@"Could not set license, access to  ""C:\Windows\system32"" is denied");
			}

            CompanyName = EVALUATION_DURATION + " Day Evaluation";
            License = licensePrefix + "91B4-AG6F-47B8-1D0C-1B55";
        }

		private static bool GetAndRemoveIsMajor()
		{
			RegistryKey key = Core.GetTypemockKey(true);
			// A missing value defaults to "1", so it counts as major; DeleteValue with false does
			// not throw when the value is absent.
			string isMajorStr = key.GetValue("major", "1") as string;
			bool isMajor = isMajorStr == "1";
			key.DeleteValue("major", false);
			key.Close();
			return isMajor;
		}

		private static void CreateTmService()
		{
			using (Stream stream = new FileStream(FULL_FILENAME_FOR_EVAL, FileMode.Create, FileAccess.Write))
			{
				byte[] ticksData = BitConverter.GetBytes(DateTime.Now.Ticks);
				stream.Write(ticksData, 0, ticksData.Length);
			}
		}

		private static string GetVersionFromRegistry()
		{
			RegistryKey key = Core.GetTypemockKey(false);
			// This placeholder is returned if GetValue throws; it and a missing value both make
			// new Version throw in the callers.
			string currenrSetupVer = "new Version";

			try
			{
				currenrSetupVer = key.GetValue("CurrentVersion") as string;
			}
			catch (Exception)
			{
			}
            finally
            {
                key.Close();
            }
			return currenrSetupVer;
		}
        
        public void ReInvokeEvaluationLicense()
        {
            if (File.Exists(FULL_FILENAME_FOR_EVAL))
            {
                CompanyName = EVALUATION_DURATION + " Day Evaluation";
                License = "91B4-AG6F-47B8-1D0C-1B55";
            }
        }

        public void UnRegisterEnterprise()
		{
			// Clears through a separate instance, which decides between registry and environment
			// from its own reading of TMOCK_NO_REGISTRY.
			Core c = new Core();
			c.CompanyName = "";
			c.License = "";
		}

		public int DaysForEvaluation()
		{
			DateTime fileDate = FileDate(FILE_FOR_EVAL);
			fileDate = fileDate.AddDays(EVALUATION_DURATION);
			// Adding one counts the partial final day: a file written exactly 10 days ago gives
			// just under 11 days, truncated to 10, reported as 11.
			return fileDate.Subtract(DateTime.Now).Days + 1;
		}

		/// <summary>
		/// Only a missing file is handled here, giving -1 and Failed; a file rejected by FileDate
		/// throws InvalidDataException up to Check, whose catch returns Failed.
		/// </summary>
		private CoreEnum CheckEvaluation(out int daysTillEnd)
		{
			try
			{
				daysTillEnd = DaysForEvaluation();
			}
			catch (FileNotFoundException)
			{
				daysTillEnd = -1;
				return CoreEnum.Failed;
			}
			if (daysTillEnd <= 0) return CoreEnum.OutOfDate;
			return CoreEnum.Fine;
		}

		private CoreEnum CheckTemp(out int daysTillEnd, bool checkTempFile, CoreEnum ok)
		{
			// Without checkTempFile and with no file present, the full 30 days and the success
			// value are reported.
			if (!checkTempFile && !File.Exists(FULL_FILENAME_FOR_TEMP))
			{
				daysTillEnd = TEMP_LICENSE_DURATION;
				return ok;
			}
			DateTime fileDate;
			try
			{
				fileDate = FileDate(FILE_FOR_TEMP);
			}
			catch
			{
				daysTillEnd = 0;
				return CoreEnum.Failed;
			}
			// Unlike DaysForEvaluation, no extra day is added, and a negative result means the
			// temporary period has ended.
			daysTillEnd = fileDate.AddDays(TEMP_LICENSE_DURATION).Subtract(DateTime.Now).Days;
			if (daysTillEnd < 0) return CoreEnum.Failed ;
			return ok;
		}

		/// <summary>
		/// Reads the first 8 bytes as a tick count and accepts it only if the file's creation time
		/// is not in the future and is less than 2 seconds after the stored time. A missing file
		/// throws FileNotFoundException before the try, so callers can tell it apart from the
		/// InvalidDataException every other failure becomes.
		/// </summary>
		private DateTime FileDate(string filename)
		{
			DateTime date = new DateTime(0);
			string file_full_name = PATH_FOR_FILES + filename;
			byte[] ticksData = new byte[10];

			if (!File.Exists(file_full_name)) 
			{
				throw new FileNotFoundException();
			}
			try 
			{
                using (Stream stream = new FileStream(file_full_name, FileMode.Open, FileAccess.Read))
				{
					stream.Read(ticksData, 0, 10);
				}
				long longDate = BitConverter.ToInt64(ticksData, 0);
				date = new DateTime(longDate);
                DateTime creationDate = File.GetCreationTime(file_full_name);
                if (creationDate.Ticks > DateTime.Now.Ticks)
                    throw new InvalidDataException();
                 
                TimeSpan ts = File.GetCreationTime(file_full_name).Subtract(date);
				if (ts.TotalSeconds >= 2)
					throw new InvalidDataException();
			}
			catch
			{
				throw new InvalidDataException();
			}
			return date;
		}

		public string CompanyName
		{
			get
			{
				// In auto-registration mode the value is whatever the environment holds, which may
				// be null; the registry path returns empty for a missing key or value.
				if (IsAutoReg)
				{
					return Environment.GetEnvironmentVariable("TM_COMPANY_NAME");
				}
				else
				{
					string companyName = string.Empty;
					RegistryKey key = Core.Key(false);
					if (key != null)
					{
						companyName = key.GetValue("Company") as string;
						if (companyName == null)
						{
							companyName = string.Empty;
						}
						key.Close();
					}
					return companyName;
				}
			}
			set
			{
				if (IsAutoReg)
				{
					Environment.SetEnvironmentVariable("TM_COMPANY_NAME", value);
				}
				else
				{
					RegistryKey key = Core.Key(true);
					if (key != null)
					{
						key.SetValue("Company", value);
						key.Close();
					}
				}
			}
		}

		public string License
		{
			get
			{
				if (IsAutoReg)
				{
					return Environment.GetEnvironmentVariable("TM_LICENSE");
				}
				else
				{
					string license = string.Empty;
					RegistryKey key = Core.Key(false);
					if (key != null)
					{
						license = key.GetValue("License") as string;
						if (license == null)
						{
							license = string.Empty;
						}
						key.Close();
					}
					return license;
				}

			}
			set
			{
				if (IsAutoReg)
				{
                    Environment.SetEnvironmentVariable("TM_LICENSE", value);

				}
				else
				{
					RegistryKey key = Core.Key(true);
					if (key != null)
					{
						key.SetValue("License", value);
						key.Close();
					}
				}
			}
		}

		/// <summary>
		/// Returns null when neither registry path exists; a permission error is rethrown with a
		/// message naming the key.
		/// </summary>
		private static RegistryKey Key(bool writable)
		{
			RegistryKey key = null;
			try
			{
				key = GetTypemockKey(writable);
			}
			catch (System.Security.SecurityException)
			{
				string str = writable ? "write to" : "read from";
				throw new System.Security.SecurityException("You don't have permission to " +
					str + Environment.NewLine + @"HKEY_LOCAL_MACHINE\Software\TypeMock\TypeMock.NET" +
					Environment.NewLine + " Registry key. Please change the permission settings for this key");
			}
			return key;
		}

		internal static RegistryKey GetTypemockKey(bool writable)
		{
			// The Wow6432Node path is tried first, then the plain path.
			RegistryKey key =
				Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\TypeMock\TypeMock.NET", writable);

			if (key == null)
			{
				key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\TypeMock\TypeMock.NET", writable);
			}

            return key;
        }

		private void Swap(char[] input, int from, int to)
		{
			char c = input[from];
			input[from] = input[to];
			input[to] = c;
		}

		public bool VisualStudioWithLog
		{
			get
			{
				RegistryKey key = Core.Key(false);
				if (key != null)
				{
					try
					{
						string result = key.GetValue("VSLogLevel") as string;
						if (result != null)
						{
							// Any stored value other than "0" counts as enabled; the setter writes
							// "3" or "0".
							return result != "0";
						}
					}
					finally
					{
						key.Close();
					}
				}
				return false;
			}
			set
			{
				RegistryKey key = Core.Key(true);
				key.SetValue("VSLogLevel", value ? "3" : "0");
				key.Close();
			}
		}

		public string VisualStudioLog
		{
			get
			{
				RegistryKey key = Core.Key( false );
				if ( key != null )
				{
					try
					{
						string result = key.GetValue( "VSLogDir" ) as string;
						if ( result != null )
						{
							return result;
						}
					}
					finally
					{
						key.Close();
					}
				}
				// Without a stored directory, the folder of the executing assembly is used.
				return Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
			}
			set
			{
                RegistryKey key = Core.Key(true);
                key.SetValue("VSLogDir", value);
                key.Close();
			}
		}

        public bool ShowLicensePopUp
        {
            get
            {
                // Auto-registration mode always reports false, while the setter writes both the
                // environment variable and the registry.
                if (IsAutoReg)
                {
                    return false;
                }
                else
                {
                    RegistryKey key = Core.Key(false);
                    if (key != null)
                    {
                        try
                        {
                            string result = key.GetValue("EnableLicensePopUp") as string;
                            if (result != null)
                            {
                                return result == "Enable";
                            }
                        }
                        finally
                        {
                            key.Close();
                        }
                    }
                    return true;
                }
            }
            set
            {
                if (IsAutoReg)
                {
                    Environment.SetEnvironmentVariable("EnableLicensePopUp", value ? "Enable" : "Disable");
                }
                RegistryKey key = Core.Key(true);
                key.SetValue("EnableLicensePopUp", value ? "Enable" : "Disable");
                key.Close();
            }
        }

		/// <summary>
		/// Codes with exactly five groups are never special; otherwise the first group must be
		/// "SPNT" ignoring case.
		/// </summary>
		internal static bool IsSpecialLicense(string license)
		{
			string[] tokens = license.Split('-');
			if (tokens.Length == 5)
				return false;

			return tokens[0].ToUpper() == "SPNT";
		}

        const string DemoLicense = "DEMO-UF34-F3XD-IURR-98YY";

        internal static bool IsSpecialPackageEvaluationLicense(string license)
        {
            LicenseType type = GetLicenseType(license);

            if (type == LicenseType.EvaluationExtended
                || type == LicenseType.EvaluationTimed)
            {
                if (SharePointExtendedEvaluationFromRegistry)
                    return true;
            }

            return false;
        }

        internal static string GetProductForSpecialLicense(string license)
		{
			// Unlike IsSpecialLicense, this comparison is case-sensitive.
			if (license.Substring(0, 4) == "SPNT")
				return "Isolator for SharePoint";
			else
				return "Typemock Isolator";
		}

		internal static string GetCompanyNameForSpecialLicense(string company, string product)
		{
			// A name without a dot gets the upper-cased product appended: "Foo" becomes
			// "Foo.ISOLATOR FOR SHAREPOINT".
			if (company.Contains("."))
                return company;

            else
                return company + '.' + product.ToUpper();
		}

		internal static bool SharePointExtendedEvaluationFromRegistry
		{
			get
			{
                int sharePointEval = 0;
                RegistryKey key = GetTypemockKey(false);
                if (key != null)
                {
                    // The value is cast to int, so it has to be stored as a DWORD; an absent value
                    // counts as 0.
                    sharePointEval = (int)key.GetValue("PackgeEvaluation", 0);
                    key.Close();
                }
                return sharePointEval != 0;
			}
		}

        /// <summary>
        /// True when the running assembly has a higher major version, or the same major and a
        /// higher minor, than the registry's CurrentVersion; any failure reading either version
        /// also gives true.
        /// </summary>
        internal static bool IsInstallingMajorVersion()
        {
            Version currentVer;
            Version currenrSetupVer;
            try
            {
                currentVer = Assembly.GetExecutingAssembly().GetName().Version;
                currenrSetupVer = new Version(GetVersionFromRegistry());
            }
            catch (Exception)
            {
                return true;
            }
            if (currentVer.Major > currenrSetupVer.Major)
                return true;

            if (currentVer.Major == currenrSetupVer.Major &&
                currentVer.Minor > currenrSetupVer.Minor)
            {
                return true;
            }

            return false;
        }

        public static bool IsReinstallingSameVersion()
        {
            Version currenrSetupVer = new Version(GetVersionFromRegistry());
            Version currentVer = Assembly.GetExecutingAssembly().GetName().Version;
            currenrSetupVer = new Version(currenrSetupVer.Major,
                                          currenrSetupVer.Minor,
                                          currenrSetupVer.Build);
            currentVer = new Version(currentVer.Major,
                                     currentVer.Minor,
                                     currentVer.Build);

            if (currenrSetupVer.CompareTo(currentVer) == 0) // same versions
                return true;

            return false;
        }
    }
}
