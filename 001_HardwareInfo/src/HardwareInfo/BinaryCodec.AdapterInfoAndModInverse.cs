/*
 * Reads network adapter hardware addresses through the GetAdaptersInfo API, declares kernel32
 * device imports, and computes modular inverses of big integers with the extended Euclidean
 * algorithm. Both adapter readers start with a buffer the size of one marshaled record and retry
 * once with the size the API reports if that is too small. They then copy native records into the
 * managed header struct and append each address byte as text, using a looked-up format string.
 * GetPhysicalAddress reads only the first record, while GetAdapterAddresses follows the Next
 * pointers through all of them. ModInverse keeps quotients and remainders in two-slot windows and
 * builds coefficients through a ModularMultiplier bound to the modulus.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace HardwareInfo
{
	internal sealed partial class BinaryCodec
	{
		internal partial class AdapterInfoReader
		{
			/// <summary>
			/// Returns the first adapter's address bytes joined with no separator, or an empty
			/// string if the native call fails or anything throws, because the catch swallows every
			/// exception.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static string GetPhysicalAddress()
			{
				string result = string.Empty;
				IntPtr intPtr = IntPtr.Zero;
				try
				{
					// num starts at the marshaled size of one record and is passed by reference,
					// so GetAdaptersInfo can overwrite it with the byte count it actually needs.
					long num = BinaryCodec.AdapterInfoReader.SizeOf(BinaryCodec.AdapterInfoReader.TypeFromHandle(MetadataResolution.MetadataTokenResolver.GetTypeHandleFromToken(33554499)));
					intPtr = BinaryCodec.AdapterInfoReader.AllocMemory(new IntPtr(num));
					int adaptersInfo = BinaryCodec.AdapterInfoReader.GetAdaptersInfo(intPtr, ref num);
					// 111 is the Win32 buffer-overflow code, returned when more than one record
					// (or a larger record) must be written. The buffer is grown to the updated num
					// and the call is made exactly once more.
					if (adaptersInfo == 111)
					{
						intPtr = BinaryCodec.AdapterInfoReader.ReallocMemory(intPtr, new IntPtr(num));
						adaptersInfo = BinaryCodec.AdapterInfoReader.GetAdaptersInfo(intPtr, ref num);
					}
					// A zero result means the buffer now holds the adapter list. Any other code
					// skips parsing, and the result stays empty.
					if (adaptersInfo == 0)
					{
						BinaryCodec.AddressTableHeader header = (BinaryCodec.AddressTableHeader)Marshal.PtrToStructure(intPtr, BinaryCodec.AdapterInfoReader.TypeFromHandle(MetadataResolution.MetadataTokenResolver.GetTypeHandleFromToken(33554499)));
						// Only AddressLength bytes are formatted, so unused trailing slots in the
						// fixed Address array never reach the string.
						for (int i = 0; i < header.AddressLength; i++)
						{
							result = (string)BinaryCodec.AdapterInfoReader.ConcatStrings(result, header.Address[i].ToString((string)BinaryCodec.AdapterInfoReader.GetString(996)));
						}
						BinaryCodec.AdapterInfoReader.FreeMemory(intPtr);
					}
					else
					{
						BinaryCodec.AdapterInfoReader.FreeMemory(intPtr);
					}
				}
				catch
				{
				}
				if (BinaryCodec.AdapterInfoReader.StringEquals(result, string.Empty))
				{
					result = "";
				}
				return result;
			}

			/// <summary>
			/// Collects one address string per adapter by walking the native linked list. It
			/// returns whatever was gathered before a failure, which is an empty array if the first
			/// call fails.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static string[] GetAdapterAddresses()
			{
				List<string> list = new List<string>();
				string text = string.Empty;
				IntPtr ptr = IntPtr.Zero;
				try
				{
					long num = BinaryCodec.AdapterInfoReader.SizeOf(BinaryCodec.AdapterInfoReader.TypeFromHandle(BinaryCodec.AdapterInfoReader.GetTypeHandle(33554499)));
					ptr = Marshal.AllocHGlobal(new IntPtr(num));
					int adaptersInfo = BinaryCodec.AdapterInfoReader.GetAdaptersInfo(ptr, ref num);
					if (adaptersInfo == 111)
					{
						ptr = BinaryCodec.AdapterInfoReader.ReallocMemory(ptr, new IntPtr(num));
						adaptersInfo = BinaryCodec.AdapterInfoReader.GetAdaptersInfo(ptr, ref num);
					}
					if (adaptersInfo == 0)
					{
						// The walk uses a separate cursor so that ptr still holds the allocation's
						// start, which is what must be freed after the loop.
						IntPtr intPtr = ptr;
						do
						{
							text = string.Empty;
							BinaryCodec.AddressTableHeader header = (BinaryCodec.AddressTableHeader)Marshal.PtrToStructure(intPtr, Type.GetTypeFromHandle(MetadataResolution.MetadataTokenResolver.GetTypeHandleFromToken(33554499)));
							for (int i = 0; i < header.AddressLength; i++)
							{
								text = (string)BinaryCodec.AdapterInfoReader.ConcatStrings(text, header.Address[i].ToString(StringSource.ResourceLookup.Lookup(996)));
							}
							// An adapter whose AddressLength is zero still adds an empty string,
							// so the list length matches the number of records visited.
							list.Add(text);
							// Next points into the same buffer, and the last record's zero Next
							// ends the do-while. This relies on the first record being valid once
							// the call has returned zero.
							intPtr = header.Next;
						}
						while (intPtr != IntPtr.Zero);
						BinaryCodec.AdapterInfoReader.FreeMemory(ptr);
					}
					else
					{
						Marshal.FreeHGlobal(ptr);
					}
				}
				catch
				{
				}
				return (string[])BinaryCodec.AdapterInfoReader.ToStringArray(list);
			}

			/// <summary>
			/// The runtime warm-up runs before per-instance setup, and both finish before any
			/// constructor body could use the object.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public AdapterInfoReader()
			{
				BinaryCodec.AdapterInfoReader.InitializeRuntime();
				BinaryCodec.AdapterInfoReader.InitializeInstance(this);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			static AdapterInfoReader()
			{
				Startup.Guard.RunStaticInit();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Type TypeFromHandle(RuntimeTypeHandle handle)
			{
				return Type.GetTypeFromHandle(handle);
			}

			/// <summary>
			/// Returns a Win32 status code. The second argument is the in/out buffer size in bytes
			/// that the readers above resize on.
			/// </summary>
			[DllImport("iphlpapi.dll", CharSet = CharSet.Ansi, EntryPoint = "GetAdaptersInfo")]
			public static extern int GetAdaptersInfo(nint p0, ref long p1);

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int SizeOf(Type type)
			{
				return Marshal.SizeOf(type);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static IntPtr AllocMemory(IntPtr ptr)
			{
				return Marshal.AllocHGlobal(ptr);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static IntPtr ReallocMemory(nint p0, nint p1)
			{
				return Marshal.ReAllocHGlobal(p0, p1);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetString(int id)
			{
				return StringSource.ResourceLookup.Lookup(id);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ConcatStrings(object s1, object s2)
			{
				return string.Concat((string)s1, (string)s2);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void FreeMemory(IntPtr hGlobal)
			{
				Marshal.FreeHGlobal(hGlobal);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool StringEquals(object o1, object o2)
			{
				return (string)o1 == (string)o2;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool ReturnTrue()
			{
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool ReturnFalse()
			{
				return false;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static RuntimeTypeHandle GetTypeHandle(int token)
			{
				return MetadataResolution.MetadataTokenResolver.GetTypeHandleFromToken(token);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ToStringArray(object o)
			{
				return ((List<string>)o).ToArray();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void InitializeRuntime()
			{
				StartupHelpers.StartupGuard.WarmUp();
			}
		}

		internal partial class KernelInterop
		{
			/// <summary>
			/// No CharSet is given, so the path string is marshaled as ANSI and the runtime
			/// resolves the ANSI-suffixed export.
			/// </summary>
			[DllImport("kernel32.dll", EntryPoint = "CreateFile")]
			private static extern nint CreateFile(string lpFileName, uint dwDesiredAccess, int dwShareMode, nint lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, nint hTemplateFile);

			[DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
			private static extern bool CloseHandle(nint hObject);

			/// <summary>
			/// SetLastError lets callers read the failure reason through Marshal.GetLastWin32Error
			/// after a false return.
			/// </summary>
			[DllImport("kernel32.dll", EntryPoint = "DeviceIoControl", SetLastError = true)]
			internal static extern bool DeviceIoControl(nint hDevice, uint dwIoControlCode, nint lpInBuffer, uint nInBufferSize, [Out] nint lpOutBuffer, uint nOutBufferSize, ref uint lpBytesReturned, nint lpOverlapped);
		}

		private sealed partial class ModExpHelper
		{
			/// <summary>
			/// Returns x with e·x ≡ 1 modulo o, or throws ArithmeticException when gcd(e, o) is not
			/// 1, including when e is zero. Example with e=3 and o=7: 7 = 2·3 + 1, then 3 = 3·1 +
			/// 0. The final step gives 0 − 1·2 = −2, which is 5 modulo 7, and 3·5 = 15 ≡ 1.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static ArbitraryInteger ModInverse(ArbitraryInteger e, ArbitraryInteger o)
			{
				// A modulus that fits in one word takes a separate path that returns the inverse of e
				// modulo that word.
				if (o.DataLength == 1u)
				{
					return (ArbitraryInteger)ModExpHelper.FromUInt(ModExpHelper.InverseOfWord(e, o.Data[0]));
				}
				// Index 1 of each two-slot array holds the newest value and index 0 holds the one
				// before. Each division shifts the slots left.
				ArbitraryInteger[] coefficients = new ArbitraryInteger[2];
				coefficients[0] = (ArbitraryInteger)ModExpHelper.FromInt(0);
				coefficients[1] = (ArbitraryInteger)ModExpHelper.FromInt(1);
				ArbitraryInteger[] quotients = new ArbitraryInteger[2];
				ArbitraryInteger[] remainders = new ArbitraryInteger[2];
				remainders[0] = (ArbitraryInteger)ModExpHelper.FromInt(0);
				remainders[1] = (ArbitraryInteger)ModExpHelper.FromInt(0);
				int step = 0;
				ArbitraryInteger dividend = o;
				ArbitraryInteger divisor = e;
				ModularMultiplier multiplier = new ModularMultiplier(o);
				// Each pass divides the previous divisor by the previous remainder, as in Euclid's
				// algorithm, until the remainder reaches zero.
				while (ModExpHelper.NotEquals(divisor, 0u))
				{
					// A coefficient needs the quotient from two divisions back, so the first two
					// passes only collect quotients.
					if (step > 1)
					{
						ArbitraryInteger next = multiplier.Subtract(coefficients[0], (ArbitraryInteger)ModExpHelper.Multiply(coefficients[1], quotients[0]));
						coefficients[0] = coefficients[1];
						coefficients[1] = next;
					}
					ArbitraryInteger[] divided = (ArbitraryInteger[])ModExpHelper.DivideBy(dividend, divisor);
					quotients[0] = quotients[1];
					quotients[1] = divided[0];
					remainders[0] = remainders[1];
					remainders[1] = divided[1];
					dividend = divisor;
					divisor = divided[1];
					step++;
				}
				// When the loop ends, the last nonzero remainder, which is the gcd, has shifted
				// into slot 0. Any value other than 1 means no inverse exists.
				if (remainders[0] != 1u)
				{
					throw new ArithmeticException(StringSource.ResourceLookup.Lookup(2350));
				}
				// Applies the coefficient recurrence one last time, since the loop exits before
				// using the final stored quotient. Subtraction goes through the multiplier built
				// from o.
				return multiplier.Subtract(coefficients[0], coefficients[1] * quotients[0]);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ModExpHelper()
			{
				BinaryCodec.ModExpHelper.InitializeRuntime();
				BinaryCodec.ModExpHelper.InitializeInstance(this);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			static ModExpHelper()
			{
				BinaryCodec.ModExpHelper.InitializeStatics();
			}

			/// <summary>
			/// Releases the big integer's resources through its own Release method.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void CloseItem(object o)
			{
				((BinaryCodec.ArbitraryInteger)o).Release();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsTrue()
			{
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsFalse()
			{
				return false;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ShiftLeft(object o, int count)
			{
				return (BinaryCodec.ArbitraryInteger)o << count;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ShiftRight(object o, int count)
			{
				return (BinaryCodec.ArbitraryInteger)o >> count;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool EqualsValue(object value, uint other)
			{
				return (BinaryCodec.ArbitraryInteger)value == other;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static uint Remainder(object value, uint divisor)
			{
				return (BinaryCodec.ArbitraryInteger)value % divisor;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object FromUInt(uint value)
			{
				return (BinaryCodec.ArbitraryInteger)value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static uint InverseOfWord(object e, uint divisor)
			{
				return BinaryCodec.ModExpHelper.ModInverseOfWord((BinaryCodec.ArbitraryInteger)e, divisor);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object FromInt(int value)
			{
				return (BinaryCodec.ArbitraryInteger)value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object Multiply(object op, object op2)
			{
				return (BinaryCodec.ArbitraryInteger)op * (BinaryCodec.ArbitraryInteger)op2;
			}

			/// <summary>
			/// Returns an array with the quotient at index 0 and the remainder at index 1, the
			/// layout ModInverse reads.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object DivideBy(object value, object divisor)
			{
				return BinaryCodec.ModExpHelper.DivideWithRemainder((BinaryCodec.ArbitraryInteger)value, (BinaryCodec.ArbitraryInteger)divisor);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool NotEquals(object value, uint other)
			{
				return (BinaryCodec.ArbitraryInteger)value != other;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void InitializeRuntime()
			{
				StartupHelpers.StartupGuard.WarmUp();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void InitializeStatics()
			{
				Startup.Guard.RunStaticInit();
			}
		}
	}
}
