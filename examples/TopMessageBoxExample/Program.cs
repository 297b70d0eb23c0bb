// Example of TopMessageBox: shows a topmost box with the buttons named on the command line
// (a MessageBoxButtons name, such as OKCancel or YesNo) and prints which one was pressed.
using System;
using System.Windows.Forms;
using GarreVia;

public static class Program
{
    [STAThread]
    public static int Main(string[] args)
    {
        if (args.Length < 1 || !Enum.TryParse(args[0], true, out MessageBoxButtons buttons))
        {
            Console.Error.WriteLine("usage: TopMessageBoxExample.exe " + string.Join("|", Enum.GetNames(typeof(MessageBoxButtons))) + " [MESSAGE]");
            return 2;
        }

        DialogResult result = TopMessageBox.Show(args.Length > 1 ? args[1] : "Close Outlook to continue.", "Velririx", buttons);
        Console.WriteLine("pressed: " + result);
        return 0;
    }
}
