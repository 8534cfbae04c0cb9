using System;
using System.Drawing; //Winforms
using System.Windows.Forms; //WinForms
using QLM;
using QlmLicenseLib;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Xml;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace PdfQLibNet
{
    /// <summary>
    /// Collects contact details. The public fields hold what the caller reads back after the form
    /// closes.
    /// </summary>
    public class RegistrationForm : System.Windows.Forms.Form
    {
        public string FullName;
        public string companyname;
        public string Email;
        public string Phone;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox fullNameTextBox;
        private System.Windows.Forms.TextBox companyTextBox;
        private System.Windows.Forms.TextBox emailTextBox;
        private System.Windows.Forms.TextBox phoneTextBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Label fullNameLabel;
        private System.Windows.Forms.Label companyLabel;
        private System.Windows.Forms.Label emailLabel;
        private System.Windows.Forms.Label phoneLabel;
        private System.Windows.Forms.Label noteLabel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RegistrationForm()
        {
            this.InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OkButton_Click(object sender, System.EventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CancelButton_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Returns true for any address, including null and empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsValidEmail(string address)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {

        }
    }

    /// <summary>
    /// Activation dialog built around a QLM.LicenseFileValidator, a computer ID, a licence file
    /// path and an activation code.
    /// </summary>
    public class SimpleActivation : System.Windows.Forms.Form
    {
        private string computerId;
        private QLM.LicenseFileValidator licenseValidator;
        private string licenseFile;
        private bool activated;
        private string activationCode;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox computerIdTextBox;
        private System.Windows.Forms.Label computerIdLabel;
        private System.Windows.Forms.Button activateButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label instructionsLabel;
        private System.Windows.Forms.LinkLabel registerLinkLabel;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label activationCodeLabel;
        private System.Windows.Forms.Label infoLabel;
        private System.Windows.Forms.TextBox activationCodeTextBox;
        private System.Windows.Forms.Button copyButton;
        private System.Windows.Forms.Button registerButton;

        /// <summary>
        /// Arguments are not stored, and InitializeComponent is not called here, so the control
        /// fields stay null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleActivation(QLM.LicenseFileValidator lfv, string compID, string licenseF, string ActCode)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivateButton_Click(object sender, System.EventArgs e)
        {
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CancelButton_Click(object sender, System.EventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CopyButton_Click(object sender, System.EventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterButton_Click(object sender, System.EventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendEmail(string fullName, string companyName, string email, string phone)
        {

        }

        /// <summary>
        /// Returns default(Task), which is null. Awaiting or calling Wait on the result throws
        /// NullReferenceException, so callers must check for null first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Threading.Tasks.Task SendEmailTask(string fullName, string companyName, string email, string phone)
        {
            System.Threading.Tasks.Task networkHandle = default(System.Threading.Tasks.Task);
            return networkHandle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CallWebService()
        {

        }

        /// <summary>
        /// Returns null for any url and action.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static HttpWebRequest CreateWebRequest(string url, string action)
        {
            return null;
        }

        /// <summary>
        /// Returns null. InsertSoapEnvelope must therefore be ready to receive a null envelope.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XmlDocument CreateSoapEnvelope()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InsertSoapEnvelope(XmlDocument envelope, HttpWebRequest request)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {

        }
    }
}
