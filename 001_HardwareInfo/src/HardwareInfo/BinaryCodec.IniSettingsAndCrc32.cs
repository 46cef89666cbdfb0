/*
 * Holds three helper groups inside BinaryCodec, plus a constructor for DataReader. IniSettings
 * turns an array of text lines into a key/value Hashtable by splitting each line with a
 * resource-supplied regex, carrying a pending key across lines until a value or the next key
 * arrives. AsymmetricKeyHolder is a set of static one-call wrappers over streams, readers, Base64,
 * string and RSA operations. Crc32Helper keeps one shared 256-entry table and polynomial in static
 * fields, and ComputeCrc32 throws until an initializer has built that table.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace HardwareInfo
{
    internal sealed partial class BinaryCodec {

        internal sealed partial class DataReader
        {
            /// <summary>
            /// Element storage for the reader.
            /// </summary>
            private ElementCollection elements;

            /// <summary>
            /// Untyped list of parsed entries.
            /// </summary>
            internal ArrayList entries;

            /// <summary>
            /// The chained constructor with a default IniOptions runs first, so the initializer
            /// call in this body runs only after that constructor has finished.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public DataReader(TextReader reader): this(reader, default(IniOptions))
            {
                RuntimeSetup.Initializer.Initialize();
            }
        }

        internal sealed partial class IniSettings
        {
            /// <summary>
            /// Maps each parsed key to its string value. The first value stored for a key is kept,
            /// and later duplicates are ignored.
            /// </summary>
            private Hashtable lookupTable;

            /// <summary>
            /// Expects a non-null array, since lines.Length is read directly. An empty array leaves
            /// an empty table.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public IniSettings(string[] lines)
            {
                Initialize();
                ConstructBase(this);
                lookupTable = new Hashtable();
                // Both patterns come from the resource lookup and are compiled once per
                // IniSettings instance. The split pattern decides the key/value layout, and the
                // second pattern cleans up values.
                Regex keyPattern = new Regex((string)GetString(2646), RegexOptions.Compiled);
                Regex valuePattern = new Regex(StringSource.ResourceLookup.Lookup(2678), RegexOptions.Compiled);
                // A key that has been read but has not yet received its value. It stays set across
                // lines until a value line, a new key or the end of input resolves it.
                string key = null;

                for (int index = 0; index < lines.Length; index++)
                {
                    string line = lines[index];
                    // The count of 3 caps the result, so any text after the second split point
                    // stays inside parts[2] rather than producing more elements.
                    string[] parts = (string[])SplitWithRegex(keyPattern, line, 3);
                    // The element count of the split decides how the line is read. Any other count
                    // matches no case, so that line is skipped and the pending key is left
                    // unchanged.
                    switch (parts.Length)
                    {
                        // No split point was found, so the whole line is the value for the pending
                        // key. With no pending key, the line is dropped.
                        case 1:
                            if (key == null)
                            {
                                break;
                            }
                            // The Contains checks come before every Add because Hashtable.Add
                            // throws on a duplicate key. They make a repeated key keep its first
                            // value.
                            if (!ContainsKey(lookupTable, key))
                            {
                                parts[0] = (string)ReplaceWithRegex(valuePattern, parts[0], GetString(2716));
                                lookupTable.Add(key, parts[0]);
                            }
                            // The pending key is cleared even when its value was ignored as a
                            // duplicate, so the next plain line is not mistaken for a value.
                            key = null;
                            break;
                        // A lone key line. Any earlier pending key that never got a value is
                        // stored with the resource default string before the new key takes its
                        // place.
                        case 2:
                            if (key != null && !ContainsKey(lookupTable, key))
                            {
                                AddEntry(lookupTable, key, GetString(2724));
                            }
                            key = parts[1];
                            break;
                        // A key and value on one line. An older pending key gets the default, and
                        // this line's key is stored at once and is never left pending.
                        case 3:
                            if (key != null && !ContainsKey(lookupTable, key))
                            {
                                AddEntry(lookupTable, key, GetString(2724));
                            }
                            key = parts[1];
                            if (!ContainsKey(lookupTable, key))
                            {
                                parts[2] = (string)ReplaceWithRegex(valuePattern, parts[2], GetString(2716));
                                AddEntry(lookupTable, key, parts[2]);
                            }
                            key = null;
                            break;
                    }
                }

                // A key on the last line that never got a value still gets the default entry. Such
                // a key is therefore present, and GetValue does not return null for it.
                if (key != null && !ContainsKey(lookupTable, key))
                {
                    AddEntry(lookupTable, key, StringSource.ResourceLookup.Lookup(2724));
                }
            }

            /// <summary>
            /// Hashtable's indexer returns null for an absent key, so a missing setting comes back
            /// as null, while a null key throws ArgumentNullException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetValue(string key)
            {
                return (string)GetItem(lookupTable, key);
            }

            /// <summary>
            /// Runs the module-level static setup before any IniSettings member is used.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            static IniSettings()
            {
                Touch();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void Initialize()
            {
                RuntimeSetup.Initializer.Initialize();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetString(int id)
            {
                return StringSource.ResourceLookup.Lookup(id);
            }

            /// <summary>
            /// Regex.Split with a count limit. Any captured groups in the pattern would also appear
            /// in the returned array and change its length.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object SplitWithRegex(object regex, object input, int count)
            {
                return ((Regex)regex).Split((string)input, count);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool ContainsKey(object table, object key)
            {
                return ((Hashtable)table).Contains(key);
            }

            /// <summary>
            /// Replaces every match of the pattern in the input.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ReplaceWithRegex(object regex, object input, object replacement)
            {
                return ((Regex)regex).Replace((string)input, (string)replacement);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddEntry(object table, object key, object value)
            {
                ((Hashtable)table).Add(key, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetItem(object table, object key)
            {
                return ((Hashtable)table)[key];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void Touch()
            {
                ModuleSetup.TypeInit.RunStaticInit();
            }
		}

        internal sealed partial class AsymmetricKeyHolder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue()
            {
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool AlwaysFalse()
            {
                return false;
            }

            /// <summary>
            /// The stream under a BinaryReader, which lets callers check its Length before reading.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetBaseStream(object reader)
            {
                return ((BinaryReader)reader).BaseStream;
            }

            /// <summary>
            /// Stream.Length throws NotSupportedException on streams that cannot seek.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static long GetStreamLength(object stream)
            {
                return ((Stream)stream).Length;
            }

            /// <summary>
            /// Can return fewer bytes than asked for when the stream ends first.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ReadBytes(object reader, int count)
            {
                return ((BinaryReader)reader).ReadBytes(count);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CloseReader(object reader)
            {
                ((BinaryReader)reader).Close();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CloseStream(object stream)
            {
                ((Stream)stream).Close();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ReadLine(object reader)
            {
                return ((TextReader)reader).ReadLine();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object SplitString(object text, object separators)
            {
                return ((string)text).Split((char[])separators);
            }

            /// <summary>
            /// Throws FormatException for text that is not valid Base64.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object FromBase64(object text)
            {
                return Convert.FromBase64String((string)text);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetStringLength(object text)
            {
                return ((string)text).Length;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToXmlString(object algorithm, bool includePrivateParameters)
            {
                return ((AsymmetricAlgorithm)algorithm).ToXmlString(includePrivateParameters);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void DisposeObject(object disposable)
            {
                ((IDisposable)disposable).Dispose();
            }

            /// <summary>
            /// Compares by string value, so two nulls compare equal and a null never equals a
            /// non-null string.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool StringEquals(object left, object right)
            {
                return (string)left == (string)right;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToCharArray(object text)
            {
                return ((string)text).ToCharArray();
            }

            /// <summary>
            /// Parses decimal text. Text that is not a number throws FormatException, and a value
            /// outside 0 to 255 throws OverflowException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static byte ParseByte(object text)
            {
                return Convert.ToByte((string)text);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void FromXmlString(object algorithm, object xml)
            {
                ((AsymmetricAlgorithm)algorithm).FromXmlString((string)xml);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToBase64(object data)
            {
                return Convert.ToBase64String((byte[])data);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetString(int id)
            {
                return StringSource.ResourceLookup.Lookup(id);
            }

            /// <summary>
            /// Builds one string from three parts. string.Concat treats a null part as empty.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatThree(object first, object second, object third)
            {
                return string.Concat(new string[]
                {
                    (string)first,
                    (string)second,
                    (string)third
                });
            }

            /// <summary>
            /// Passes the mode, access and share flags straight to File.Open. The caller owns the
            /// returned stream and must close it, for example through CloseStream.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object OpenFile(object path, FileMode mode, FileAccess access, FileShare share)
            {
                return File.Open((string)path, mode, access, share);
            }

            /// <summary>
            /// The caller must pass a ManagedRsa instance, since the cast fails for any other type.
            /// The result is that type's own verification of the signature against the data.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool VerifyData(object rsa, object data, object signature)
            {
                return ((ManagedRsa)rsa).VerifyData((byte[])data, (byte[])signature);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InvokeGuard()
            {
                ModuleSetup.TypeInit.RunStaticInit();
            }
        }

        internal sealed partial class Crc32Helper
        {
            /// <summary>
            /// Shared lookup table with one entry per byte value. Its contents are valid only while
            /// tableReady is true.
            /// </summary>
            private static uint[] crcTable;

            /// <summary>
            /// Starts as 3988292384 (0xEDB88320), the reflected form of the standard CRC-32
            /// polynomial. It is overwritten by whichever polynomial first builds the table.
            /// </summary>
            private static uint crcPolynomial;

            /// <summary>
            /// Guards both table building and checksum computation. It is set only after all 256
            /// entries are written, and cleared only by ResetToDefault.
            /// </summary>
            private static bool tableReady;

            /// <summary>
            /// Private, so the class is used only through its static members.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private Crc32Helper()
            {
                Initialize();
                ConstructBase(this);
            }

            /// <summary>
            /// Allocates the table and sets the default polynomial but does not fill the table.
            /// Callers must still run an initializer before computing a checksum.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            static Crc32Helper()
            {
                Touch();
                Initialize();
                crcTable = new uint[256];
                crcPolynomial = 3988292384u;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static bool IsInitialized()
            {
                return tableReady;
            }

            [CLSCompliant(false)]
            public static uint Polynomial
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return crcPolynomial;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [CLSCompliant(false)]
            public static void InitializeTable(uint polynomial)
            {
                // Only the first call builds the table. Every later call, including SetPolynomial,
                // leaves the first polynomial in place; ResetToDefault clears it first.
                if (tableReady)
                {
                    return;
                }
                crcPolynomial = polynomial;
                // Each entry is the remainder of its byte value after eight reflected shift steps.
                // For example, index 0 stays 0, and index 1 becomes the polynomial shifted right
                // seven times with XORs folded in.
                for (uint index = 0u; index < 256u; index++)
                {
                    uint value = index;
                    for (uint bit = 8u; bit > 0u; bit--)
                    {
                        // A low bit of 1 means the polynomial is subtracted, by XOR, after the
                        // shift. A low bit of 0 means a plain shift.
                        if ((value & 1u) == 0u)
                        {
                            value >>= 1;
                        }
                        else
                        {
                            value = (value >> 1 ^ crcPolynomial);
                        }
                    }
                    crcTable[index] = value;
                }
                tableReady = true;
            }

            /// <summary>
            /// Reinterprets the int's bits as an unsigned polynomial through a byte round trip, so
            /// a seed of -1 gives 4294967295. The seed has no effect if the table is already built.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void SeedFromInt(int seed)
            {
                byte[] bytes = (byte[])GetIntBytes(seed);
                uint polynomial = ToUInt32At(bytes, 0);
                InitializeTable(polynomial);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void InitializeTableFromLong(long seed)
            {
                // Keeps only the low 32 bits. A seed of 0x1EDB88320 gives 0xEDB88320, the same
                // result as the default.
                uint polynomial = (uint)(seed & 4294967295L);
                InitializeTable(polynomial);
            }

            /// <summary>
            /// Clearing the flag first is what lets SetPolynomial rebuild the table, because
            /// InitializeTable returns early while the flag is set.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void ResetToDefault()
            {
                tableReady = false;
                SetPolynomial(3988292384u);
            }

            /// <summary>
            /// A null array throws on the Length read.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static byte[] ComputeCrc32(byte[] data)
            {
                if (!tableReady)
                {
                    throw new InvalidOperationException((string)GetResourceString(2476));
                }
                uint length = (uint)data.Length;
                // The register starts with all bits set and is inverted at the end, the usual
                // CRC-32 pre- and post-conditioning. Empty input therefore gives 0xFFFFFFFF, which
                // is inverted to 0.
                uint crc = uint.MaxValue;
                for (uint index = 0u; index < length; index++)
                {
                    // Each byte is folded in by XORing it with the low byte of the register,
                    // looking up that table entry and XORing it with the register shifted right by
                    // eight. With the default polynomial, the ASCII text "123456789" gives
                    // 0xCBF43926.
                    crc = (crc >> 8 ^ crcTable[data[index] ^ (crc & 255u)]);
                }
                uint result = (crc ^ uint.MaxValue);
                // BitConverter writes the four bytes in the machine's byte order, so a
                // little-endian machine puts the low byte first.
                return (byte[])GetUIntBytes(result);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static byte[] ComputeAsciiCrc32(string text)
            {
                // ComputeTextCrc32 returns the CRC-32 of the ASCII bytes, so this gives the four
                // checksum bytes, not the text's own bytes. It throws if the table is not yet
                // built.
                return (byte[])ComputeTextCrc32(text, GetAsciiEncoding());
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static string FormatCrcHex(string text)
            {
                string result = "";
                // Same path as ComputeAsciiCrc32: the loop formats the four checksum bytes, each with
                // the resource-supplied number format, joined in byte order.
                byte[] bytes = (byte[])ComputeTextCrc32(text, Encoding.ASCII);
                for (int index = 0; index < bytes.Length; index++)
                {
                    result = (string)ConcatStrings(result, bytes[index].ToString((string)GetResourceString(996)));
                }
                return result;
            }

            /// <summary>
            /// The checksum covers the bytes produced by the given encoding, so the same text can
            /// give different checksums under ASCII and UTF-8.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static byte[] ComputeCrc32FromText(string text, Encoding encoding)
            {
                byte[] bytes = (byte[])GetEncodedBytes(encoding, text);
                return ComputeCrc32(bytes);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void Initialize()
            {
                RuntimeSetup.Initializer.Initialize();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void Touch()
            {
                ModuleSetup.TypeInit.RunStaticInit();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetIntBytes(int value)
            {
                return BitConverter.GetBytes(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static uint ToUInt32At(object bytes, int startIndex)
            {
                return BitConverter.ToUInt32((byte[])bytes, startIndex);
            }

            /// <summary>
            /// Builds the table only while tableReady is false, because InitializeTable returns
            /// early otherwise.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetPolynomial(uint polynomial)
            {
                InitializeTable(polynomial);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetResourceString(int id)
            {
                return StringSource.ResourceLookup.Lookup(id);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetUIntBytes(uint value)
            {
                return BitConverter.GetBytes(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetAsciiEncoding()
            {
                return Encoding.ASCII;
            }

            /// <summary>
            /// Untyped bridge used by the ASCII and formatting helpers. It casts the arguments and
            /// then delegates to ComputeCrc32FromText.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ComputeTextCrc32(object text, object encoding)
            {
                return ComputeCrc32FromText((string)text, (Encoding)encoding);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatStrings(object left, object right)
            {
                return (string)left + (string)right;
            }

            /// <summary>
            /// Encodes the text with the given encoding. ASCII replaces any character above 127
            /// with a substitute byte before the checksum is taken.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEncodedBytes(object encoding, object text)
            {
                return ((Encoding)encoding).GetBytes((string)text);
            }
        }
    }
}
