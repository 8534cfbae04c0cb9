/*
 * Declares a read-only interface, visible to COM, through which callers get the values of a parsed
 * record; every member is a getter with no setter, so callers can read the values but not change
 * them.
 */
using QlmLicenseLib;
using System.Windows.Forms;
using System.Web;
using System.Xml.XPath;
using System.Runtime.InteropServices;

namespace PdfQLibNet
{
    #region 'Enums, Structures etc'
    /// <summary>
    /// ComVisible(true) makes this interface visible to COM clients even when the assembly's
    /// default hides its types from COM.
    /// </summary>
    [ComVisible(true)]
    public interface IParsed417
    {
        /// <summary>
        /// These two are the only integer properties; every later member returns a string.
        /// </summary>
        int problem_ID { get; }
        int keyresponse_ID { get; }
        string keyrespstr_ID { get; }
        string Title_ID { get; }
        string FirstName_ID { get; }
        string Mid_ID { get; }
        string Last_ID { get; }
        string Addr_ID { get; }
        string Addr2_ID { get; }
        string City_ID { get; }
        string State_ID { get; }
        string Zip_ID { get; }
        string LicenseNumber { get; }
        string Exp_ID { get; }
        string DobYear_ID { get; }
        string BirthMonthDay { get; }
        string DocIssDate_ID { get; }
        string Height_ID { get; }
        string Weight { get; }
        string EyeColor { get; }
        string Sex { get; }
        string Hair_ID { get; }
        string DLClass_ID { get; }
        string Rest_ID { get; }
        string Endr_ID { get; }
        string Country_ID { get; }
        string Race_ID { get; }
        string SocialSecurityNumber { get; }
        string Rank_ID { get; }
        string ScanSN_ID { get; }
        string RealID_ID { get; }
        string IsoIssuerNumber { get; }
        string IsuingState_ID { get; }
    }
    #endregion
}
