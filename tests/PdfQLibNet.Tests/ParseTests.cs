/*
 * Checks what ParseJurisdictionFields takes from AAMVA scans built by Card: each element's
 * property, the problem codes for unreadable or incomplete scans, the split of full and given
 * names, and dates written year first. Test parallelization is off because each parse leaves its
 * results in Barcode's static members, and the assertions read them from there.
 */
using System.Reflection;
using System.Text;
using PdfQLibNet;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ParseTests
{
    const string Elements = "DAQD1234567\nDCSDOE\nDACJOHN\nDADQUINCY\nDCUJR\nDAG123 MAIN ST\nDAHAPT 4\nDAISACRAMENTO\nDAJCA\n"
        + "DAK958140000  \nDBA01152030\nDBD01152022\nDBB07041980\nDAU070 IN\nDAW180\nDAYBRO\nDAZBLK\nDBC1\nDCAC\nDCBNONE\n"
        + "DCDNONE\nDCGUSA\nDCLW\nDBK123456789\nDDAF";

    // An AAMVA scan: header, one designator, then the subfile; version "01" headers have no jurisdiction version.
    internal static byte[] Card(string elements, string version = "08", string type = "DL")
    {
        // For version "08" the header is 21 characters: 4 marks, "ANSI ", the six-digit issuer
        // number, the version, jurisdiction version "00" and one entry. Version "01" drops the
        // jurisdiction version, leaving 19.
        string header = "@\n\x1e\rANSI 636014" + version + (version == "01" ? "" : "00") + "01";
        string subfile = type + elements + "\r";
        // The one designator is the type plus a four-digit offset and a four-digit length. The
        // offset is the header plus the designator's 10 characters, so the subfile starts right
        // after it: 0031 for version 08.
        return Encoding.ASCII.GetBytes(header + type + (header.Length + 10).ToString("D4") + subfile.Length.ToString("D4") + subfile);
    }

    // Parse417 past its licence check, which the QLM stand-in never passes.
    static int Parse(byte[] scan)
    {
        // Reflection calls the private parse step directly, since the public Parse417 returns 4
        // while the licence is refused.
        return (int)typeof(Barcode).GetMethod("ParseJurisdictionFields", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(new Barcode(), new object[] { scan });
    }

    [Fact]
    public void ReadsEveryMappedElementOfAVersion8Card()
    {
        byte[] scan = Card(Elements);
        Barcode.ScannerSN = "SN-7";
        Assert.Equal(0, Parse(scan));
        // A fresh Barcode sees the values of the parse above, because they sit in static members.
        IParsed417 card = new Barcode();
        Assert.Equal(0, card.problem_ID);
        // For example, DBA01152030 becomes 01/15/2030, DBB07041980 splits into 1980 and 0704, DBC1
        // becomes M, and the zip loses its trailing spaces.
        Assert.Equal(new[] { "JR", "JOHN", "QUINCY", "DOE", "123 MAIN ST", "APT 4", "SACRAMENTO", "CA", "958140000", "D1234567",
            "01/15/2030", "1980", "0704", "01/15/2022", "070 IN", "180", "BRO", "M", "BLK", "C", "NONE", "NONE", "USA", "W",
            "123456789", "", "SN-7", "F", "636014", "CA" },
            new[] { card.Title_ID, card.FirstName_ID, card.Mid_ID, card.Last_ID, card.Addr_ID, card.Addr2_ID, card.City_ID,
            card.State_ID, card.Zip_ID, card.LicenseNumber, card.Exp_ID, card.DobYear_ID, card.BirthMonthDay, card.DocIssDate_ID,
            card.Height_ID, card.Weight, card.EyeColor, card.Sex, card.Hair_ID, card.DLClass_ID, card.Rest_ID, card.Endr_ID,
            card.Country_ID, card.Race_ID, card.SocialSecurityNumber, card.Rank_ID, card.ScanSN_ID, card.RealID_ID,
            card.IsoIssuerNumber, card.IsuingState_ID });
        Assert.Equal(Encoding.ASCII.GetString(scan), Barcode.PDF_String);
    }

    [Fact]
    public void ProblemCodesAndANewScanClearsTheLast()
    {
        Assert.Equal(1, Parse(null));
        Assert.Equal(1, Parse(new byte[0]));
        Assert.Equal(2, Parse(Encoding.ASCII.GetBytes("not a driver licence, just some text")));
        // Only the subfile type differs here: ZC gives 2, while ID reads like DL.
        Assert.Equal(2, Parse(Card(Elements, type: "ZC")));
        Assert.Equal(0, Parse(Card(Elements, type: "ID")));
        // A missing DAQ licence number, or a missing name, gives 3, and the failed parse empties
        // the values the previous parse set.
        Assert.Equal(3, Parse(Card("DCSDOE\nDACJOHN")));
        Assert.Equal("", Barcode.Dl_DL);
        Assert.Equal(3, Parse(Card("DAQD1234567\nDAG123 MAIN ST")));
        Assert.Equal(3, Barcode.Problem);
        Assert.Equal("", Barcode.Last_DL);
    }

    [Fact]
    public void SplitsTheFullAndTheGivenNames()
    {
        Assert.Equal(0, Parse(Card("DAQX1\nDAADOE,JOHN,QUINCY")));
        Assert.Equal(new[] { "DOE", "JOHN", "QUINCY" }, new[] { Barcode.Last_DL, Barcode.First_DL, Barcode.Mid_DL });
        Assert.Equal(0, Parse(Card("DAQX1\nDCSROE\nDCTJANE,ANN")));
        Assert.Equal(new[] { "ROE", "JANE", "ANN" }, new[] { Barcode.Last_DL, Barcode.First_DL, Barcode.Mid_DL });
    }

    [Fact]
    public void CanadianAndVersion1CardsWriteTheYearFirst()
    {
        Assert.Equal(0, Parse(Card("DAQX1\nDCSDOE\nDCGCAN\nDBA20300115\nDBB19800704")));
        // With country CAN, DBA and DBB are read as year, month, day, yet the expiry still comes
        // out month first.
        Assert.Equal(new[] { "01/15/2030", "1980", "0704" }, new[] { Barcode.Exp_DL, Barcode.DobYear_DL, Barcode.DobMMDD_DL });
        Assert.Equal(0, Parse(Card("DAQX1\nDAADOE,JOHN\nDBA20300115", "01")));
        Assert.Equal("01/15/2030", Barcode.Exp_DL);
    }
}
