using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace HardwareInfo
{
	internal sealed partial class BinaryCodec
	{
		private static bool adapterValueReady, machineIdReady, adapterValueByAddressReady, firstDiskNameReady, firstBoardSerialReady, biosVersionReady;
		private static bool processorIdReady, computerNameReady, compositeKeyReady, environmentValueReady, hostValueReady, boardSerialReady;
		private static string adapterValue, machineId, adapterValueByAddress, firstDiskName, firstBoardSerial, biosVersion;
		private static string processorId, computerName, compositeKey, environmentValue, hostValue, boardSerial;

		/// <summary>
		/// Packs the stream's bytes. The stream may already be closed by the writer that filled it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] EncryptStream(MemoryStream stream, bool optimal)
		{
			byte[] data = stream.ToArray();
			MemoryStream packed = new MemoryStream();
			using (GZipStream zip = new GZipStream(packed, optimal ? CompressionLevel.Optimal : CompressionLevel.Fastest))
			{
				zip.Write(data, 0, data.Length);
			}
			return packed.ToArray();
		}

		/// <summary>
		/// Unpacks the whole stream from its start, whatever its position.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] DecryptStream(MemoryStream stream, bool leaveOpen)
		{
			MemoryStream plain = new MemoryStream();
			stream.Position = 0L;
			using (GZipStream zip = new GZipStream(stream, CompressionMode.Decompress, leaveOpen))
			{
				zip.CopyTo(plain);
			}
			return plain.ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object Unpack(object codec, object stream, bool leaveOpen)
		{
			return ((BinaryCodec)codec).DecryptStream((MemoryStream)stream, leaveOpen);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object BuildHexFingerprint(bool first, bool second, bool third, bool fourth)
		{
			return ChecksumText(ReadMachinePart() + ReadSources(first, second, third, fourth));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object BuildSegmentedString(bool first, bool second, bool third, bool fourth)
		{
			return JoinSegments((string)BuildHexFingerprint(first, second, third, fourth));
		}

		/// <summary>
		/// One group for the machine part, then one for each flag that is set, in flag order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object BuildOptionalSegments(bool first, bool second, bool third, bool fourth)
		{
			string machine = ReadMachinePart();
			string result = ChecksumText(machine).Substring(0, 4);
			bool[] flags = new bool[] { first, second, third, fourth };
			for (int index = 0; index < flags.Length; index++)
			{
				if (flags[index])
				{
					result += "-" + ChecksumText(machine + ReadSource(index)).Substring(0, 4);
				}
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object BuildKeyPrimary(bool first, bool second, bool third, bool fourth)
		{
			return JoinSegments(ChecksumText(ReadMachinePart() + ReadComputerName() + ReadSources(first, second, third, fourth)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object BuildKeySecondary(bool first, bool second, bool third, bool fourth)
		{
			return JoinSegments(ChecksumText(ReadMachinePart() + ReadCompositeKey() + ReadSources(first, second, third, fourth)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadMachinePart()
		{
			return GetCachedMachineId() + ReadEnvironmentValue();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadSources(bool first, bool second, bool third, bool fourth)
		{
			return (first ? ReadSource(0) : "") + (second ? ReadSource(1) : "") + (third ? ReadSource(2) : "") + (fourth ? ReadSource(3) : "");
		}

		/// <summary>
		/// 0 is the processor, 1 the board, 2 the network and 3 the disk.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadSource(int index)
		{
			switch (index)
			{
			case 0:
				return ReadProcessorId() + QueryBiosVersion();
			case 1:
				return ReadBoardSerial() + QueryFirstBoardSerial() + QueryWmiSerial() + QueryFirstWmiValue();
			case 2:
				return (string)ColorConverter.GetPhysicalAddress() + string.Concat(AdapterInfoReader.GetAdapterAddresses()) + (string)ColorConverter.GetAdapterValue() + (string)ColorConverter.GetAdapterValueByAddress();
			default:
				return (string)ColorConverter.GetFirstDiskName() + (string)ColorConverter.GetDeviceName();
			}
		}

		/// <summary>
		/// The CRC-32 of the text's ASCII bytes as hex digits; the default table is built first if no
		/// table exists yet.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ChecksumText(string text)
		{
			if (!Crc32Helper.IsInitialized())
			{
				Crc32Helper.ResetToDefault();
			}
			return (string)ColorConverter.EncodeBytesToText(ColorConverter.ComputeAsciiCrc32(text));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string JoinSegments(string hex)
		{
			string result = hex.Substring(0, 4);
			for (int index = 4; index < hex.Length; index += 4)
			{
				result += "-" + hex.Substring(index, Math.Min(4, hex.Length - index));
			}
			return result;
		}

		/// <summary>
		/// The name of the first ready fixed drive with its volume label, or "" when none can be read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryDeviceName()
		{
			try
			{
				foreach (DriveInfo drive in DriveInfo.GetDrives())
				{
					if (drive.DriveType == DriveType.Fixed && drive.IsReady)
					{
						return drive.Name + drive.VolumeLabel;
					}
				}
			}
			catch
			{
			}
			return "";
		}

		/// <summary>
		/// Clears every cached query, so the next calls query again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ResetCore()
		{
			adapterValueReady = machineIdReady = adapterValueByAddressReady = firstDiskNameReady = firstBoardSerialReady = biosVersionReady = false;
			processorIdReady = computerNameReady = compositeKeyReady = environmentValueReady = hostValueReady = boardSerialReady = false;
			adapterValue = machineId = adapterValueByAddress = firstDiskName = firstBoardSerial = biosVersion = null;
			processorId = computerName = compositeKey = environmentValue = hostValue = boardSerial = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetString(int id)
		{
			return StringSource.ResourceLookup.Lookup(id);
		}

		/// <summary>
		/// The machine's domain setting; it throws where none can be read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSettingsValue()
		{
			return Environment.UserDomainName;
		}

		/// <summary>
		/// The processor identifier stored in the registry, or null when it is not stored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetRegistryValue()
		{
			return Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\CentralProcessor\0", "Identifier", null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CombineValues(object first, object second, object third)
		{
			return string.Concat((string)first, (string)second, (string)third);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetUserValue()
		{
			return Environment.UserName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetMachineValue()
		{
			return Environment.MachineName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetEnvironmentValue()
		{
			return Environment.OSVersion.VersionString;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetHostValue()
		{
			return System.Net.Dns.GetHostName();
		}

		/// <summary>
		/// The start of the Win32 adapter-info record, up to the hardware address.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		internal struct AddressTableHeader
		{
			public IntPtr Next;
			public int ComboIndex;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string AdapterName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string Description;
			public uint AddressLength;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] Address;
		}

		internal sealed partial class LicenseLimits
		{
			internal enum ExportContext
			{
				Trial_Days
			}
		}
	}
}
