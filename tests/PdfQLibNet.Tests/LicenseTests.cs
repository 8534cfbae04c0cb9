/*
 * Exercises the licence path with a QLM validator that refuses every activation. A new Barcode
 * records the refusal, and Parse417 then reads nothing. The activation dialog shows the refusal.
 * CallWebService's request and reply go through a local HTTP listener. WriteToEventLog is checked
 * through log files in a temporary folder.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using PdfQLibNet;
using Xunit;

public class LicenseTests
{
    [Fact]
    public void ANewBarcodeIsRefusedAndParse417RefusesToRead()
    {
        Barcode barcode = new Barcode();
        // The validator answers Status 1, so the static response must be nonzero and the instance
        // field must mirror it.
        Assert.NotEqual(0, Barcode.KeyResponse);
        Assert.Equal(Barcode.KeyResponse, barcode.keyresponse_ID);
        Assert.Contains("refused", barcode.keyrespstr_ID);
        Assert.False(barcode.ValidateOnServer(false));
        // Seeded so the check below shows that a refused Parse417 still empties the last scan's
        // values. 4 is the refusal code, apart from the 1 to 3 that a bad scan gives.
        Barcode.Last_DL = "DOE";
        Assert.Equal(4, barcode.Parse417(ParseTests.Card("DAQX1\nDCSDOE")));
        Assert.Equal(4, barcode.problem_ID);
        Assert.Equal("", Barcode.Last_DL);
    }

    [Fact]
    public void TheActivationDialogShowsTheRefusal()
    {
        using (SimpleActivation form = new SimpleActivation(new QLM.LicenseFileValidator("test.lic"), "PC-1", "test.lic", ""))
        {
            // Shown first, so the Visible checks below show whether the buttons left the dialog
            // open or closed it.
            form.Show();
            Assert.Equal("PC-1", form.Controls["computerIdTextBox"].Text);
            ((Button)form.Controls["copyButton"]).PerformClick();
            Assert.Equal("PC-1", Clipboard.GetText());
            form.Controls["activationCodeTextBox"].Text = "CODE-1";
            ((Button)form.Controls["activateButton"]).PerformClick();
            Assert.Contains("refused", form.Controls["statusLabel"].Text);
            // A refused activation keeps the dialog open for another code.
            Assert.True(form.Visible);
            ((Button)form.Controls["cancelButton"]).PerformClick();
            Assert.Equal(DialogResult.Cancel, form.DialogResult);
            Assert.False(form.Visible);
        }
    }

    [Fact]
    public async Task CallWebServiceBringsTheServersRefusalBack()
    {
        HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:8766/license/");
        server.Start();
        // Serves one request and returns its SOAPAction header joined to its body, so one string
        // carries both for the assertions. The reply's Status 7 and message are what must come
        // back into Barcode.
        Task<string> request = Task.Run(() =>
        {
            HttpListenerContext context = server.GetContext();
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            byte[] answer = Encoding.UTF8.GetBytes("<Envelope><Body><ValidateLicenseResponse><Status>7</Status>"
                + "<Message>refused by the test server</Message></ValidateLicenseResponse></Body></Envelope>");
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
            return context.Request.Headers["SOAPAction"] + body;
        });
        Barcode.KeyActivationCode = "CODE-1";
        Barcode.KeyComputerID = "PC-1";
        // Static: the test expects it to take the two codes set above from Barcode's static
        // fields.
        SimpleActivation.CallWebService();
        string sent = await request;
        server.Stop();
        Assert.StartsWith("urn:PdfQLibNet/ValidateLicense", sent);
        Assert.Contains("<activationCode>CODE-1</activationCode>", sent);
        Assert.Contains("<computerID>PC-1</computerID>", sent);
        Assert.Equal(7, Barcode.KeyResponse);
        Assert.Equal("refused by the test server", Barcode.KeyStatus);
    }

    [Fact]
    public void WriteToEventLogLeavesTheMessageInTheLog()
    {
        string folder = Path.Combine(Path.GetTempPath(), "pdfqlibnet-eventlog-" + Guid.NewGuid());
        // With this variable, Mono's EventLog writes entries as files under the folder after
        // "local:". A fresh folder per run keeps earlier logs from passing the check.
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
        new Barcode().WriteToEventLog("scan logged " + folder);
        Assert.Contains(Directory.GetFiles(folder, "*", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains("scan logged " + folder));
    }
}
