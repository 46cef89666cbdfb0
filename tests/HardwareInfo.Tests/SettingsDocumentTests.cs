using System;
using System.IO;
using System.Linq;
using HardwareInfo;
using Xunit;
using static TableText;

public class SettingsDocumentTests
{
    // A document as MarkupTextWriter lays it out, built through the string table's own tokens.
    private static readonly string Text =
        ";" + L(320) + "top" + L(3284) +
        L(3292) + "main" + L(3298) + L(320) + ";" + L(320) + "head" + L(3284) +
        "width" + L(320) + "=" + L(320) + "800" + L(320) + ";" + L(320) + "px" + L(3284) +
        ";" + L(320) + "note" + L(3284) +
        "height" + L(320) + "=" + L(320) + "600" + L(3284);

    [Fact]
    public void DocumentReadsEditsWritesAndReadsBackFromTextStreamAndPath()
    {
        BinaryCodec.DataReader document = new BinaryCodec.DataReader(new StringReader(Text));
        BinaryCodec.InfoSection main = document.Elements["main"];
        // A comment line right after a section header becomes the section's comment. A comment
        // line before an entry becomes that entry's comment.
        Assert.Equal("head", main.GetComment());
        Assert.Equal(new[] { "width", "height" }, main.GetEntryNames());
        Assert.Equal("800", main.GetValue("width"));
        Assert.Equal("px", main.GetEntry(0).GetComment());
        Assert.Equal("note", main.GetEntry(1).GetComment());

        // SetEntry sets the value and the comment. AddOrUpdateEntry changes only the value, so
        // "wide" survives.
        main.SetEntry("width", "1000", "wide");
        main.AddOrUpdateEntry("width", "1024");
        main.RemoveEntry("height");
        // After the reload main has three entries: the second still holds "note" and the third has
        // no comment.
        main.AddEntry();
        BinaryCodec.InfoSection extra = new BinaryCodec.InfoSection("extra");
        extra.SetEntry("depth", "2", "deep");
        document.Elements.AddSection(extra);

        string path = Path.GetTempFileName();
        document.Save(path);
        MemoryStream stream = new MemoryStream(File.ReadAllBytes(path));
        // The path and stream readers must give the same document. Rewriting it must give the
        // saved text exactly.
        foreach (BinaryCodec.DataReader back in new[] { new BinaryCodec.DataReader(path), new BinaryCodec.DataReader(stream) })
        {
            // The added section comes after main.
            Assert.Equal(2, back.Elements.Count);
            Assert.Equal("main", back.Elements[0].Name);
            Assert.Equal("1024", back.Elements["main"].GetValue("width"));
            Assert.Equal("wide", back.Elements["main"].GetEntry(0).GetComment());
            Assert.Null(back.Elements["main"].GetValue("height"));
            Assert.Equal("note", back.Elements["main"].GetEntry(1).GetComment());
            Assert.Equal(3, back.Elements["main"].EntryCount);
            Assert.Null(back.Elements["main"].GetEntry(2).GetComment());
            StringWriter again = new StringWriter();
            back.WriteTo(again);
            Assert.Equal(File.ReadAllText(path), again.ToString());
            Assert.Equal("deep", back.Elements["extra"].GetEntry(0).GetComment());
            Assert.Equal("2", back.Elements["extra"].GetValue("depth"));
        }
        File.Delete(path);
    }

    [Fact]
    public void StylesChooseDelimiterTrailingCommentsAndBareKeys()
    {
        string lines = L(3292) + "s" + L(3298) + L(3284) + "a:1;x" + L(3284) + "b=2;y" + L(3284) + "bare" + L(3284);
        // Standard splits only on "=" and treats ";" as the start of a trailing comment. It drops
        // colon lines and bare keys.
        BinaryCodec.InfoSection standard = new BinaryCodec.DataReader(new StringReader(lines), BinaryCodec.IniOptions.Standard).Elements["s"];
        Assert.Equal(new[] { "b" }, standard.GetEntryNames());
        Assert.Equal("2", standard.GetValue("b"));
        Assert.Equal("y", standard.GetEntry(0).GetComment());

        // Colon splits on ":" and keeps ";" inside the value. It drops "=" lines.
        BinaryCodec.InfoSection colon = new BinaryCodec.DataReader(new StringReader(lines), BinaryCodec.IniOptions.Colon).Elements["s"];
        Assert.Equal(new[] { "a" }, colon.GetEntryNames());
        Assert.Equal("1;x", colon.GetValue("a"));

        // Extended splits on "=" only and takes no trailing comment. Bare keys and the colon line
        // become keys with the empty string as their value.
        BinaryCodec.InfoSection extended = new BinaryCodec.DataReader(new StringReader(lines), BinaryCodec.IniOptions.Extended).Elements["s"];
        Assert.Equal(new[] { "a:1;x", "b", "bare" }, extended.GetEntryNames());
        Assert.Equal("2;y", extended.GetValue("b"));
        Assert.Equal("", extended.GetValue("bare"));
    }

    [Fact]
    public void RepeatedSectionReplacesTheEarlierOneAtTheEnd()
    {
        // A repeated section replaces the earlier one and moves to the end. The earlier section's
        // keys are lost.
        string lines = L(3292) + "a" + L(3298) + L(3284) + "k=1" + L(3284) + L(3292) + "b" + L(3298) + L(3284) + L(3292) + "a" + L(3298) + L(3284) + "j=2";
        BinaryCodec.ElementCollection sections = new BinaryCodec.DataReader(new StringReader(lines)).Elements;
        Assert.Equal("b", sections[0].Name);
        Assert.Equal(new[] { "j" }, sections["a"].GetEntryNames());
    }

    [Fact]
    public void StrictReaderReportsLineAndColumnAndTheDefaultReaderSkips()
    {
        // The strict reader returns true for the section and for k=1. It then throws on the third
        // line at column 4, the first character after three spaces.
        string lines = L(3292) + "s" + L(3298) + L(3284) + "k=1" + L(3284) + "   junk" + L(3284) + "m=2";
        BinaryCodec.MarkupReader reader = new BinaryCodec.MarkupReader(new StringReader(lines));
        Assert.True(reader.Read());
        Assert.True(reader.Read());
        BinaryCodec.MarkupException error = Assert.Throws<BinaryCodec.MarkupException>(() => reader.Read());
        Assert.Equal(3, error.Line);
        Assert.Equal(4, error.Column);
        // The default reader skips the junk line and the key that comes before any section.
        Assert.Equal(new[] { "k", "m" }, new BinaryCodec.DataReader(new StringReader("stray=0" + L(3284) + lines)).Elements["s"].GetEntryNames());
    }

    [Fact]
    public void OrderedDictionaryKeepsOrderWhenAValueIsReplaced()
    {
        // Replacing a value through the indexer keeps its position, and a new key appends. Remove
        // shifts later indices down.
        BinaryCodec.OrderedDictionary table = new BinaryCodec.OrderedDictionary();
        table.Add("a", 1);
        table.Add("b", 2);
        table["b"] = 5;
        table["c"] = 3;
        Assert.Equal(5, table.GetValueAt(1));
        Assert.Equal(new object[] { "a", "b", "c" }, table.Keys.Cast<object>());
        Assert.Equal(new object[] { 1, 5, 3 }, table.Values.Cast<object>());
        table.Remove("a");
        Assert.Equal(3, table.GetValueAt(1));
        // Index 3 is past the end when Count is 2. The duplicate Add is refused and leaves Count
        // at 2.
        Assert.Throws<ArgumentOutOfRangeException>(() => table.Insert(3, "d", 4));
        Assert.Throws<ArgumentException>(() => table.Add("b", 6));
        Assert.Equal(2, table.Count);
    }

    [Fact]
    public void IniSettingsPairsKeysWithValuesAndDefaultsMissingOnes()
    {
        // Each key line starts with the split token. A value may follow on the same line after a
        // second split, or on the next line without one. A key with no value gets the table's
        // default text.
        string split = L(2646);
        BinaryCodec.IniSettings settings = new BinaryCodec.IniSettings(new[]
        {
            split + "alone",
            split + "pair" + split + "one" + L(2678) + "two",
            split + "pair" + split + "later",
            split + "next",
            "value",
            split + "last",
        });
        Assert.Equal(L(2724), settings.GetValue("alone"));
        // The first "pair" wins over its repeat. The L(2678) token inside the value comes back as
        // L(2716).
        Assert.Equal("one" + L(2716) + "two", settings.GetValue("pair"));
        Assert.Equal("value", settings.GetValue("next"));
        Assert.Equal(L(2724), settings.GetValue("last"));
    }

    [Fact]
    public void WriterRefusesKeysOutsideASectionAndWritesAfterClose()
    {
        // A comment is allowed before any section, but an assignment is not. After Close every
        // write is refused.
        BinaryCodec.MarkupTextWriter writer = new BinaryCodec.MarkupTextWriter(new StringWriter());
        writer.WriteComment("comment");
        Assert.Throws<InvalidOperationException>(() => writer.WriteAssignment("k", "v"));
        writer.WriteSection("s");
        writer.WriteAssignment("k", "v");
        writer.Close();
        Assert.Throws<InvalidOperationException>(() => writer.WriteSection("t"));
    }
}
