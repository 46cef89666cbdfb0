/*
 * Loads license settings from one named section of a decoded key/value document into this
 * ConfigFile's properties, one key at a time. Most settings fall back to a fixed default when
 * their key is absent or its text fails to convert. LoadEncrypted takes raw bytes, decrypts them
 * through a new BinaryCodec, wraps the plain bytes in a DataReader and passes that reader to
 * LoadLicense. Inside LoadLicense most reads have their own try/catch, so one bad value does not
 * stop the rest. The section lookup, the key import into Cache and the base64 branch of the icon
 * step are not guarded, and any exception they raise ends the method with later settings
 * unchanged. Two values are themselves packed: a string of three-digit decimal bytes that becomes
 * a nested DataReader in Options, and a pipe-separated list of name/value pairs that refills
 * Attributes.
 */
using System;
using System.IO;

namespace HardwareInfo
{
    internal sealed partial class BinaryCodec
    {
        internal sealed partial class ConfigFile
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void LoadLicense(BinaryCodec.DataReader document)
            {
                BinaryCodec.InfoSection section;
                // Every later read goes through this section, and the lookup sits outside any try,
                // so a failure here escapes to the caller before any property has been assigned.
                section = document.Elements[StringSource.ResourceLookup.Lookup(12018)];
                try
                {
                    // AutoUpdate differs from the other flags: a missing or empty value leaves
                    // whatever it held before, and only a value that fails to convert forces it to
                    // false.
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(10016)) != null)
                    {
                        if (section.GetValue(StringSource.ResourceLookup.Lookup(10016)).Length > 0)
                        {
                            AutoUpdate = Convert.ToBoolean(section.GetValue(StringSource.ResourceLookup.Lookup(10016)));
                        }
                    }
                }
                catch
                {
                    AutoUpdate = false;
                }
                try
                {
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(10058)) != null)
                    {
                        // The value is read as eight leading digits: characters 0-3 are the year,
                        // 4-5 the month and 6-7 the day. A shorter string, non-digits or an
                        // impossible day throw, and the empty catch leaves ExpiresAt as it was.
                        string year = section.GetValue(StringSource.ResourceLookup.Lookup(10058)).Substring(0, 4);
                        string month = section.GetValue(StringSource.ResourceLookup.Lookup(10058)).Substring(4, 2);
                        string day = section.GetValue(StringSource.ResourceLookup.Lookup(10058)).Substring(6, 2);
                        ExpiresAt = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
                    }
                }
                catch
                {
                }
                // Not wrapped in a try, so an exception from the import skips every setting that
                // follows.
                Cache.ImportKey(section.GetValue(StringSource.ResourceLookup.Lookup(8842)));
                try
                {
                    // From here on each flag follows one rule: a missing key and an unparseable
                    // value both give the same default. Boolean.Parse and Convert.ToBoolean both
                    // accept only "True" or "False", ignoring case.
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(11070)) != null)
                    {
                        ConfirmExit = Boolean.Parse(section.GetValue(StringSource.ResourceLookup.Lookup(11070)));
                    }
                    else
                    {
                        ConfirmExit = false;
                    }
                }
                catch
                {
                    ConfirmExit = false;
                }
                try
                {
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(9860)) != null)
                    {
                        AllowOffline = Convert.ToBoolean(section.GetValue(StringSource.ResourceLookup.Lookup(9860)));
                    }
                    else
                    {
                        AllowOffline = false;
                    }
                }
                catch
                {
                    AllowOffline = false;
                }
                try
                {
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(9898)) != null)
                    {
                        IsSigned = Convert.ToBoolean(section.GetValue(StringSource.ResourceLookup.Lookup(9898)));
                    }
                    else
                    {
                        // Unlike most flags, IsSigned defaults to true, as do AllowExport,
                        // AllowPrint and IsHashed.
                        IsSigned = true;
                    }
                }
                catch
                {
                    IsSigned = true;
                }
                try
                {
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(9936)) != null)
                    {
                        AllowExport = Boolean.Parse(section.GetValue(StringSource.ResourceLookup.Lookup(9936)));
                    }
                    else
                    {
                        AllowExport = true;
                    }
                }
                catch
                {
                    AllowExport = true;
                }
                try
                {
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(9978)) != null)
                    {
                        AllowPrint = Convert.ToBoolean(section.GetValue(StringSource.ResourceLookup.Lookup(9978)));
                    }
                    else
                    {
                        AllowPrint = true;
                    }
                }
                catch
                {
                    AllowPrint = true;
                }
                try
                {
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(11120)) != null)
                    {
                        IsLocked = Convert.ToBoolean(section.GetValue(StringSource.ResourceLookup.Lookup(11120)));
                    }
                    else
                    {
                        IsLocked = false;
                    }
                }
                catch
                {
                    IsLocked = false;
                }
                try
                {
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(11174)) != null)
                    {
                        // Enum.Parse here is case-sensitive and also accepts a numeric string,
                        // even one that matches no named member. Any other text falls back to
                        // Trial_Days.
                        Kind = (LicenseLimits.ExportContext)Enum.Parse(typeof(LicenseLimits.ExportContext), section.GetValue(StringSource.ResourceLookup.Lookup(11174)));
                    }
                    else
                    {
                        Kind = LicenseLimits.ExportContext.Trial_Days;
                    }
                }
                catch
                {
                    Kind = LicenseLimits.ExportContext.Trial_Days;
                }
                try
                {
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(11224)) != null)
                    {
                        // Non-numeric text or a number outside the int range throws and gives the
                        // default of 1.
                        Revision = Convert.ToInt32(section.GetValue(StringSource.ResourceLookup.Lookup(11224)));
                    }
                    else
                    {
                        Revision = 1;
                    }
                }
                catch
                {
                    Revision = 1;
                }
                try
                {
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(10856)) != null)
                    {
                        IsEvaluation = Convert.ToBoolean(section.GetValue(StringSource.ResourceLookup.Lookup(10856)));
                    }
                    else
                    {
                        IsEvaluation = false;
                    }
                }
                catch
                {
                    IsEvaluation = false;
                }
                try
                {
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(10918)) != null)
                    {
                        IsHashed = Convert.ToBoolean(section.GetValue(StringSource.ResourceLookup.Lookup(10918)));
                    }
                    else
                    {
                        IsHashed = true;
                    }
                }
                catch
                {
                    IsHashed = true;
                }
                // IsHashed chooses where IconData comes from: when true, the key exported from a
                // fresh AsymmetricKeyHolder; when false, a base64 value from the section. That
                // decode is outside any try, so a missing or malformed value stops the method
                // before the remaining settings load.
                if (IsHashed)
                {
                    IconData = new BinaryCodec.AsymmetricKeyHolder().ExportKey();
                }
                else
                {
                    IconData = Convert.FromBase64String(section.GetValue(StringSource.ResourceLookup.Lookup(12054)));
                }
                try
                {
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(10990)) != null)
                    {
                        AllowNetwork = Convert.ToBoolean(section.GetValue(StringSource.ResourceLookup.Lookup(10990)));
                    }
                    else
                    {
                        AllowNetwork = false;
                    }
                }
                catch
                {
                    AllowNetwork = false;
                }
                try
                {
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(10546)) != null)
                    {
                        Depth = Convert.ToInt32(section.GetValue(StringSource.ResourceLookup.Lookup(10546)));
                    }
                    else
                    {
                        Depth = 1;
                    }
                }
                catch
                {
                    Depth = 1;
                }
                try
                {
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(10594)) != null)
                    {
                        Height = Convert.ToInt32(section.GetValue(StringSource.ResourceLookup.Lookup(10594)));
                    }
                    else
                    {
                        Height = 5;
                    }
                }
                catch
                {
                    Height = 5;
                }
                try
                {
                    // The value is stored as returned, so a missing key can leave CustomerName
                    // null; the empty-string fallback applies only if the lookup throws.
                    CustomerName = section.GetValue(StringSource.ResourceLookup.Lookup(11974));
                }
                catch
                {
                    CustomerName = "";
                }
                try
                {
                    // Options is cleared first and assigned only after the whole blob converts, so
                    // a bad blob leaves null rather than an earlier reader.
                    Options = null;
                    if (section.GetValue(StringSource.ResourceLookup.Lookup(12102)) != null)
                    {
                        string digits = section.GetValue(StringSource.ResourceLookup.Lookup(12102));
                        // Each byte is three decimal digits, and integer division drops a trailing
                        // group of one or two digits. For example, "065066" gives the bytes 65 and
                        // 66. A group above 255 or containing non-digits throws, which leaves
                        // Options null.
                        byte[] bytes = new byte[digits.Length / 3];
                        int i = 0;
                        while (i < bytes.Length)
                        {
                            string part = digits.Substring(i * 3, 3);
                            bytes[i] = Convert.ToByte(part);
                            i++;
                        }
                        MemoryStream stream = new MemoryStream();
                        stream.Write(bytes, 0, bytes.Length);
                        // Rewinding after the write lets the reader start at the first byte and
                        // not at the end of the stream.
                        stream.Seek(0, SeekOrigin.Begin);
                        Options = new BinaryCodec.DataReader(stream);
                    }
                }
                catch
                {
                }
                try
                {
                    // Attributes is emptied before parsing, so a missing value leaves it empty. A
                    // failure midway keeps only the pairs added before it.
                    Attributes.Clear();
                    string packed = section.GetValue(StringSource.ResourceLookup.Lookup(9056));
                    string[] parts = packed.Split('|');
                    int index = 0;
                    // Entries alternate name and value, and an odd trailing element is ignored.
                    // For example, "a|1|b|2|c" yields a=1 and b=2.
                    while (index < parts.Length / 2)
                    {
                        // The name and the value get the same two replacements, applied in this
                        // order.
                        Attributes[parts[index * 2].Replace(StringSource.ResourceLookup.Lookup(9012), StringSource.ResourceLookup.Lookup(9006)).Replace(StringSource.ResourceLookup.Lookup(9028), StringSource.ResourceLookup.Lookup(2460))] = parts[index * 2 + 1].Replace(StringSource.ResourceLookup.Lookup(9012), StringSource.ResourceLookup.Lookup(9006)).Replace(StringSource.ResourceLookup.Lookup(9028), StringSource.ResourceLookup.Lookup(2460));
                        index++;
                    }
                }
                catch
                {
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void LoadEncrypted(byte[] data)
            {
                // The encrypted bytes are copied into a stream because DecryptStream takes a
                // stream, not an array.
                MemoryStream stream = new MemoryStream();
                stream.Write(data, 0, data.Length);
                BinaryCodec codec = new BinaryCodec();
                byte[] decrypted = codec.DecryptStream(stream, true);
                MemoryStream plain = new MemoryStream(decrypted.Length);
                plain.Seek(0, SeekOrigin.Begin);
                plain.Write(decrypted, 0, decrypted.Length);
                // A second rewind is needed because the write leaves the position at the end,
                // where the reader would find nothing.
                plain.Seek(0, SeekOrigin.Begin);
                BinaryCodec.DataReader reader = new BinaryCodec.DataReader(plain);
                plain.Close();
                // Decryption or reader errors above are not caught, so they reach the caller
                // before any property is changed.
                LoadLicense(reader);
            }
        }
    }
}
