using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;

namespace HardwareInfo
{
    internal sealed partial class BinaryCodec
    {
        internal sealed partial class ConfigFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public DataReader BuildDocument()
            {
                DataReader document = new DataReader();
                InfoSection section = new InfoSection(StringSource.ResourceLookup.Lookup(12018));

                // Each key byte is formatted with the same format string and appended, so the hex
                // length is fixed per byte only if that format pads. Repeated string concatenation
                // is quadratic in the key length.
                string keyHex = "";
                byte[] keyData = Cache.KeyData;
                for (int index = 0; index < keyData.Length; index++)
                {
                    keyHex += keyData[index].ToString(StringSource.ResourceLookup.Lookup(1632));
                }

                section.SetEntry(StringSource.ResourceLookup.Lookup(8842), keyHex, "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(10016), AutoUpdate.ToString(), "");
                // The expiry date is written as year, month and day formatted separately and
                // joined with no separator, so the reader must rely on the field widths those
                // formats give.
                section.SetEntry(StringSource.ResourceLookup.Lookup(10058),
                    ExpiresAt.Year.ToString(StringSource.ResourceLookup.Lookup(1640))
                    + ExpiresAt.Month.ToString(StringSource.ResourceLookup.Lookup(1648))
                    + ExpiresAt.Day.ToString(StringSource.ResourceLookup.Lookup(1648)), "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(11070), ConfirmExit.ToString(), "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(9860), AllowOffline.ToString(), "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(9898), IsSigned.ToString(), "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(9936), AllowExport.ToString(), "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(9978), AllowPrint.ToString(), "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(11120), IsLocked.ToString(), "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(11174), Kind.ToString(), "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(11224), Revision.ToString(), "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(10856), IsEvaluation.ToString(), "");

                // A fresh key is generated on every build and stored in IconData before it is
                // written out, so two builds of the same object differ in this attribute and
                // IconData is overwritten as a side effect.
                IconData = new AsymmetricKeyHolder().GenerateKey();
                section.SetEntry(StringSource.ResourceLookup.Lookup(12054), Convert.ToBase64String(IconData), "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(10918), IsHashed.ToString(), "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(10990), AllowNetwork.ToString(), "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(10546), Depth.ToString(), "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(10594), Height.ToString(), "");

                // Options are written to a memory stream and the bytes read back with ToArray
                // before the writer is closed. The writer is not flushed first, so the captured
                // bytes depend on what Options.WriteTo flushes itself.
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                Options.WriteTo(writer);
                byte[] optionsData = stream.ToArray();
                string optionsHex = "";
                for (int index = 0; index < optionsData.Length; index++)
                {
                    optionsHex += optionsData[index].ToString(StringSource.ResourceLookup.Lookup(1632));
                }
                writer.Close();
                stream.Close();

                section.SetEntry(StringSource.ResourceLookup.Lookup(12102), optionsHex, "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(11974), CustomerName, "");

                string attributes = "";
                IDictionaryEnumerator enumerator = Attributes.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    string[] parts = new string[5];
                    parts[0] = attributes;
                    // Keys and values are escaped before being joined with the separator, so a
                    // separator inside a key or value does not split the entry. The first
                    // replacement runs before the second, which keeps the escapes from being
                    // re-escaped.
                    parts[1] = enumerator.Key.ToString()
                        .Replace(StringSource.ResourceLookup.Lookup(9006), StringSource.ResourceLookup.Lookup(9012))
                        .Replace(StringSource.ResourceLookup.Lookup(2460), StringSource.ResourceLookup.Lookup(9028));
                    parts[2] = StringSource.ResourceLookup.Lookup(2460);
                    parts[3] = enumerator.Value.ToString()
                        .Replace(StringSource.ResourceLookup.Lookup(9006), StringSource.ResourceLookup.Lookup(9012))
                        .Replace(StringSource.ResourceLookup.Lookup(2460), StringSource.ResourceLookup.Lookup(9028));
                    parts[4] = StringSource.ResourceLookup.Lookup(2460);
                    attributes = string.Concat(parts);
                }
                // This replacement runs over the whole joined string after escaping. An empty
                // attribute table gives an empty string.
                attributes = attributes.Replace(StringSource.ResourceLookup.Lookup(9044), StringSource.ResourceLookup.Lookup(9050));
                section.SetEntry(StringSource.ResourceLookup.Lookup(9056), attributes, "");

                document.Elements.AddSection(section);
                return document;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] SerializeToBytes()
            {
                // The two flags to Build select the variant: (false, false) here, (true, false)
                // for ExportCompact and (false, true) for ExportWithHeader.
                DataReader document = Build(false, false);
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                document.WriteTo(writer);
                BinaryCodec codec = new BinaryCodec();
                return codec.EncryptStream(stream, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] ExportCompact()
            {
                DataReader document = Build(true, false);
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                document.WriteTo(writer);
                BinaryCodec codec = new BinaryCodec();
                return codec.EncryptStream(stream, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] ExportWithHeader()
            {
                DataReader document = Build(false, true);
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                document.WriteTo(writer);
                BinaryCodec codec = new BinaryCodec();
                return codec.EncryptStream(stream, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] ExportTree()
            {
                DataReader document = BuildDocument();
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                document.WriteTo(writer);
                BinaryCodec codec = new BinaryCodec();
                return codec.EncryptStream(stream, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static byte[] ToBytes(DataReader document)
            {
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                document.WriteTo(writer);
                BinaryCodec codec = new BinaryCodec();
                return codec.EncryptStream(stream, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SaveToFile(string fileName)
            {
                // The tree is encrypted first and then wrapped in the signature section, which is
                // encrypted again, so a reader must unwrap in the reverse order.
                byte[] data = ExportTree();
                data = AppendSignature(data);
                // FileMode.Create truncates any existing file. The stream is not closed if Write
                // throws.
                FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
                fileStream.Write(data, 0, data.Length);
                fileStream.Close();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] AppendSignature(byte[] data)
            {
                DataReader document = new DataReader();
                InfoSection section = new InfoSection(StringSource.ResourceLookup.Lookup(12142));
                section.SetEntry(StringSource.ResourceLookup.Lookup(12190), EncodeBytes(data), "");
                section.SetEntry(StringSource.ResourceLookup.Lookup(12220), EncodeBytes(Iv), "");
                document.Elements.AddSection(section);

                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                document.WriteTo(writer);
                BinaryCodec codec = new BinaryCodec();
                // This is the only encryption call with false as its second argument, unlike the
                // inner payload.
                return codec.EncryptStream(stream, false);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SaveCompressedToFile(string fileName)
            {
                byte[] data = SerializeToBytes();
                FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
                fileStream.Write(data, 0, data.Length);
                fileStream.Close();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetRelativePath(string basePath, string path)
            {
                string result;
                try
                {
                    string cleanPath = path
                        .Replace(StringSource.ResourceLookup.Lookup(12258), "")
                        .Replace(StringSource.ResourceLookup.Lookup(12264), "");
                    string pathDirectory = System.IO.Path.GetDirectoryName(cleanPath).ToLower() + StringSource.ResourceLookup.Lookup(12270);
                    string baseDirectory = (System.IO.Path.GetDirectoryName(basePath) + StringSource.ResourceLookup.Lookup(12270)).ToLower();
                    // The match is a prefix search on lower-cased directories, so only a path
                    // under the base directory is made relative. On any exception, such as a null
                    // path, the path is returned unchanged.
                    if (pathDirectory.IndexOf(baseDirectory) == 0)
                    {
                        // The cut uses the length of the base directory as given, not lower-cased,
                        // and is taken from the original path, so the prefix must have the same
                        // length in both for the result to line up.
                        result = path.Substring(System.IO.Path.GetDirectoryName(basePath).Length).TrimStart(new char[] { '\\' });
                    }
                    else
                    {
                        result = path;
                    }
                }
                catch
                {
                    result = path;
                }
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string ResolvePath(string basePath, string path)
            {
                string result;
                try
                {
                    // A path starting with '<' is passed through untouched and is never combined
                    // with the base directory.
                    if (path != null && path.Length > 0 && path[0] == '<')
                    {
                        result = path;
                    }
                    else if (System.IO.Path.IsPathRooted(path
                        .Replace(StringSource.ResourceLookup.Lookup(12258), "")
                        .Replace(StringSource.ResourceLookup.Lookup(12264), "")))
                    {
                        result = path;
                    }
                    else
                    {
                        // A relative path is joined to the base path's directory with a backslash,
                        // with no normalisation. For example, base "C:\proj\a.prj" and path
                        // "img\x.png" give "C:\proj\img\x.png".
                        result = System.IO.Path.GetDirectoryName(basePath) + '\\' + path;
                    }
                }
                catch
                {
                    // Any failure, such as an invalid path character, falls back to returning the
                    // path as given, so the caller never sees an exception from this method.
                    result = path;
                }
                return result;
            }
        }
    }
}
