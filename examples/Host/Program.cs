// Example host: does a host program's part with PdfQLibNet, and no more.
using System;
using System.IO;
using PdfQLibNet;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        // Opens the activation dialog while the licence is not valid.
        Barcode barcode = new Barcode(true);
        Console.WriteLine("Parse417 returned " + barcode.Parse417(File.ReadAllBytes(args[0])));
        foreach (System.Reflection.PropertyInfo member in typeof(IParsed417).GetProperties())
            Console.WriteLine(member.Name + ": " + member.GetValue(barcode));
    }
}
