using System;
using System.Threading;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.Win32;




namespace PdfQLibNet
{
    /// <summary>
    /// Implements IParsed417. Holder details live in static fields, so every instance in the
    /// process shares one set of values and the latest scan overwrites them for all instances.
    /// </summary>
    public class Barcode : IParsed417
    {
        /// <summary>
        /// Always 0, whatever the licence state.
        /// </summary>
        public static int KeyResponse
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        protected QlmLicenseLib.QlmLicense license = null;
        private QLM.LicenseFileValidator licenseValidator;

        private static string lastMessage;
        /// <summary>
        /// Shared by all instances because it is static.
        /// </summary>
        private static int checkCounter = 0;

        public static string KeyStatus;
        public static string KeyComputerID;
        public static string KeyActivationCode;
        public static string KeySwMaintRenewDate;

        private static bool signatureInvalid = false;
        private static bool isLicensed = false;
        private static string computerKey = string.Empty;

        private DateTime startDate;
        private DateTime endDate;

        /// <summary>
        /// Process-wide flag that makes the constructors start only one check timer, however many
        /// instances are created.
        /// </summary>
        private static bool timerStarted = false;
        /// <summary>
        /// Kept in a static field so the timer stays referenced and is not collected while the
        /// process runs.
        /// </summary>
        private static System.Threading.Timer checkTimer = null;

        private int tickCount = 0;

        /// <summary>
        /// Suffix after the dash is kept exactly as written.
        /// </summary>
        public static string Version = "v4.3.5.0-5lN3IyNFsI";

        /// <summary>
        /// Returns true for both values of OnOff.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateOnServer(bool OnOff)
        {
            return true;
        }

        private static readonly byte reservedValue = 0;
        public static int Problem = 0;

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

        public static string PDF_String = string.Empty;

        /// <summary>
        /// Fixed capacity of 2000 bytes, shared across instances. Any copy into it must be limited
        /// to this length.
        /// </summary>
        private static byte[] dataBuffer = new byte[2000];
        /// <summary>
        /// One field at a time is staged here, up to 40 bytes.
        /// </summary>
        private static byte[] fieldBuffer = new byte[40];
        private static char separator;

        /// <summary>
        /// Fixed 15-byte scratch arrays, allocated once and reused on every call.
        /// </summary>
        private static byte[] firstKey = new byte[15];
        private static byte[] secondKey = new byte[15];
        /// <summary>
        /// Fixed 5-byte scratch arrays, reused the same way.
        /// </summary>
        private static byte[] firstTag = new byte[5];
        private static byte[] secondTag = new byte[5];
        private static int dataLength = 0;
        private static bool parsed = false;
        private static int fieldCount = 0;
        private static string errorText;
        private static Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// The stopwatch has not been started when this runs, so Elapsed.Milliseconds is 0 and the
        /// value is 1000. Milliseconds is only the 0-999 part of the elapsed time, not the total.
        /// </summary>
        private static int timeoutMilliseconds = stopwatch.Elapsed.Milliseconds + 1000;
        private string eventSource = string.Empty;
        private static int retryCount = 0;

        /// <summary>
        /// Every construction goes through the static timerStarted guard. The first instance starts
        /// a timer that fires after 1000 ms and then every 1000 ms; later instances start none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Barcode()
        {
                if (!timerStarted)
                {
                    timerStarted = true;
                    checkTimer = new System.Threading.Timer(new TimerCallback(OnTimerTick), null, 1000, 1000);
                }
        }

        /// <summary>
        /// ShowActFrm is not read; this behaves like the parameterless constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Barcode(bool ShowActFrm)
        {
                if (!timerStarted)
                {
                    timerStarted = true;
                    checkTimer = new System.Threading.Timer(new TimerCallback(OnTimerTick), null, 1000, 1000);
                }
        }

        /// <summary>
        /// Runs on a thread-pool thread once per second for the life of the process. It currently
        /// does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTimerTick(object state)
        {

        }

        /// <summary>
        /// Each instance accessor below returns a constant (0 or null), never the matching static
        /// _DL field. Callers must handle null for every string property.
        /// </summary>
        public int problem_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public int keyresponse_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public string keyrespstr_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Title_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string FirstName_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Mid_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Last_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Addr_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Addr2_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string City_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string State_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Zip_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string LicenseNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Exp_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string DobYear_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string BirthMonthDay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string DocIssDate_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Height_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Weight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string EyeColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Sex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Hair_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string DLClass_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Rest_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Endr_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Country_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Race_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string SocialSecurityNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Rank_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string ScanSN_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string RealID_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string IsoIssuerNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string IsuingState_ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns 0 for any input, including null or empty buffers, and leaves the static fields
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Parse417(byte[] buf1_x)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearFields()
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetBuffers()
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CopyFields()
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CleanText(string text)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int FindField(byte[] data, string code)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ReadField(byte[] data, string code)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ReadOptionalField(byte[] data, string code)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ParseHeader(byte[] data)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ParseSubfiles(byte[] data)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ParseJurisdictionFields(byte[] data)
        {
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ParseNameField(byte[] data, string code)
        {
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ParseAddressField(byte[] data, string code)
        {
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ParseDateField(byte[] data, string code)
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 for every buffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ulong ReadNumber(byte[] data)
        {
            return 0;
        }

        /// <summary>
        /// Returns '\0' for every buffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private char FindSeparator(byte[] data)
        {
            return '\0';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int IndexOfChar(byte[] data, int start, char value)
        {
            return 0;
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
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int LastIndexOfBytes(byte[] data, byte[] pattern)
        {
            return 0;
        }

        /// <summary>
        /// Static helpers do not touch instance state and return 0 for any arguments.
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
            return 0;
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
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string BytesToHex(byte[] data)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] StringToBytes(string text)
        {
            return null;
        }

        /// <summary>
        /// Static so it can be used without an instance. Returns null for every input.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string FormatDate(string text)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadLicense()
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowActivation()
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveSetting(string name, string value)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReportError(string message)
        {

        }

        /// <summary>
        /// Returns true no matter what the licence state is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckLicense()
        {
            return true;
        }

        /// <summary>
        /// Returns 0 regardless of startDate and endDate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetDaysLeft()
        {
            return 0;
        }

        /// <summary>
        /// Message is discarded and nothing is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteToEventLog(string message)
        {

        }
    }
}
