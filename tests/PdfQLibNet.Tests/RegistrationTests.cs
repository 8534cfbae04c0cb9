/*
 * Covers the registration dialog's e-mail check and the e-mail that SimpleActivation sends with
 * the registration details. A small SMTP server on a local TCP port receives that e-mail and
 * records everything between DATA and the closing dot.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using PdfQLibNet;
using Xunit;

public class RegistrationTests
{
    [Fact]
    public void TheFormRejectsABadEmailAndKeepsTheValuesOnOk()
    {
        using (RegistrationForm form = new RegistrationForm())
        {
            form.Show();
            form.Controls["fullNameTextBox"].Text = "John Doe";
            form.Controls["companyTextBox"].Text = "Doe Motors";
            form.Controls["phoneTextBox"].Text = "555-0100";
            // An empty address and one without an @ both keep the form open, with a note asking
            // for a valid e-mail.
            foreach (string bad in new[] { "", "john at example" })
            {
                form.Controls["emailTextBox"].Text = bad;
                ((Button)form.Controls["okButton"]).PerformClick();
                Assert.True(form.Visible);
                Assert.Contains("valid e-mail", form.Controls["noteLabel"].Text);
            }
            form.Controls["emailTextBox"].Text = "john@example.com";
            ((Button)form.Controls["okButton"]).PerformClick();
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal(new[] { "John Doe", "Doe Motors", "john@example.com", "555-0100" }, new[] { form.FullName, form.companyname, form.Email, form.Phone });
        }
    }

    [Fact]
    public async Task SendEmailDeliversTheRegistration()
    {
        TcpListener server = new TcpListener(IPAddress.Loopback, 2526);
        server.Start();
        // Greets with 220 and answers each command with 250. On DATA it sends 354 and collects
        // lines up to the lone dot before acknowledging. It stops at QUIT or when the client
        // closes.
        Task<string> received = Task.Run(() =>
        {
            using (TcpClient client = server.AcceptTcpClient())
            {
                StreamReader reader = new StreamReader(client.GetStream());
                StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                StringBuilder mail = new StringBuilder();
                writer.WriteLine("220 test");
                for (string line; (line = reader.ReadLine()) != null && !line.StartsWith("QUIT");)
                {
                    if (line.StartsWith("DATA"))
                    {
                        writer.WriteLine("354 go on");
                        while ((line = reader.ReadLine()) != ".")
                            mail.AppendLine(line);
                    }
                    writer.WriteLine("250 ok");
                }
                writer.WriteLine("221 bye");
                return mail.ToString();
            }
        });
        Task sending;
        // SendEmailTask is started while the form exists, but the test awaits it only after the
        // form is disposed.
        using (SimpleActivation form = new SimpleActivation(new QLM.LicenseFileValidator("test.lic"), "PC-9", "test.lic", ""))
            sending = form.SendEmailTask("John Doe", "Doe Motors", "john@example.com", "555-0100");
        // The form set a Windows Forms synchronization context on this thread, which runs no message loop.
        await sending.ConfigureAwait(false);
        string sent = await received;
        server.Stop();
        // Both addresses, all four form values and the computer ID given to the form must appear
        // in the received message.
        foreach (string value in new[] { "registrations@localhost", "pdfqlibnet@localhost", "John Doe", "Doe Motors", "john@example.com", "555-0100", "PC-9" })
            Assert.Contains(value, sent);
    }
}
