using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml;

namespace HardwareInfo
{
	internal sealed partial class BinaryCodec
	{
		/// <summary>
		/// A non-negative integer of any size. The arithmetic is done by BigInteger.
		/// </summary>
		internal sealed partial class ArbitraryInteger
		{
			internal BigInteger Number;

			/// <summary>
			/// The bytes are read big-endian and unsigned, as RSA parameters are stored.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ArbitraryInteger(byte[] data)
			{
				byte[] little = new byte[data.Length + 1];
				for (int index = 0; index < data.Length; index++)
				{
					little[index] = data[data.Length - 1 - index];
				}
				Number = new BigInteger(little);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal ArbitraryInteger(BigInteger number)
			{
				Number = number;
			}

			/// <summary>
			/// The 32-bit words of the value, least significant first; zero has one word.
			/// </summary>
			public uint[] Data
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					byte[] bytes = Number.ToByteArray();
					uint[] words = new uint[Math.Max(1, (bytes.Length - (bytes[bytes.Length - 1] == 0 ? 1 : 0) + 3) / 4)];
					for (int index = 0; index < bytes.Length && index / 4 < words.Length; index++)
					{
						words[index / 4] |= (uint)bytes[index] << (8 * (index % 4));
					}
					return words;
				}
			}

			public int DataLength
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return Data.Length;
				}
			}

			/// <summary>
			/// Big-endian bytes with no leading zero bytes.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] GetBytes()
			{
				byte[] little = Number.ToByteArray();
				int length = little.Length;
				while (length > 1 && little[length - 1] == 0)
				{
					length--;
				}
				byte[] result = new byte[length];
				for (int index = 0; index < length; index++)
				{
					result[index] = little[length - 1 - index];
				}
				return result;
			}

			/// <summary>
			/// Clears the value, so a released key part holds zero.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Release()
			{
				Number = BigInteger.Zero;
			}

			public static implicit operator ArbitraryInteger(int value)
			{
				return new ArbitraryInteger(new BigInteger(value));
			}

			public static implicit operator ArbitraryInteger(uint value)
			{
				return new ArbitraryInteger(new BigInteger(value));
			}

			public static ArbitraryInteger operator *(ArbitraryInteger left, ArbitraryInteger right)
			{
				return new ArbitraryInteger(left.Number * right.Number);
			}

			public static uint operator %(ArbitraryInteger left, uint right)
			{
				return (uint)(left.Number % right);
			}

			public static ArbitraryInteger operator <<(ArbitraryInteger value, int count)
			{
				return new ArbitraryInteger(value.Number << count);
			}

			public static ArbitraryInteger operator >>(ArbitraryInteger value, int count)
			{
				return new ArbitraryInteger(value.Number >> count);
			}

			public static bool operator ==(ArbitraryInteger left, uint right)
			{
				return left.Number == right;
			}

			public static bool operator !=(ArbitraryInteger left, uint right)
			{
				return left.Number != right;
			}

			public static bool operator >=(ArbitraryInteger left, ArbitraryInteger right)
			{
				return left.Number >= right.Number;
			}

			public static bool operator <=(ArbitraryInteger left, ArbitraryInteger right)
			{
				return left.Number <= right.Number;
			}

			public override bool Equals(object obj)
			{
				ArbitraryInteger other = obj as ArbitraryInteger;
				return !object.ReferenceEquals(other, null) && other.Number == Number;
			}

			public override int GetHashCode()
			{
				return Number.GetHashCode();
			}
		}

		/// <summary>
		/// Arithmetic modulo a fixed modulus; results lie between 0 and the modulus less one.
		/// </summary>
		internal sealed partial class ModularMultiplier
		{
			private BigInteger modulus;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ModularMultiplier(ArbitraryInteger modulus)
			{
				this.modulus = modulus.Number;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ArbitraryInteger Subtract(ArbitraryInteger left, ArbitraryInteger right)
			{
				BigInteger result = (left.Number - right.Number) % modulus;
				return new ArbitraryInteger(result.Sign < 0 ? result + modulus : result);
			}
		}

		private sealed partial class ModExpHelper
		{
			/// <summary>
			/// The inverse of e modulo one word; a pair that is not coprime throws like ModInverse.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static uint ModInverseOfWord(ArbitraryInteger e, uint divisor)
			{
				long previous = 0, current = 1, remainder = divisor, next = (long)(e % divisor);
				while (next != 0)
				{
					long quotient = remainder / next;
					long coefficient = previous - quotient * current;
					previous = current;
					current = coefficient;
					long rest = remainder - quotient * next;
					remainder = next;
					next = rest;
				}
				if (remainder != 1)
				{
					throw new ArithmeticException(StringSource.ResourceLookup.Lookup(2350));
				}
				return (uint)(previous < 0 ? previous + divisor : previous);
			}

			/// <summary>
			/// The quotient first, then the remainder.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static ArbitraryInteger[] DivideWithRemainder(ArbitraryInteger value, ArbitraryInteger divisor)
			{
				BigInteger remainder;
				BigInteger quotient = BigInteger.DivRem(value.Number, divisor.Number, out remainder);
				return new ArbitraryInteger[] { new ArbitraryInteger(quotient), new ArbitraryInteger(remainder) };
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void InitializeInstance(object instance)
			{
				RuntimeSetup.Initializer.Initialize();
			}
		}

		internal partial class ManagedRsa
		{
			/// <summary>
			/// The DER prefix of a SHA-1 DigestInfo, which PKCS #1 v1.5 puts before the hash.
			/// </summary>
			private static readonly byte[] Sha1DigestInfo = new byte[] { 0x30, 0x21, 0x30, 0x09, 0x06, 0x05, 0x2B, 0x0E, 0x03, 0x02, 0x1A, 0x05, 0x00, 0x04, 0x14 };

			/// <summary>
			/// PKCS #1 v1.5 over SHA-1. A signature that the public key cannot transform, such as one
			/// of the wrong length, or a missing key, gives false.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool VerifyData(byte[] data, byte[] signature)
			{
				byte[] block;
				try
				{
					block = PublicKeyTransform(signature);
				}
				catch (ArgumentException)
				{
					return false;
				}
				byte[] hash;
				using (SHA1 sha1 = SHA1.Create())
				{
					hash = sha1.ComputeHash(data);
				}
				byte[] expected = new byte[block.Length];
				int start = expected.Length - Sha1DigestInfo.Length - hash.Length;
				expected[1] = 1;
				for (int index = 2; index < start - 1; index++)
				{
					expected[index] = 0xFF;
				}
				Buffer.BlockCopy(Sha1DigestInfo, 0, expected, start, Sha1DigestInfo.Length);
				Buffer.BlockCopy(hash, 0, expected, start + Sha1DigestInfo.Length, hash.Length);
				bool same = true;
				for (int index = 0; index < expected.Length; index++)
				{
					same &= expected[index] == block[index];
				}
				return same;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static XmlNodeType MoveToContent(object reader)
			{
				return ((XmlReader)reader).MoveToContent();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetElementName(object reader)
			{
				return ((XmlReader)reader).LocalName;
			}

			/// <summary>
			/// When the element has the given name its Base64 text becomes the field and the element
			/// is read past.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool TryReadValue(object reader, string elementName, string name, ref ArbitraryInteger field)
			{
				if (elementName != name)
				{
					return false;
				}
				field = new ArbitraryInteger(Convert.FromBase64String(((XmlReader)reader).ReadElementString()));
				return true;
			}

			/// <summary>
			/// The root that wraps the values is entered; any other element is skipped whole.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SkipElement(object reader)
			{
				if (((XmlReader)reader).Depth == 0)
				{
					((XmlReader)reader).Read();
				}
				else
				{
					((XmlReader)reader).Skip();
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ReadEndElement(object reader)
			{
				((XmlReader)reader).ReadEndElement();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetString(int id)
			{
				return StringSource.ResourceLookup.Lookup(id);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsSameReference(object left, object right)
			{
				return object.ReferenceEquals(left, right);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ToByteArray(object value)
			{
				return value == null ? null : ((ArbitraryInteger)value).GetBytes();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ModPow(object value, object exponent, object modulus)
			{
				return new ArbitraryInteger(BigInteger.ModPow(((ArbitraryInteger)value).Number, ((ArbitraryInteger)exponent).Number, ((ArbitraryInteger)modulus).Number));
			}

			/// <summary>
			/// Left-pads with zero bytes up to the length; longer data is returned as it is.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static byte[] PadToLength(byte[] data, int length)
			{
				if (data.Length >= length)
				{
					return data;
				}
				byte[] result = new byte[length];
				Buffer.BlockCopy(data, 0, result, length - data.Length, data.Length);
				return result;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsGreaterOrEqual(object left, object right)
			{
				return (ArbitraryInteger)left >= (ArbitraryInteger)right;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void EnsureRuntimeReady()
			{
				StartupHelpers.StartupGuard.WarmUp();
			}
		}

		internal sealed partial class AsymmetricKeyHolder
		{
			private ManagedRsa provider;

			public byte[] KeyData;

			/// <summary>
			/// A new holder has an RSA provider with no key and empty key data.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public AsymmetricKeyHolder()
			{
				InvokeGuard();
				provider = new ManagedRsa();
				KeyData = new byte[0];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ManagedRsa GetRsaProvider()
			{
				return provider;
			}

			/// <summary>
			/// Reads key data written as ConfigFile.BuildDocument writes it: each byte in the same
			/// number format (1632), one fixed-width piece a byte, matched against the formatted
			/// values 0 to 255. A missing key (null) reads as no key data.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void ImportKey(string text)
			{
				string format = (string)GetString(1632);
				int width = ((byte)0).ToString(format).Length;
				byte[] data = new byte[text == null ? 0 : GetStringLength(text) / width];
				for (int index = 0; index < data.Length; index++)
				{
					string part = text.Substring(index * width, width);
					int value = 0;
					while (value < 255 && !StringEquals(((byte)value).ToString(format), part))
					{
						value++;
					}
					data[index] = (byte)value;
				}
				KeyData = data;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] ExportKey()
			{
				return KeyData;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] GenerateKey()
			{
				byte[] key = new byte[16];
				using (RandomNumberGenerator random = RandomNumberGenerator.Create())
				{
					random.GetBytes(key);
				}
				return key;
			}
		}
	}
}
