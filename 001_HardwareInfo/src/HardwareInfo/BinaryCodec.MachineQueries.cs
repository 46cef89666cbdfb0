/*
 * Lazily reads strings that identify the machine and caches each one in a static field guarded by
 * its own ready flag, so each lookup normally runs once per process. The processor id comes from a
 * registry helper, with a fallback to a WMI class query. The other WMI readers return the first
 * non-empty value of one property on the same class. ReadCompositeKey joins the user value, the
 * host value and the board serial, so calling it also fills the host and board caches.
 */
using System.Management;
using System.Runtime.CompilerServices;

namespace HardwareInfo
{
    internal sealed partial class BinaryCodec
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadProcessorId()
		{
			if (!processorIdReady)
			{
				try
				{
					string text = (string)GetRegistryValue();
					// The WMI fallback runs only when the registry value is empty. A null value
					// throws here and is caught by the outer catch, leaving processorId unchanged.
					if (text.Length == 0)
					{
						text = string.Empty;
						ManagementClass managementClass = new ManagementClass(StringSource.ResourceLookup.Lookup(1492));
						ManagementObjectCollection instances = managementClass.GetInstances();
						foreach (ManagementObject item in instances)
						{
							// Stops at the first instance that has already produced a non-empty
							// id.
							if (text != string.Empty)
							{
								break;
							}
							try
							{
								if (item[StringSource.ResourceLookup.Lookup(1562)] != null)
								{
									// An instance counts only if its boolean property is true and
									// its second property has text. That text is upper-cased and a
									// looked-up substring is removed. If the result is empty, the
									// loop goes on to the next instance.
									if ((bool)item[StringSource.ResourceLookup.Lookup(1562)]
										&& item[StringSource.ResourceLookup.Lookup(1584)] != null
										&& item[StringSource.ResourceLookup.Lookup(1584)].ToString().Length > 0)
									{
										text = item[StringSource.ResourceLookup.Lookup(1584)].ToString().ToUpper();
										text = text.Replace(StringSource.ResourceLookup.Lookup(1608), "");
									}
								}
							}
							catch
							{
							}
						}
					}
					processorId = text;
				}
				catch
				{
				}
				// The flag is set even when the lookup above threw, so a failure is never retried
				// and later calls return whatever processorId already held.
				processorIdReady = true;
			}
			return processorId;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadComputerName()
		{
			if (!computerNameReady)
			{
				try
				{
					// The same separator joins the parts here as in ReadCompositeKey. If the call
					// throws, computerName keeps its old value and the flag is still set.
					computerName = (string)CombineValues(GetUserValue(), StringSource.ResourceLookup.Lookup(990), GetMachineValue());
				}
				catch
				{
				}
				computerNameReady = true;
			}
			return computerName;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadCompositeKey()
		{
			if (!compositeKeyReady)
			{
				try
				{
				    // Five slots in order: user, separator, host, separator, board serial. For
				    // example, parts A, B and C with separator S give "ASBSC".
				    string[] array = new string[5];
					array[0] = (string)GetUserValue();
					array[1] = StringSource.ResourceLookup.Lookup(990);
					// This call and ReadBoardSerial fill their own caches as a side effect.
					array[2] = ReadHostValue();
					array[3] = StringSource.ResourceLookup.Lookup(990);
					array[4] = ReadBoardSerial();
					compositeKey = string.Concat(array);
				}
				catch
				{
				}
				compositeKeyReady = true;
			}
			return compositeKey;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadEnvironmentValue()
		{
			if (!environmentValueReady)
			{
				// There is no try here, so an exception propagates with the flag still false, and
				// the next call retries.
				environmentValue = (string)GetEnvironmentValue();
				environmentValueReady = true;
			}
			return environmentValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryFirstWmiValue()
		{
			try
			{
				string text = string.Empty;
				ManagementClass managementClass = new ManagementClass(StringSource.ResourceLookup.Lookup(860));
				ManagementObjectCollection instances = managementClass.GetInstances();
				foreach (ManagementObject item in instances)
				{
					try
					{
						PropertyData property = item.Properties[StringSource.ResourceLookup.Lookup(1614)];
						// The first non-empty value wins. An empty value is reset so that later
						// instances are still checked.
						if (property != null && property.Value != null && text == string.Empty)
						{
							text = property.Value.ToString();
							if (text.Length != 0)
							{
								break;
							}
							text = string.Empty;
						}
					}
					catch
					{
					}
				}
				// Nothing is cached, so every call queries WMI again. No matching property yields
				// an empty string.
				return text;
			}
			catch
			{
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadHostValue()
		{
			if (!hostValueReady)
			{
				// Like ReadEnvironmentValue, an exception leaves hostValueReady false.
				hostValue = (string)GetHostValue();
				hostValueReady = true;
			}
			return hostValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryWmiSerial()
		{
			try
			{
				string text = string.Empty;
				ManagementClass managementClass = new ManagementClass(StringSource.ResourceLookup.Lookup(860));
				ManagementObjectCollection instances = managementClass.GetInstances();
				foreach (ManagementObject item in instances)
				{
					try
					{
						if (text == string.Empty)
						{
							// Same class as QueryFirstWmiValue, read through a different property.
							PropertyData property = item.Properties[StringSource.ResourceLookup.Lookup(776)];
							if (property != null && property.Value != null)
							{
								text = property.Value.ToString();
								if (text.Length != 0)
								{
									break;
								}
								text = string.Empty;
							}
						}
					}
					catch
					{
					}
				}
				return text;
			}
			catch
			{
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadBoardSerial()
		{
			if (!boardSerialReady)
			{
				// QueryWmiBoardSerial catches its own failures, so the flag is always set, even
				// when an empty result is cached.
				boardSerial = QueryWmiBoardSerial();
				boardSerialReady = true;
			}
			return boardSerial;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryWmiBoardSerial()
		{
			try
			{
				string text = string.Empty;
				ManagementClass managementClass = new ManagementClass(StringSource.ResourceLookup.Lookup(860));
				ManagementObjectCollection instances = managementClass.GetInstances();
				foreach (ManagementObject item in instances)
				{
					try
					{
						if (text == string.Empty)
						{
							PropertyData property = item.Properties[StringSource.ResourceLookup.Lookup(1308)];
							if (property != null && property.Value != null)
							{
								text = property.Value.ToString();
								if (text.Length != 0)
								{
									break;
								}
								text = string.Empty;
							}
						}
					}
					catch
					{
					}
				}
				return text;
			}
			catch
			{
				return "";
			}
		}
    }
}
