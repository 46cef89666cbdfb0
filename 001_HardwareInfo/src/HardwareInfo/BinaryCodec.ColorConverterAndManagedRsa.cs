/*
 * Holds two nested helpers of BinaryCodec. ColorConverter is a flat set of static pass-throughs,
 * each marked NoInlining, that mostly take and return object and cast inside before forwarding to
 * string, ArrayList, encoding, WMI enumeration and color calls, or to BinaryCodec's fingerprint
 * and hardware queries. ManagedRsa is an RSA subclass that keeps key components as
 * BinaryCodec.ArbitraryInteger values, loaded from RSAParameters or from XML elements, and runs
 * ModPow with the public or private exponent on fixed-length blocks. A key must be loaded by
 * ImportParameters or FromXmlString before either transform is called.
 */
using System;
using System.IO;
using System.Xml;

namespace HardwareInfo
{
	internal sealed partial class BinaryCodec
	{
		internal partial class ColorConverter
		{
			/// <summary>
			/// The four boolean flags pass unchanged, in the same order, to
			/// BinaryCodec.BuildOptionalSegments; CallWithFourFlagsB to E below do the same for
			/// their own BinaryCodec builders.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object CallWithFourFlagsA(bool first, bool second, bool third, bool fourth)
			{
				return BinaryCodec.BuildOptionalSegments(first, second, third, fourth);
			}

			/// <summary>
			/// The argument must be a string at run time or the cast throws InvalidCastException;
			/// the same holds for every object parameter cast in this class.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object ComputeAsciiCrc32(object value)
			{
				return BinaryCodec.Crc32Helper.ComputeAsciiCrc32((string)value);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object CallWithFourFlagsB(bool first, bool second, bool third, bool fourth)
			{
				return BinaryCodec.BuildSegmentedString(first, second, third, fourth);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object CallWithFourFlagsC(bool first, bool second, bool third, bool fourth)
			{
				return BinaryCodec.BuildHexFingerprint(first, second, third, fourth);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object CallWithFourFlagsD(bool first, bool second, bool third, bool fourth)
			{
				return BinaryCodec.BuildKeyPrimary(first, second, third, fourth);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object CallWithFourFlagsE(bool first, bool second, bool third, bool fourth)
			{
				return BinaryCodec.BuildKeySecondary(first, second, third, fourth);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void RunStartup()
			{
				RuntimeSetup.Initializer.Initialize();
			}

			/// <summary>
			/// Convert.ToByte parses decimal text, so "255" gives 255 while "256" throws
			/// OverflowException and "ff" throws FormatException.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static byte ToByteValue(object value)
			{
				return System.Convert.ToByte((string)value);
			}

			/// <summary>
			/// Alpha is fixed at 255, and each component outside 0 to 255 makes Color.FromArgb
			/// throw ArgumentException.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static System.Drawing.Color ColorFromArgb(int red, int green, int blue)
			{
				return System.Drawing.Color.FromArgb(red, green, blue);
			}

			/// <summary>
			/// ToUpper with no argument follows the current culture, so results for some letters
			/// can differ between machines.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object ToUpperText(object value)
			{
				return ((string)value).ToUpper();
			}

			/// <summary>
			/// String.Replace throws when oldValue is null or empty, and replaces every occurrence,
			/// not just the first.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object ReplaceText(object value, object oldValue, object newValue)
			{
				return ((string)value).Replace((string)oldValue, (string)newValue);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object TrimText(object value)
			{
				return ((string)value).Trim();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void ResetState()
			{
				ResetCore();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static bool ArrayListContains(object list, object item)
			{
				return ((System.Collections.ArrayList)list).Contains(item);
			}

			/// <summary>
			/// The == and != operators on string compare contents ordinally, not references, and
			/// treat two nulls as equal.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static bool StringNotEquals(object left, object right)
			{
				return (string)left != (string)right;
			}

			/// <summary>
			/// Encoding.Unicode is UTF-16 little-endian, so EncodingGetBytes with it gives two
			/// bytes per char: "AB" becomes 4 bytes.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetUnicodeEncoding()
			{
				return System.Text.Encoding.Unicode;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetFirstDiskName()
			{
				return BinaryCodec.QueryFirstDiskName();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object EncodingGetBytes(object encoding, object text)
			{
				return ((System.Text.Encoding)encoding).GetBytes((string)text);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object EncodeBytesToText(object bytes)
			{
				return StringSource.ResourceLookup.BytesToText((byte[])bytes);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetPhysicalAddress()
			{
				return BinaryCodec.AdapterInfoReader.GetPhysicalAddress();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static int GetStringLength(object value)
			{
				return ((string)value).Length;
			}

			/// <summary>
			/// ArrayList.Add returns the zero-based index the item was stored at, e.g. 0 for the
			/// first add.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static int ArrayListAdd(object list, object item)
			{
				return ((System.Collections.ArrayList)list).Add(item);
			}

			/// <summary>
			/// WMI results are walked by taking this enumerator, calling MoveNextEnumerator until
			/// it returns false, reading GetEnumeratorCurrent only after a true result, and
			/// disposing the enumerator through DisposeObject.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetManagementEnumerator(object collection)
			{
				return ((System.Management.ManagementObjectCollection)collection).GetEnumerator();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetEnumeratorCurrent(object enumerator)
			{
				return ((System.Management.ManagementObjectCollection.ManagementObjectEnumerator)enumerator).Current;
			}

			/// <summary>
			/// The property name indexes the management object directly; an unknown name throws
			/// ManagementException rather than returning null.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetManagementProperty(object managementObject, object propertyName)
			{
				return ((System.Management.ManagementBaseObject)managementObject)[(string)propertyName];
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static bool MoveNextEnumerator(object enumerator)
			{
				return ((System.Management.ManagementObjectCollection.ManagementObjectEnumerator)enumerator).MoveNext();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void DisposeObject(object disposable)
			{
				((System.IDisposable)disposable).Dispose();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetAdapterValueByAddress()
			{
				return BinaryCodec.QueryAdapterValueByAddress();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetDeviceName()
			{
				return BinaryCodec.QueryDeviceName();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetAdapterValue()
			{
				return BinaryCodec.QueryAdapterValue();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static bool StringEquals(object left, object right)
			{
				return (string)left == (string)right;
			}

			/// <summary>
			/// An index outside 0 to Length - 1 throws IndexOutOfRangeException.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static char GetCharAt(object value, int index)
			{
				return ((string)value)[index];
			}

			/// <summary>
			/// Convert.ToChar(int) throws OverflowException for values below 0 or above 65535, so
			/// 65 gives 'A' but -1 fails.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static char IntToChar(int value)
			{
				return System.Convert.ToChar(value);
			}

			/// <summary>
			/// Get runs the searcher's query and returns the collection that
			/// GetManagementEnumerator walks.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetSearcherResults(object searcher)
			{
				return ((System.Management.ManagementObjectSearcher)searcher).Get();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void InitializeStatics()
			{
				ModuleSetup.TypeInit.RunStaticInit();
			}
		}

		internal partial class ManagedRsa : System.Security.Cryptography.RSA
		{
			private static byte[] sharedBuffer;

			/// <summary>
			/// Block length in bytes that both transforms demand for input and pass to PadToLength
			/// for output; it is derived from bits by integer division, so 2048 gives 256 and 1030
			/// gives 128.
			/// </summary>
			private int keySizeBytes;

			/// <summary>
			/// Each of these eight fields holds one RSAParameters component; ImportParameters
			/// leaves the six private ones null when the matching array is absent, and
			/// FromXmlString leaves null any whose element is missing.
			/// </summary>
			private BinaryCodec.ArbitraryInteger modulus;

			private BinaryCodec.ArbitraryInteger publicExponent;

			private BinaryCodec.ArbitraryInteger primeP;

			private BinaryCodec.ArbitraryInteger primeQ;

			private BinaryCodec.ArbitraryInteger exponentDP;

			private BinaryCodec.ArbitraryInteger exponentDQ;

			private BinaryCodec.ArbitraryInteger coefficientQInv;

			private BinaryCodec.ArbitraryInteger privateExponentD;

			/// <summary>
			/// The parameterless form fixes the block at 128 bytes, which matches a 1024-bit key;
			/// EnsureRuntimeReady and InitializeInstance run before the size is set.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public ManagedRsa()
			{
				EnsureRuntimeReady();
				InitializeInstance(this);
				keySizeBytes = 128;
			}

			/// <summary>
			/// Key size is given in bits, e.g. 2048 gives 256-byte blocks.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public ManagedRsa(int keySize)
			{
				EnsureRuntimeReady();
				InitializeInstance(this);
				keySizeBytes = keySize / 8;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public override void FromXmlString(string xmlString)
			{
				// DTDs are prohibited, so input containing a document type declaration makes the
				// reader throw XmlException instead of processing it.
				StringReader stringReader = new StringReader(xmlString);
				XmlTextReader reader = new XmlTextReader(stringReader);
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// All components are cleared first so that values from an earlier import cannot
				// mix with the new key when the XML omits an element.
				privateExponentD = null;
				coefficientQInv = null;
				exponentDQ = null;
				exponentDP = null;
				primeQ = null;
				primeP = null;
				publicExponent = null;
				modulus = null;
				while (true)
				{
					// Each pass advances to the next content node, and the node type picks the
					// branch; reaching the end of input yields None and ends the method.
					XmlNodeType nodeType = MoveToContent(reader);
					switch (nodeType)
					{
					case XmlNodeType.Element:
					{
						string elementName = (string)GetElementName(reader);
						// The || chain stops at the first element name that matches and fills that
						// one field; the order of the eight checks only decides which comparison
						// runs first, since an element name matches at most one.
						if (TryReadValue(reader, elementName, (string)GetString(1790), ref modulus)
							|| TryReadValue(reader, elementName, StringSource.ResourceLookup.Lookup(1808), ref publicExponent)
							|| TryReadValue(reader, elementName, (string)GetString(1828), ref primeP)
							|| TryReadValue(reader, elementName, (string)GetString(1834), ref primeQ)
							|| TryReadValue(reader, elementName, (string)GetString(1840), ref exponentDP)
							|| TryReadValue(reader, elementName, StringSource.ResourceLookup.Lookup(1848), ref exponentDQ)
							|| TryReadValue(reader, elementName, (string)GetString(1856), ref coefficientQInv)
							|| TryReadValue(reader, elementName, (string)GetString(1876), ref privateExponentD))
						{
							break;
						}
						// Elements whose name matches none of the eight are skipped whole,
						// children included, so unknown tags do not stop parsing.
						SkipElement(reader);
						break;
					}
					case XmlNodeType.None:
						return;
					case XmlNodeType.EndElement:
						ReadEndElement(reader);
						break;
					default:
						// Any other node type that MoveToContent returns, such as text at the top
						// level, aborts the load with a bare ArgumentException, leaving the fields
						// partly filled.
						throw new ArgumentException();
					}
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public override void ImportParameters(System.Security.Cryptography.RSAParameters parameters)
			{
				// Modulus and exponent are wrapped unconditionally, while each private component
				// becomes null when its array is null, which gives a public-only key.
				modulus = new BinaryCodec.ArbitraryInteger(parameters.Modulus);
				publicExponent = new BinaryCodec.ArbitraryInteger(parameters.Exponent);
				primeP = !IsSameReference(parameters.P, null) ? new BinaryCodec.ArbitraryInteger(parameters.P) : null;
				primeQ = !IsSameReference(parameters.Q, null) ? new BinaryCodec.ArbitraryInteger(parameters.Q) : null;
				exponentDP = !IsSameReference(parameters.DP, null) ? new BinaryCodec.ArbitraryInteger(parameters.DP) : null;
				exponentDQ = !object.ReferenceEquals(parameters.DQ, null) ? new BinaryCodec.ArbitraryInteger(parameters.DQ) : null;
				coefficientQInv = !IsSameReference(parameters.InverseQ, null) ? new BinaryCodec.ArbitraryInteger(parameters.InverseQ) : null;
				privateExponentD = !object.ReferenceEquals(parameters.D, null) ? new BinaryCodec.ArbitraryInteger(parameters.D) : null;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public override System.Security.Cryptography.RSAParameters ExportParameters(bool includePrivateParameters)
			{
				// With includePrivateParameters false, P, Q, DP, DQ, InverseQ and D stay null in
				// the returned struct, whatever this instance holds.
				System.Security.Cryptography.RSAParameters parameters = default(System.Security.Cryptography.RSAParameters);
				parameters.Modulus = (byte[])ToByteArray(modulus);
				parameters.Exponent = (byte[])ToByteArray(publicExponent);
				if (includePrivateParameters)
				{
					parameters.P = (byte[])ToByteArray(primeP);
					parameters.Q = (byte[])ToByteArray(primeQ);
					parameters.DP = (byte[])ToByteArray(exponentDP);
					parameters.DQ = (byte[])ToByteArray(exponentDQ);
					parameters.InverseQ = (byte[])ToByteArray(coefficientQInv);
					parameters.D = (byte[])ToByteArray(privateExponentD);
				}
				return parameters;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public byte[] PublicKeyTransform(byte[] data)
			{
				// Input must be exactly one block long, e.g. 128 bytes for the default
				// constructor; shorter data is rejected rather than padded.
				if (data.Length != keySizeBytes)
				{
					throw new ArgumentException((string)GetString(1882));
				}
				if (IsSameReference(modulus, null))
				{
					throw new ArgumentException((string)GetString(1954));
				}
				BinaryCodec.ArbitraryInteger value = new BinaryCodec.ArbitraryInteger(data);
				// RSA works modulo n, so an input at or above the modulus could not be recovered
				// after the transform and is refused.
				if (value >= modulus)
				{
					throw new ArgumentException((string)GetString(1980));
				}
				// The result is data^e mod n, always below the modulus, so it fits in keySizeBytes
				// when the modulus is that long.
				value = (BinaryCodec.ArbitraryInteger)ModPow(value, publicExponent, modulus);
				byte[] result = value.GetBytes();
				// The integer's byte form can be shorter than the block when its high bytes are
				// zero, e.g. a value below 2^1016 needs only 127 bytes; PadToLength ties the
				// output length to keySizeBytes instead.
				return PadToLength(result, keySizeBytes);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public byte[] PrivateKeyTransform(byte[] data)
			{
				if (data.Length != keySizeBytes)
				{
					throw new ArgumentException(StringSource.ResourceLookup.Lookup(1882));
				}
				// Only the private exponent is required here; the CRT fields primeP, primeQ,
				// exponentDP, exponentDQ and coefficientQInv are not used by this transform.
				if (IsSameReference(privateExponentD, null))
				{
					throw new ArgumentException(StringSource.ResourceLookup.Lookup(2026));
				}
				BinaryCodec.ArbitraryInteger value = new BinaryCodec.ArbitraryInteger(data);
				if (IsGreaterOrEqual(value, modulus))
				{
					throw new ArgumentException((string)GetString(1980));
				}
				// Computes data^d mod n directly with the full private exponent, the inverse of
				// PublicKeyTransform for a matching key pair.
				value = (BinaryCodec.ArbitraryInteger)ModPow(value, privateExponentD, modulus);
				byte[] result = (byte[])ToByteArray(value);
				return PadToLength(result, keySizeBytes);
			}
		}
	}
}
