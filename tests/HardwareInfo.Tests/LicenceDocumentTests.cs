using System;
using System.IO;
using System.Linq;
using HardwareInfo;
using Xunit;
using static TableText;

public class LicenceDocumentTests
{
    /// <summary>
    /// IsLocked and AllowPrint are set opposite to their likely defaults, so a load that skipped
    /// them would fail.
    /// </summary>
    private static BinaryCodec.ConfigFile NewLicence()
    {
        BinaryCodec.ConfigFile licence = new BinaryCodec.ConfigFile();
        licence.CustomerName = "Customer";
        licence.Revision = 7;
        licence.Depth = 3;
        licence.IsLocked = true;
        licence.AllowPrint = false;
        licence.Cache.KeyData = new byte[] { 1, 200, 3 };
        return licence;
    }

    private static void AssertLoaded(BinaryCodec.ConfigFile expected, BinaryCodec.ConfigFile loaded)
    {
        Assert.Equal(expected.CustomerName, loaded.CustomerName);
        Assert.Equal(expected.Revision, loaded.Revision);
        Assert.Equal(expected.Depth, loaded.Depth);
        Assert.True(loaded.IsLocked);
        Assert.False(loaded.AllowPrint);
        Assert.Equal(expected.IconData, loaded.IconData);
        // Key bytes are compared by length only.
        Assert.Equal(expected.Cache.KeyData.Length, loaded.Cache.KeyData.Length);
    }

    [Fact]
    public void EachExportLoadsBackThroughEachLoadPath()
    {
        BinaryCodec.ConfigFile licence = NewLicence();
        BinaryCodec.ConfigFile keyless = NewLicence();
        // The compact form must also load when there are no key bytes.
        keyless.Cache.KeyData = new byte[0];
        (BinaryCodec.ConfigFile expected, Func<byte[]> export)[] exports =
        {
            (licence, licence.SerializeToBytes), (licence, licence.ExportCompact), (licence, licence.ExportWithHeader),
            (licence, licence.ExportTree), (licence, () => BinaryCodec.ConfigFile.ToBytes(licence.Build(false, false))),
            (keyless, keyless.ExportCompact),
        };
        // Every export is loaded by every loader: six exports times four loads.
        foreach ((BinaryCodec.ConfigFile expected, Func<byte[]> export) in exports)
        {
            byte[] data = export();
            // These loaders pass false. The same loaders with true refuse this data, as the
            // verified-load test shows.
            Action<BinaryCodec.ConfigFile>[] loads =
            {
                target => target.ParseEncrypted(data, false, target),
                target => target.TryParse(data, false, target),
                target => target.LoadFromBytes(data),
                target => target.LoadEncrypted(data),
            };
            foreach (Action<BinaryCodec.ConfigFile> load in loads)
            {
                // A new target each time keeps fields from carrying over between loads.
                BinaryCodec.ConfigFile loaded = new BinaryCodec.ConfigFile();
                load(loaded);
                AssertLoaded(expected, loaded);
            }
        }

        string path = Path.GetTempFileName();
        licence.SaveCompressedToFile(path);
        BinaryCodec.ConfigFile fromFile = new BinaryCodec.ConfigFile();
        fromFile.LoadFromFile(path);
        AssertLoaded(licence, fromFile);
        // Revision 7 is stored as the text "7".
        Assert.Equal("7", licence.ReadFile(path).Elements[L(12018)].GetValue(L(11224)));
        // Saving the read document back over the file gives the form ParseSettings reads.
        licence.ReadFile(path).Save(path);
        BinaryCodec.ConfigFile fromSettings = new BinaryCodec.ConfigFile();
        fromSettings.ParseSettings(path);
        AssertLoaded(licence, fromSettings);
        File.Delete(path);
    }

    [Fact]
    public void CompactLeavesOutEmptyValuesAndHeaderAddsOneDocumentComment()
    {
        BinaryCodec.ConfigFile licence = NewLicence();
        licence.CustomerName = "";
        licence.Header = "header line";
        // An empty customer name stays as an entry with an empty value in the full export. The
        // compact export leaves it out, and its other entries keep their order.
        BinaryCodec.InfoSection full = licence.DecompressReader(licence.SerializeToBytes()).Elements[L(12018)];
        BinaryCodec.InfoSection compact = licence.DecompressReader(licence.ExportCompact()).Elements[L(12018)];
        Assert.Equal("", full.GetValue(L(11974)));
        Assert.Null(compact.GetValue(L(11974)));
        Assert.Equal(full.GetEntryNames().Where(name => full.GetValue(name) != ""), compact.GetEntryNames());
        // The full export writes no document comments. The header export writes exactly one, the
        // header text.
        Assert.Empty(licence.DecompressReader(licence.SerializeToBytes()).entries);
        Assert.Equal(new object[] { "header line" }, licence.DecompressReader(licence.ExportWithHeader()).entries.ToArray());
    }

    [Fact]
    public void VerifiedLoadsAreRefusedAndResetTheKeyHolder()
    {
        BinaryCodec.ConfigFile licence = NewLicence();
        string path = Path.GetTempFileName();
        licence.SaveToFile(path);
        byte[] signed = File.ReadAllBytes(path);
        // Every load here passes true: signed data, a missing file and three junk bytes alike.
        // None of them throw.
        Action<BinaryCodec.ConfigFile>[] loads =
        {
            target => target.ReadFileSecure(path, true, target),
            target => target.TryParse(signed, true, target),
            target => target.ParseEncrypted(signed, true, target),
            target => target.ReadFileSecure(path + ".missing", true, target),
            target => target.TryParse(new byte[] { 1, 2, 3 }, true, target),
        };
        foreach (Action<BinaryCodec.ConfigFile> load in loads)
        {
            BinaryCodec.ConfigFile loaded = new BinaryCodec.ConfigFile();
            // A refused load must replace the key holder and leave the fields at their defaults.
            BinaryCodec.AsymmetricKeyHolder before = loaded.Cache;
            load(loaded);
            Assert.NotSame(before, loaded.Cache);
            Assert.Null(loaded.CustomerName);
            Assert.Equal(0, loaded.Revision);
        }
        File.Delete(path);
    }

    [Fact]
    public void PathsResolveAgainstTheBaseDirectory()
    {
        BinaryCodec.ConfigFile licence = new BinaryCodec.ConfigFile();
        string basePath = Path.Combine(Path.GetTempPath(), "proj", "a.prj");
        string directory = Path.GetDirectoryName(basePath);
        string rooted = Path.Combine(directory, "x.png");
        // A relative path joins the base file's directory with a backslash. A rooted path and
        // "<keep>" come back unchanged.
        Assert.Equal(directory + "\\img", licence.ResolvePath(basePath, "img"));
        Assert.Equal(rooted, licence.ResolvePath(basePath, rooted));
        Assert.Equal("<keep>", licence.ResolvePath(basePath, "<keep>"));
        // The relative form strips the directory but keeps the leading separator. A path outside
        // the directory stays as given, and null gives null.
        Assert.Equal(rooted.Substring(directory.Length), licence.GetRelativePath(basePath, rooted));
        Assert.Equal("/elsewhere/x.png", licence.GetRelativePath(basePath, "/elsewhere/x.png"));
        Assert.Null(licence.GetRelativePath(basePath, null));
    }
}
