/*
 * Reads the data elements of an AAMVA-style PDF417 identity card into static string fields, behind
 * a QLM licence check. Each constructor loads the licence from a .lic file beside the assembly
 * plus an activation code kept under HKCU. The first constructor in the process also starts a
 * one-second timer that re-validates periodically. Parse417 checks the licence, then
 * ParseJurisdictionFields validates the header, narrows a shared buffer to the DL or ID subfile
 * and extracts elements by three-letter code. Because scan results, buffers and licence status are
 * static, every instance sees the latest scan, and concurrent parses share the same buffers.
 */
using System;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.Win32;




namespace PdfQLibNet
{
    public class Barcode : IParsed417
    {
        /// <summary>
        /// The licence's code from QLM or the licence server: 0 only for a valid licence.
        /// </summary>
        public static int KeyResponse
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return keyCode;
            }
        }

        /// <summary>
        /// Result of the last LoadLicense; its start and end dates are copied into startDate and
        /// endDate.
        /// </summary>
        protected QlmLicenseLib.QlmLicense license = null;
        private QLM.LicenseFileValidator licenseValidator;

        /// <summary>
        /// Holds the last message passed to ReportError.
        /// </summary>
        private static string lastMessage;
        private static int checkCounter = 0;

        public static string KeyStatus;
        /// <summary>
        /// Both are set by LoadLicense and sent by SimpleActivation.CreateSoapEnvelope.
        /// </summary>
        public static string KeyComputerID;
        public static string KeyActivationCode;
        /// <summary>
        /// "MM/dd/yyyy", or empty when the licence carries DateTime.MinValue.
        /// </summary>
        public static string KeySwMaintRenewDate;
        /// <summary>
        /// KeyResponse's value, -1 until a licence is loaded; SimpleActivation.CallWebService sets it too.
        /// </summary>
        internal static int keyCode = -1;
        /// <summary>
        /// Registry.GetValue and SetValue take this full path with its root name; SetValue creates
        /// the key when it is missing.
        /// </summary>
        private const string SettingsKey = @"HKEY_CURRENT_USER\Software\PdfQLibNet";

        private static bool signatureInvalid = false;
        /// <summary>
        /// Cached result of the last CheckLicense.
        /// </summary>
        private static bool isLicensed = false;
        private static string computerKey = string.Empty;

        private DateTime startDate;
        /// <summary>
        /// Instance fields, so each instance checks the dates it loaded itself, while keyCode is
        /// shared by all instances.
        /// </summary>
        private DateTime endDate;

        private static bool timerStarted = false;
        /// <summary>
        /// The static reference keeps the timer from being garbage-collected, which would stop its
        /// callbacks.
        /// </summary>
        private static System.Threading.Timer checkTimer = null;

        private int tickCount = 0;

        public static string Version = "v4.3.5.0-5lN3IyNFsI";

        /// <summary>
        /// With OnOff, asks the licence server (SimpleActivation.CallWebService) and returns its verdict;
        /// without, returns the local check's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateOnServer(bool OnOff)
        {
            if (!OnOff)
                return CheckLicense();
            // Dates are not checked on this path; only the server's Status decides, and it
            // replaces keyCode for later local checks too.
            SimpleActivation.CallWebService();
            return KeyResponse == 0;
        }

        private static readonly byte reservedValue = 0;
        /// <summary>
        /// Shared result code of the latest Parse417; Parse417 also returns it.
        /// </summary>
        public static int Problem = 0;

        /// <summary>
        /// The scan fields are static: ClearFields empties them and ParseHeader, CopyFields and
        /// ParseNameField fill them, so every instance reads the same values.
        /// </summary>
        public static string State_DL = string.Empty;
        public static string City_DL = string.Empty;
        public static string Addr_DL = string.Empty;
        public static string First_DL = string.Empty;

        public static string Last_DL = string.Empty;
        public static string Mid_DL = string.Empty;

        public static string Title_DL = string.Empty;
        public static string Dl_DL = string.Empty;

        public static string Exp_DL = string.Empty;
        public static string DobYear_DL = string.Empty;

        public static string DobMMDD_DL = string.Empty;
        public static string Zip_DL = string.Empty;

        public static string Height_DL = string.Empty;
        public static string Eye_DL = string.Empty;

        public static string Sex_DL = string.Empty;
        public static string ScannerSN = string.Empty;

        public static string Class_DL = string.Empty;
        public static string Hair_DL = string.Empty;

        public static string Wt_DL = string.Empty;
        public static string Endr_DL = string.Empty;

        public static string Rest_DL = string.Empty;
        public static string SSN_DL = string.Empty;

        public static string Rank_DL = string.Empty;
        public static string Country_DL = string.Empty;

        public static string Race_DL = string.Empty;
        public static string DocIssDate_DL = string.Empty;

        public static string Addr2_DL = string.Empty;

        public static string RealID_DL = string.Empty;
        public static string IsoBin_DL = string.Empty;
        public static string IsuingState_DL = string.Empty;

        private static string rawText = string.Empty;

        /// <summary>
        /// The whole input, header included, decoded one char per byte before any narrowing.
        /// </summary>
        public static string PDF_String = string.Empty;

        /// <summary>
        /// Working copy of the input; longer inputs are cut to 2000 bytes by CopyBytes, dataLength
        /// holds the count actually copied, and ParseSubfiles rewrites the buffer in place.
        /// </summary>
        private static byte[] dataBuffer = new byte[2000];
        /// <summary>
        /// Staging area for one element value; values longer than 40 bytes are cut to 40 by
        /// CopyBytes.
        /// </summary>
        private static byte[] fieldBuffer = new byte[40];
        /// <summary>
        /// Read from byte 1 by ParseHeader; FindField searches for separator plus code, so element
        /// lookups work only after the header has been parsed.
        /// </summary>
        private static char separator;

        /// <summary>
        /// Fifteen bytes copied from offset 4: a five-character prefix, a six-digit IIN, a
        /// two-digit version and two further digits.
        /// </summary>
        private static byte[] headerBytes = new byte[15];
        private static byte[] secondKey = new byte[15];
        private static byte[] firstTag = new byte[5];
        private static byte[] secondTag = new byte[5];
        private static int dataLength = 0;
        private static bool parsed = false;
        private static int fieldCount = 0;
        private static string errorText;
        private static Stopwatch stopwatch = new Stopwatch();
        private static int timeoutMilliseconds = stopwatch.Elapsed.Milliseconds + 1000;
        private string eventSource = string.Empty;
        private static int retryCount = 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Barcode()
        {
                // Every instance reloads the licence from file and registry and revalidates it.
                LoadLicense();
                if (!timerStarted)
                {
                    timerStarted = true;
                    // The callback is bound to this first instance, so only its tickCount
                    // advances; later instances never start another timer.
                    checkTimer = new System.Threading.Timer(new TimerCallback(OnTimerTick), null, 1000, 1000);
                }
        }

        /// <summary>
        /// With ShowActFrm, opens the activation dialog while the licence is not valid; otherwise this
        /// behaves like the parameterless constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Barcode(bool ShowActFrm)
        {
                LoadLicense();
                // ShowActivation opens a modal dialog, so this constructor blocks until the user
                // closes it.
                if (ShowActFrm && !CheckLicense())
                    ShowActivation();
                if (!timerStarted)
                {
                    timerStarted = true;
                    checkTimer = new System.Threading.Timer(new TimerCallback(OnTimerTick), null, 1000, 1000);
                }
        }

        /// <summary>
        /// Runs on a thread-pool thread once per second for the life of the process. It currently
        /// reloads and re-checks the licence every minute, quietly: an error goes to ReportError.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTimerTick(object state)
        {
            // Ticks 60, 120 and so on pass this test. Exceptions are caught below because one
            // escaping a timer callback would end the process.
            if (++tickCount % 60 != 0)
                return;
            try
            {
                LoadLicense();
                CheckLicense();
            }
            catch (Exception ex)
            {
                ReportError(ex.Message);
            }
        }

        /// <summary>
        /// Each instance accessor below returns the matching static field of the latest scan (or the
        /// licence state): an empty string for what the scan did not carry.
        /// </summary>
        public int problem_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Problem;
            }
        }

        public int keyresponse_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return KeyResponse;
            }
        }

        public string keyrespstr_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return KeyStatus;
            }
        }

        public string Title_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Title_DL;
            }
        }

        public string FirstName_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return First_DL;
            }
        }

        public string Mid_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Mid_DL;
            }
        }

        public string Last_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Last_DL;
            }
        }

        public string Addr_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Addr_DL;
            }
        }

        public string Addr2_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Addr2_DL;
            }
        }

        public string City_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return City_DL;
            }
        }

        public string State_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return State_DL;
            }
        }

        public string Zip_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Zip_DL;
            }
        }

        public string LicenseNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Value of element DAQ.
                return Dl_DL;
            }
        }

        public string Exp_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Exp_DL;
            }
        }

        public string DobYear_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return DobYear_DL;
            }
        }

        public string BirthMonthDay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Four characters MMDD taken from the birth date; DobYear_ID holds the matching
                // CCYY.
                return DobMMDD_DL;
            }
        }

        public string DocIssDate_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return DocIssDate_DL;
            }
        }

        public string Height_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Height_DL;
            }
        }

        public string Weight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Wt_DL;
            }
        }

        public string EyeColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Eye_DL;
            }
        }

        public string Sex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // "M" for "1", "F" for "2", otherwise the raw element value.
                return Sex_DL;
            }
        }

        public string Hair_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Hair_DL;
            }
        }

        public string DLClass_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Class_DL;
            }
        }

        public string Rest_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Rest_DL;
            }
        }

        public string Endr_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Endr_DL;
            }
        }

        public string Country_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Country_DL;
            }
        }

        public string Race_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Race_DL;
            }
        }

        public string SocialSecurityNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SSN_DL;
            }
        }

        public string Rank_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Rank_DL;
            }
        }

        public string ScanSN_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ScannerSN;
            }
        }

        public string RealID_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return RealID_DL;
            }
        }

        public string IsoIssuerNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The six digits that follow the header prefix.
                return IsoBin_DL;
            }
        }

        public string IsuingState_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Two-letter code from ParseHeader's table, or empty for an IIN that is not
                // listed.
                return IsuingState_DL;
            }
        }

        /// <summary>
        /// Clears the fields and returns 4 while the licence is not valid; otherwise reads the scan
        /// (ParseJurisdictionFields) and returns its Problem code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Parse417(byte[] data)
        {
            // An unlicensed call clears the fields, so values from an earlier licensed scan cannot
            // be read afterwards.
            if (!CheckLicense())
            {
                ClearFields();
                return Problem = 4;
            }
            return ParseJurisdictionFields(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearFields()
        {
            Problem = 0;
            PDF_String = State_DL = City_DL = Addr_DL = Addr2_DL = First_DL = Last_DL = Mid_DL = Title_DL = Dl_DL = Exp_DL
                = DobYear_DL = DobMMDD_DL = Zip_DL = Height_DL = Eye_DL = Sex_DL = Class_DL = Hair_DL = Wt_DL = Endr_DL = Rest_DL
                = SSN_DL = Rank_DL = Country_DL = Race_DL = DocIssDate_DL = RealID_DL = IsoBin_DL = IsuingState_DL = string.Empty;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetBuffers()
        {
            // The whole buffer is zeroed because IndexOfBytes and IndexOfChar scan the full 2000
            // bytes, not just dataLength; stale bytes from a longer earlier scan could otherwise
            // match.
            Array.Clear(dataBuffer, 0, dataBuffer.Length);
            Array.Clear(headerBytes, 0, headerBytes.Length);
            dataLength = 0;
            separator = '\0';
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CopyFields()
        {
            // ReadOptionalField gives 0 for a missing element, so ReadString yields "" and the
            // field is empty. Each read overwrites fieldBuffer, so every value is turned into a
            // string before the next read.
            string Read(string code) => CleanText(ReadString(fieldBuffer, ReadOptionalField(dataBuffer, code)));
            Dl_DL = Read("DAQ");
            Last_DL = Read("DCS");
            First_DL = Read("DAC");
            Mid_DL = Read("DAD");
            // Fallbacks: without DAC, DCT "FIRST,MID" fills First and Mid. Without DCS, DAA
            // "LAST,FIRST,MID" sets all three name fields, replacing any DAC or DAD values.
            if (First_DL.Length == 0)
                ParseNameField(dataBuffer, "DCT");
            if (Last_DL.Length == 0)
                ParseNameField(dataBuffer, "DAA");
            Title_DL = Read("DCU");
            Addr_DL = Read("DAG");
            Addr2_DL = Read("DAH");
            City_DL = Read("DAI");
            State_DL = Read("DAJ");
            Zip_DL = Read("DAK");
            Height_DL = Read("DAU");
            Wt_DL = Read("DAW");
            Eye_DL = Read("DAY");
            Hair_DL = Read("DAZ");
            Sex_DL = Read("DBC");
            // Numeric sex codes are mapped to letters; any other value is kept as read.
            Sex_DL = Sex_DL == "1" ? "M" : Sex_DL == "2" ? "F" : Sex_DL;
            Class_DL = Read("DCA");
            Rest_DL = Read("DCB");
            Endr_DL = Read("DCD");
            // Country must be read before the dates, because ParseDateField reorders dates when
            // Country_DL is "CAN".
            Country_DL = Read("DCG");
            Race_DL = Read("DCL");
            SSN_DL = Read("DBK");
            RealID_DL = Read("DDA");
            // Missing or malformed dates give ParseDateField a length of 0, so ReadString returns
            // "" and FormatDate returns empty.
            Exp_DL = FormatDate(ReadString(fieldBuffer, ParseDateField(dataBuffer, "DBA")));
            DocIssDate_DL = FormatDate(ReadString(fieldBuffer, ParseDateField(dataBuffer, "DBD")));
            string birth = ReadString(fieldBuffer, ParseDateField(dataBuffer, "DBB"));
            // The date is staged as MMDDCCYY: "07041990" gives DobMMDD "0704" and DobYear "1990".
            // Any other length leaves both empty from ClearFields.
            if (birth.Length == 8)
            {
                DobMMDD_DL = birth.Substring(0, 4);
                DobYear_DL = birth.Substring(4);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CleanText(string text)
        {
            // Null becomes empty; NULs are trimmed along with whitespace because fieldBuffer is
            // zero-filled.
            return (text ?? string.Empty).Trim(' ', '\0', '\r', '\n', '\t');
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int FindField(byte[] data, string code)
        {
            // A code matches only right after a separator, never inside another value. With
            // separator '\n', "DAQ" is found as "\nDAQ", and the index just past it, where the
            // value starts, is returned.
            byte[] pattern = StringToBytes(separator + code);
            int at = IndexOfBytes(data, pattern);
            return at < 0 ? -1 : at + pattern.Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ReadField(byte[] data, string code)
        {
            // Cleared first so no bytes of a longer previous value follow this one.
            Array.Clear(fieldBuffer, 0, fieldBuffer.Length);
            int start = FindField(data, code);
            if (start < 0)
                return -1;
            // The value runs to the next separator; the last element has none and runs to
            // dataLength. For "\nDAQX1234\nDCS", start is at X and the length is 5.
            int end = IndexOfChar(data, start, separator);
            return CopyBytes(data, fieldBuffer, start, 0, (end < 0 ? dataLength : end) - start);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ReadOptionalField(byte[] data, string code)
        {
            // Maps the -1 for a missing element to 0, so callers can pass the result straight to
            // ReadString as a length.
            return Math.Max(0, ReadField(data, code));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ParseHeader(byte[] data)
        {
            // Consecutive nine-character entries: a six-digit IIN, a two-letter code and a space.
            const string issuers = "636000VA 636001NY 636002MA 636003MD 636004NC 636005SC 636006CT 636007LA 636008MT 636009NM "
                + "636010FL 636011DE 636012ON 636013NS 636014CA 636015TX 636016NL 636017NB 636018IA 636019GU 636020CO 636021AR "
                + "636022KS 636023OH 636024VT 636025PA 636026AZ 636028BC 636029OR 636030MO 636031WI 636032MI 636033AL 636034ND "
                + "636035IL 636036NJ 636037IN 636038MN 636039NH 636040UT 636041ME 636042SD 636043DC 636044SK 636045WA 636046KY "
                + "636047HI 636048MB 636049NV 636050ID 636051MS 636052RI 636053TN 636054NE 636055GA 636058OK 636059AK 636060WY "
                + "636061WV 636062VI 604426PE 604427AS 604428QC 604429YT 604430MP 604431PR 604432AB 604433NU 604434NT ";
            // Inputs shorter than 21 bytes, or not starting with '@', are rejected with code 2.
            if (dataLength < 21 || data[0] != '@')
                return 2;
            // File type, IIN, AAMVA version and jurisdiction version: the 15 bytes after the separators.
            CopyBytes(data, headerBytes, 4, 0, headerBytes.Length);
            string header = ReadString(headerBytes, headerBytes.Length);
            // Both accepted prefixes are five characters long, so the IIN always sits at positions
            // 5 to 10.
            if (!header.StartsWith("ANSI ") && !header.StartsWith("AAMVA"))
                return 2;
            separator = FindSeparator(data);
            IsoBin_DL = header.Substring(5, 6);
            // IndexOf can also match digits that straddle two entries; only offsets that are a
            // multiple of 9, which are entry starts, are accepted, and the code is read from the
            // two characters after the six digits.
            int at = issuers.IndexOf(IsoBin_DL);
            IsuingState_DL = at < 0 || at % 9 != 0 ? string.Empty : issuers.Substring(at + 6, 2);
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ParseSubfiles(byte[] data)
        {
            // Text is decoded one char per byte, so string indexes equal byte offsets in data.
            string text = ReadString(data, dataLength);
            // Positions 11 and 12 of the header hold the version: for header "ANSI 123456080002"
            // this yields "08", so version is 8. A parse failure leaves 0.
            int.TryParse(ReadString(headerBytes, 13).Substring(11), out int version);
            // Version 1 headers carry no jurisdiction version, so their entries come two bytes earlier.
            int at = version < 2 ? 19 : 21;
            // The two characters before the first entry give the entry count. Each entry is 10
            // characters: a type, a four-digit offset and a four-digit length. The loop stops at
            // that count or when an entry would run past dataLength.
            int.TryParse(text.Substring(at - 2, 2), out int entries);
            for (int i = 0; i < entries && at + 10 <= dataLength; i++, at += 10)
            {
                string type = text.Substring(at, 2);
                // Only the first DL or ID entry is used. Its first two bytes are skipped; for
                // offset 41 and length 200, bytes 43 to 240 move to index 1, giving a dataLength
                // of 199.
                if ((type == "DL" || type == "ID") && int.TryParse(text.Substring(at + 2, 4), out int offset)
                    && int.TryParse(text.Substring(at + 6, 4), out int length) && offset + 2 < dataLength)
                {
                    // Keep only the subfile's elements, led by a separator as every element after them is.
                    data[0] = (byte)separator;
                    dataLength = 1 + CopyBytes(data, data, offset + 2, 1, Math.Min(length, dataLength - offset) - 2);
                    // The tail is zeroed so the old header and other subfiles can no longer be
                    // matched by the full-array searches.
                    Array.Clear(data, dataLength, data.Length - dataLength);
                    return 0;
                }
            }
            // No entries, no DL or ID entry, or an offset beyond the data all give code 2.
            return 2;
        }

        /// <summary>
        /// All of Parse417 behind the licence check: clears the last scan, reads the header and the DL or
        /// ID subfile into the static fields and returns the Problem code (0, or 1 for no data, 2 for
        /// data that is not AAMVA, 3 for a missing licence number or name).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ParseJurisdictionFields(byte[] data)
        {
            // Both resets come first, so any early return leaves empty fields alongside the
            // Problem code.
            ClearFields();
            ResetBuffers();
            if (data == null || data.Length == 0)
                return Problem = 1;
            PDF_String = ReadString(data, data.Length);
            dataLength = CopyBytes(data, dataBuffer, 0, 0, data.Length);
            // Order matters: ParseSubfiles needs the separator and headerBytes that ParseHeader
            // sets, and the short-circuit skips it when the header fails.
            if (ParseHeader(dataBuffer) != 0 || ParseSubfiles(dataBuffer) != 0)
                return Problem = 2;
            CopyFields();
            // Only the licence number and at least one of the two names are required; every other
            // element may be empty.
            if (Dl_DL.Length == 0 || (Last_DL.Length == 0 && First_DL.Length == 0))
                return Problem = 3;
            return Problem = 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ParseNameField(byte[] data, string code)
        {
            // Comma-separated parts; Part returns empty for missing positions, so "FIRST" alone
            // leaves Mid empty.
            string[] names = CleanText(ReadString(fieldBuffer, ReadOptionalField(data, code))).Split(',');
            string Part(int i) => i < names.Length ? CleanText(names[i]) : string.Empty;
            if (code == "DAA")
            {
                Last_DL = Part(0);
                First_DL = Part(1);
                Mid_DL = Part(2);
            }
            else
            {
                First_DL = Part(0);
                Mid_DL = Part(1);
            }
            return names.Length;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ParseAddressField(byte[] data, string code)
        {
            return 0;
        }
        /// <summary>
        /// Stages the date element in fieldBuffer as MMDDCCYY and returns its length, 0 when there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ParseDateField(byte[] data, string code)
        {
            // fieldBuffer is read here and then overwritten with the reordered date.
            string date = CleanText(ReadString(fieldBuffer, ReadOptionalField(data, code)));
            if (date.Length != 8)
                return 0;
            // Example: version 1 data "19900704" becomes "07041990". Country_DL is only set if
            // CopyFields read DCG first.
            int.TryParse(ReadString(headerBytes, 13).Substring(11), out int version);
            // US cards of version 2 and later write MMDDCCYY; Canadian cards and version 1 write CCYYMMDD.
            if (version < 2 || Country_DL == "CAN")
                date = date.Substring(4) + date.Substring(0, 4);
            // Returns 8, which callers pass to ReadString as the length.
            return CopyBytes(StringToBytes(date), fieldBuffer, 0, 0, date.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ulong ReadNumber(byte[] data)
        {
            return 0;
        }

        /// <summary>
        /// The data element separator: the byte after the header's '@'.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private char FindSeparator(byte[] data)
        {
            // Relies on ParseHeader having already checked the length and the leading '@'.
            return (char)data[1];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int IndexOfChar(byte[] data, int start, char value)
        {
            // Searches from start to the array's end, not to dataLength; returns -1 when the byte
            // is absent.
            return Array.IndexOf(data, (byte)value, start);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ExtractBetween(byte[] data, byte[] marker, byte[] target)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ExtractAfter(byte[] data, byte[] marker, byte[] target)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ExtractBefore(byte[] data, byte[] marker, byte[] target)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int IndexOfBytes(byte[] data, byte[] pattern)
        {
            // Tries the pattern at each start position and returns the first full match, or -1; an
            // empty pattern matches at 0.
            for (int i = 0; i + pattern.Length <= data.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int LastIndexOfBytes(byte[] data, byte[] pattern)
        {
            return 0;
        }

        /// <summary>
        /// Static helpers do not touch instance state. CopyBytes copies as many of length bytes as both
        /// arrays hold and returns that count; CopyFrom and CopyRange, which nothing calls, return 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static private int CopyFrom(byte[] source, byte[] target, int offset)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static private int CopyRange(byte[] source, byte[] marker, byte[] target, int start, int length, int limit)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static private int CopyBytes(byte[] source, byte[] target, int sourceIndex, int targetIndex, int length)
        {
            // The count is clamped to what both arrays can hold: a 2500-byte source into the
            // 2000-byte buffer copies 2000, and a negative length copies 0. Array.Copy handles the
            // overlapping same-array copy in ParseSubfiles correctly.
            int count = Math.Max(0, Math.Min(length, Math.Min(source.Length - sourceIndex, target.Length - targetIndex)));
            Array.Copy(source, sourceIndex, target, targetIndex, count);
            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] TrimBytes(byte[] data)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] NormalizeBytes(byte[] data)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string BytesToString(byte[] data)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ReadString(byte[] data, int length)
        {
            // Code page 28591 (ISO-8859-1) maps each byte to the char of the same value, keeping
            // string indexes aligned with byte offsets; length is clamped to the array.
            return Encoding.GetEncoding(28591).GetString(data, 0, Math.Min(length, data.Length));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string BytesToHex(byte[] data)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] StringToBytes(string text)
        {
            // Characters outside ISO-8859-1 are replaced during encoding, so patterns should stay
            // within single-byte characters.
            return Encoding.GetEncoding(28591).GetBytes(text);
        }

        /// <summary>
        /// Static so it can be used without an instance. MMDDCCYY becomes MM/DD/CCYY, anything else empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string FormatDate(string text)
        {
            // "07042030" becomes "07/04/2030".
            return text != null && text.Length == 8 ? text.Substring(0, 2) + "/" + text.Substring(2, 2) + "/" + text.Substring(4) : string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadLicense()
        {
            // The licence file has the assembly's path with its extension changed to .lic; a new
            // validator is created on every load.
            licenseValidator = new QLM.LicenseFileValidator(System.IO.Path.ChangeExtension(typeof(Barcode).Assembly.Location, ".lic"));
            KeyComputerID = licenseValidator.ComputerID;
            // A missing or non-string registry value becomes an empty code, which is still
            // validated.
            KeyActivationCode = Registry.GetValue(SettingsKey, "ActivationCode", null) as string ?? string.Empty;
            license = licenseValidator.ValidateLicense(KeyActivationCode, KeyComputerID);
            // keyCode is shared, so this replaces any verdict CallWebService stored earlier.
            keyCode = license.Status;
            KeyStatus = license.Message;
            startDate = license.StartDate;
            endDate = license.EndDate;
            KeySwMaintRenewDate = license.MaintenanceRenewalDate == DateTime.MinValue ? string.Empty : license.MaintenanceRenewalDate.ToString("MM/dd/yyyy");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowActivation()
        {
            // The dialog starts with the current computer ID and stored code.
            using (SimpleActivation form = new SimpleActivation(licenseValidator, KeyComputerID, licenseValidator.LicenseFile, KeyActivationCode))
            {
                if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;
                // The code is read from the text box by control name and trimmed as
                // ActivateButton_Click did. It is saved before LoadLicense, which reads it back
                // from the registry, so status and dates reflect the new code.
                SaveSetting("ActivationCode", form.Controls["activationCodeTextBox"].Text.Trim());
                LoadLicense();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveSetting(string name, string value)
        {
            Registry.SetValue(SettingsKey, name, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReportError(string message)
        {
            // Both static fields keep the latest error text.
            lastMessage = errorText = message;
            WriteToEventLog(message);
        }

        /// <summary>
        /// True only for a licence that validated and has not expired.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckLicense()
        {
            // An end date of today gives 0 days, which still counts as licensed.
            return isLicensed = keyCode == 0 && GetDaysLeft() >= 0;
        }

        /// <summary>
        /// Days from today to the licence's end date, negative once it has passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetDaysLeft()
        {
            // Both sides are midnight values, so the time of day is ignored: an end date of
            // tomorrow gives 1, yesterday gives -1.
            return (int)(endDate.Date - DateTime.Today).TotalDays;
        }

        /// <summary>
        /// Writes the message to the Application event log under the PdfQLibNet source.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteToEventLog(string message)
        {
            // The source is registered on first use when it does not exist yet.
            if (!EventLog.SourceExists("PdfQLibNet"))
                EventLog.CreateEventSource("PdfQLibNet", "Application");
            EventLog.WriteEntry("PdfQLibNet", message, EventLogEntryType.Information);
        }
    }
}
