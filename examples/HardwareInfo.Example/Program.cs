// HardwareInfo (001) from its start: the five hardware fingerprints, a settings document written and
// read back, a licence document saved and loaded verified (refused) and unverified, then the gradient
// message box summing it up. Optional argument: seconds after which the box closes by itself.
using System;
using System.IO;
using System.Windows.Forms;
using GradientMessageBox;
using HardwareInfo;

internal static class Program
{
    [STAThread]
    private static void Main(string[] args)
    {
        Console.WriteLine("fingerprint A: " + BinaryCodec.ColorConverter.CallWithFourFlagsA(true, true, true, true));
        Console.WriteLine("fingerprint B: " + BinaryCodec.ColorConverter.CallWithFourFlagsB(true, true, true, true));
        Console.WriteLine("fingerprint C: " + BinaryCodec.ColorConverter.CallWithFourFlagsC(true, true, true, true));
        Console.WriteLine("fingerprint D: " + BinaryCodec.ColorConverter.CallWithFourFlagsD(true, true, true, true));
        Console.WriteLine("fingerprint E: " + BinaryCodec.ColorConverter.CallWithFourFlagsE(true, true, true, true));

        string folder = Path.Combine(Path.GetTempPath(), "HardwareInfo.Example");
        Directory.CreateDirectory(folder);
        BinaryCodec.DataReader settings = new BinaryCodec.DataReader();
        BinaryCodec.InfoSection section = new BinaryCodec.InfoSection("window", "main window");
        section.SetEntry("width", "800", "pixels");
        section.SetEntry("height", "600", null);
        section.AddIndexedEntry("saved by the example");
        settings.Elements.AddSection(section);
        string settingsPath = Path.Combine(folder, "settings.ini");
        settings.Save(settingsPath);
        BinaryCodec.InfoSection readBack = new BinaryCodec.DataReader(settingsPath).Elements["window"];
        string settingsLine = "settings: [" + readBack.Name + "] width=" + readBack.GetValue("width") + " height=" + readBack.GetValue("height") + ", " + readBack.EntryCount + " entries";
        Console.WriteLine(settingsLine);

        BinaryCodec.ConfigFile licence = new BinaryCodec.ConfigFile();
        licence.CustomerName = "Example customer";
        licence.Revision = 3;
        licence.IsLocked = true;
        string signedPath = Path.Combine(folder, "licence.signed");
        string plainPath = Path.Combine(folder, "licence.packed");
        licence.SaveToFile(signedPath);
        licence.SaveCompressedToFile(plainPath);

        BinaryCodec.ConfigFile verified = new BinaryCodec.ConfigFile();
        verified.ReadFileSecure(signedPath, true, verified);
        string verifiedLine = "licence verified: " + (verified.CustomerName == null ? "refused, nothing loaded" : "loaded " + verified.CustomerName);
        Console.WriteLine(verifiedLine);

        BinaryCodec.ConfigFile unverified = new BinaryCodec.ConfigFile();
        unverified.LoadFromFile(plainPath);
        string unverifiedLine = "licence unverified: " + unverified.CustomerName + ", revision " + unverified.Revision + ", locked " + unverified.IsLocked;
        Console.WriteLine(unverifiedLine);

        MessageBoxForm box = new MessageBoxForm();
        box.MessageBoxCaption = "HardwareInfo example";
        box.MessageBoxText = settingsLine + "\n" + verifiedLine + "\n" + unverifiedLine;
        box.MessageBoxGradientBegin = System.Drawing.Color.White;
        box.MessageBoxGradientEnd = System.Drawing.Color.SteelBlue;
        if (args.Length > 0)
        {
            Timer timer = new Timer { Interval = int.Parse(args[0]) * 1000 };
            timer.Tick += (sender, e) => box.Close();
            timer.Start();
        }
        Application.Run(box);
        Console.WriteLine("message box closed");
    }
}
