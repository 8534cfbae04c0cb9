/*
 * Two WinForms dialogs handle licence activation, plus a static SOAP call to a licence server.
 * SimpleActivation shows the computer ID and an editable activation code. Its Activate button
 * validates the typed code against the computer ID and closes with OK only when Status is 0. Its
 * Register button opens RegistrationForm modally; on OK, the entered details are e-mailed on the
 * thread pool and the outcome is posted back to the status label. CallWebService instead sends
 * Barcode's static key fields to a configured server and writes the reply's Status and Message
 * back into Barcode's statics.
 */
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
    /// Modal dialog that gathers contact details; the caller reads the four public fields only
    /// after ShowDialog returns OK.
    /// </summary>
    public class RegistrationForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set only by a successful OK click, each trimmed; all four stay null after Cancel or
        /// closing the window.
        /// </summary>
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
            // Validation runs before any field is assigned, so a rejected address leaves the
            // public fields untouched and keeps the dialog open with the reason shown in
            // noteLabel.
            if (!IsValidEmail(emailTextBox.Text.Trim()))
            {
                noteLabel.Text = "Please enter a valid e-mail address.";
                emailTextBox.Focus();
                return;
            }
            FullName = fullNameTextBox.Text.Trim();
            companyname = companyTextBox.Text.Trim();
            Email = emailTextBox.Text.Trim();
            Phone = phoneTextBox.Text.Trim();
            // ShowDialog returns this value to RegisterButton_Click, which sends nothing unless it
            // is OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// False for an empty address or one that is not a mail address.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsValidEmail(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
                return false;
            try
            {
                return new MailAddress(address).Address == address;
            }
            catch (FormatException)
            {
                // Malformed text makes MailAddress throw; it is reported as invalid instead of
                // escaping the click handler.
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Controls sit at fixed pixel positions. Enter is routed to OkButton_Click, so the e-mail
        /// check still runs, and Esc is routed to CancelButton_Click.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.titleLabel = new Label { Name = "titleLabel", Location = new Point(12, 9), Size = new Size(360, 20), Text = "Register PdfQLibNet" };
            this.fullNameLabel = new Label { Name = "fullNameLabel", Location = new Point(12, 40), Size = new Size(90, 20), Text = "Full name:" };
            this.fullNameTextBox = new TextBox { Name = "fullNameTextBox", Location = new Point(110, 37), Size = new Size(262, 20) };
            this.companyLabel = new Label { Name = "companyLabel", Location = new Point(12, 68), Size = new Size(90, 20), Text = "Company:" };
            this.companyTextBox = new TextBox { Name = "companyTextBox", Location = new Point(110, 65), Size = new Size(262, 20) };
            this.emailLabel = new Label { Name = "emailLabel", Location = new Point(12, 96), Size = new Size(90, 20), Text = "E-mail:" };
            this.emailTextBox = new TextBox { Name = "emailTextBox", Location = new Point(110, 93), Size = new Size(262, 20) };
            this.phoneLabel = new Label { Name = "phoneLabel", Location = new Point(12, 124), Size = new Size(90, 20), Text = "Phone:" };
            this.phoneTextBox = new TextBox { Name = "phoneTextBox", Location = new Point(110, 121), Size = new Size(262, 20) };
            this.noteLabel = new Label { Name = "noteLabel", Location = new Point(12, 152), Size = new Size(360, 30),
                Text = "Your details are e-mailed to the vendor with this computer's ID." };
            this.okButton = new Button { Name = "okButton", Location = new Point(216, 190), Size = new Size(75, 23), Text = "OK" };
            this.cancelButton = new Button { Name = "cancelButton", Location = new Point(297, 190), Size = new Size(75, 23), Text = "Cancel" };
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            this.Controls.AddRange(new Control[] { this.titleLabel, this.fullNameLabel, this.fullNameTextBox, this.companyLabel,
                this.companyTextBox, this.emailLabel, this.emailTextBox, this.phoneLabel, this.phoneTextBox, this.noteLabel,
                this.okButton, this.cancelButton });
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(384, 225);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.Name = "RegistrationForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "PdfQLibNet registration";
        }
    }

    /// <summary>
    /// Activation dialog: it returns OK only after the typed code validates, and the caller then
    /// reads activationCodeTextBox by its control name.
    /// </summary>
    public class SimpleActivation : System.Windows.Forms.Form
    {
        private string computerId;
        private QLM.LicenseFileValidator licenseValidator;
        private string licenseFile;
        /// <summary>
        /// Outcome of the last Activate click, true only for Status 0.
        /// </summary>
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
        /// Keeps its arguments and builds the controls; the activation code box starts with ActCode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleActivation(QLM.LicenseFileValidator lfv, string compID, string licenseF, string ActCode)
        {
            licenseValidator = lfv;
            computerId = compID;
            licenseFile = licenseF;
            activationCode = ActCode;
            // The fields must be assigned before this call, because InitializeComponent copies
            // computerId, activationCode and licenseFile into the controls.
            this.InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivateButton_Click(object sender, System.EventArgs e)
        {
            // The typed code replaces the one passed in, trimmed so a pasted code with stray
            // spaces still validates.
            activationCode = activationCodeTextBox.Text.Trim();
            QlmLicense answer = licenseValidator.ValidateLicense(activationCode, computerId);
            // The message is shown for success and failure alike, so a rejected code leaves its
            // reason on screen while the dialog stays open.
            statusLabel.Text = answer.Message;
            // Status 0 is the only success value, the same test Barcode.CheckLicense applies to
            // keyCode.
            activated = answer.Status == 0;
            if (activated)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The shell opens the "RegistrationUrl" appSettings value with its default handler.
            System.Diagnostics.Process.Start(System.Configuration.ConfigurationManager.AppSettings["RegistrationUrl"]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CopyButton_Click(object sender, System.EventArgs e)
        {
            Clipboard.SetText(computerId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterButton_Click(object sender, System.EventArgs e)
        {
            // The form's four strings are passed as arguments before the task starts, so disposing
            // the form at the end of the using block does not affect the send.
            using (RegistrationForm form = new RegistrationForm())
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
                statusLabel.Text = "Sending the registration...";
                // The task is not awaited, so the click returns at once; the continuation runs on
                // the UI thread's synchronization context because statusLabel may only be changed
                // from that thread, and GetBaseException unwraps the AggregateException to SMTP's
                // own message.
                SendEmailTask(form.FullName, form.companyname, form.Email, form.Phone).ContinueWith(
                    sent => statusLabel.Text = sent.Exception == null ? "Registration sent." : "Registration not sent: " + sent.Exception.GetBaseException().Message,
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendEmail(string fullName, string companyName, string email, string phone)
        {
            // The parameterless SmtpClient and a MailMessage without From take host and sender
            // from the application's mail settings.
            using (SmtpClient client = new SmtpClient())
            using (MailMessage message = new MailMessage())
            {
                message.To.Add(System.Configuration.ConfigurationManager.AppSettings["RegistrationMailbox"]);
                message.Subject = "PdfQLibNet registration";
                // The computer ID comes from this form's field, not from the user's input.
                message.Body = "Name: " + fullName + "\r\nCompany: " + companyName + "\r\nE-mail: " + email + "\r\nPhone: " + phone
                    + "\r\nComputer ID: " + computerId;
                // Send blocks and throws on failure; inside SendEmailTask that exception faults
                // the task, which the continuation above reports.
                client.Send(message);
            }
        }

        /// <summary>
        /// Runs SendEmail on the thread pool; the task faults with SendEmail's exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Threading.Tasks.Task SendEmailTask(string fullName, string companyName, string email, string phone)
        {
            return System.Threading.Tasks.Task.Run(() => SendEmail(fullName, companyName, email, phone));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CallWebService()
        {
            try
            {
                // Static and form-independent: it reads and writes only Barcode's static fields,
                // so KeyActivationCode and KeyComputerID must already be loaded by a Barcode
                // constructor.
                HttpWebRequest request = CreateWebRequest(System.Configuration.ConfigurationManager.AppSettings["LicenseServerUrl"], "urn:PdfQLibNet/ValidateLicense");
                InsertSoapEnvelope(CreateSoapEnvelope(), request);
                using (WebResponse response = request.GetResponse())
                {
                    XmlDocument answer = new XmlDocument();
                    answer.Load(response.GetResponseStream());
                    // Only WebException is caught; a reply lacking Status or Message, or with
                    // non-numeric Status, throws to the caller. A parsed Status overwrites keyCode
                    // until the next LoadLicense.
                    Barcode.keyCode = int.Parse(answer.GetElementsByTagName("Status")[0].InnerText);
                    Barcode.KeyStatus = answer.GetElementsByTagName("Message")[0].InnerText;
                }
            }
            catch (WebException ex)
            {
                // On a transport or HTTP error only the message changes; keyCode keeps its earlier
                // value, so ValidateOnServer then reports the last known status.
                Barcode.KeyStatus = ex.Message;
            }
        }

        /// <summary>
        /// A text/xml POST to url, with action as its SOAPAction header.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static HttpWebRequest CreateWebRequest(string url, string action)
        {
            // WebRequest.Create picks the class from the URL scheme, so the cast needs an http or
            // https URL.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Headers.Add("SOAPAction", action);
            request.ContentType = "text/xml;charset=\"utf-8\"";
            request.Accept = "text/xml";
            request.Method = "POST";
            return request;
        }

        /// <summary>
        /// Asks the licence server to validate the stored activation code for this computer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XmlDocument CreateSoapEnvelope()
        {
            XmlDocument envelope = new XmlDocument();
            // The template leaves both elements empty; they are filled by tag name below, and
            // InnerText escapes any XML special characters in the values.
            envelope.LoadXml("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<ValidateLicense xmlns=\"urn:PdfQLibNet\"><activationCode/><computerID/></ValidateLicense></soap:Body></soap:Envelope>");
            envelope.GetElementsByTagName("activationCode")[0].InnerText = Barcode.KeyActivationCode;
            envelope.GetElementsByTagName("computerID")[0].InnerText = Barcode.KeyComputerID;
            return envelope;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InsertSoapEnvelope(XmlDocument envelope, HttpWebRequest request)
        {
            // The request stream must be opened after CreateWebRequest set the headers and before
            // GetResponse; disposing it completes the body.
            using (System.IO.Stream stream = request.GetRequestStream())
            {
                envelope.Save(stream);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Barcode.ShowActivation finds activationCodeTextBox through Controls by this Name, so
        /// renaming it breaks that lookup. The computer ID box is read-only and can only be copied.
        /// Enter runs Activate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.instructionsLabel = new Label { Name = "instructionsLabel", Location = new Point(12, 9), Size = new Size(420, 30),
                Text = "Send the computer ID to the vendor, or register, and type the activation code you receive." };
            this.computerIdLabel = new Label { Name = "computerIdLabel", Location = new Point(12, 48), Size = new Size(96, 20), Text = "Computer ID:" };
            this.computerIdTextBox = new TextBox { Name = "computerIdTextBox", Location = new Point(110, 45), Size = new Size(240, 20), ReadOnly = true, Text = computerId };
            this.copyButton = new Button { Name = "copyButton", Location = new Point(357, 43), Size = new Size(75, 23), Text = "Copy" };
            this.activationCodeLabel = new Label { Name = "activationCodeLabel", Location = new Point(12, 80), Size = new Size(96, 20), Text = "Activation code:" };
            this.activationCodeTextBox = new TextBox { Name = "activationCodeTextBox", Location = new Point(110, 77), Size = new Size(322, 20), Text = activationCode };
            this.activateButton = new Button { Name = "activateButton", Location = new Point(110, 106), Size = new Size(75, 23), Text = "Activate" };
            this.registerButton = new Button { Name = "registerButton", Location = new Point(191, 106), Size = new Size(75, 23), Text = "Register" };
            this.registerLinkLabel = new LinkLabel { Name = "registerLinkLabel", Location = new Point(275, 111), Size = new Size(157, 20), Text = "Register online" };
            this.statusLabel = new Label { Name = "statusLabel", Location = new Point(12, 138), Size = new Size(420, 44) };
            this.infoLabel = new Label { Name = "infoLabel", Location = new Point(12, 190), Size = new Size(339, 30), Text = "PdfQLibNet " + Barcode.Version + ", licence file " + licenseFile };
            this.cancelButton = new Button { Name = "cancelButton", Location = new Point(357, 190), Size = new Size(75, 23), Text = "Cancel" };
            this.copyButton.Click += new System.EventHandler(this.CopyButton_Click);
            this.activateButton.Click += new System.EventHandler(this.ActivateButton_Click);
            this.registerButton.Click += new System.EventHandler(this.RegisterButton_Click);
            this.registerLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.RegisterLinkLabel_LinkClicked);
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            this.Controls.AddRange(new Control[] { this.instructionsLabel, this.computerIdLabel, this.computerIdTextBox, this.copyButton,
                this.activationCodeLabel, this.activationCodeTextBox, this.activateButton, this.registerButton, this.registerLinkLabel,
                this.statusLabel, this.infoLabel, this.cancelButton });
            this.AcceptButton = this.activateButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(444, 225);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.Name = "SimpleActivation";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "PdfQLibNet activation";
        }
    }
}
