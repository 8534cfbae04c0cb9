// Stand-in for the QLM licence library (namespaces QlmLicenseLib and QLM), which no registry serves.
// It stands for a licence server: it refuses every licence and every activation, with a message
// saying so. It holds only the members PdfQLibNet calls.
using System;

namespace QlmLicenseLib
{
    /// <summary>The answer to a validation: Status 0 only for a valid licence, which this stand-in never gives.</summary>
    public class QlmLicense
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime MaintenanceRenewalDate { get; set; }
    }
}

namespace QLM
{
    public class LicenseFileValidator
    {
        public LicenseFileValidator(string licenseFile)
        {
            LicenseFile = licenseFile;
        }

        public string LicenseFile { get; private set; }

        /// <summary>This computer's ID, from its name.</summary>
        public string ComputerID
        {
            get { return Environment.MachineName.ToUpperInvariant(); }
        }

        /// <summary>Validates or activates an activation code for a computer: refused, always.</summary>
        public QlmLicenseLib.QlmLicense ValidateLicense(string activationCode, string computerID)
        {
            string reason = string.IsNullOrEmpty(activationCode) ? "no activation code" : "activation code " + activationCode;
            return new QlmLicenseLib.QlmLicense
            {
                Status = 1,
                Message = "Licence refused for computer " + computerID + " (" + reason + "): this QLM stand-in validates no licence."
            };
        }
    }
}
