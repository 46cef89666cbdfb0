/*
 * Reads hardware-related values through WMI and caches each one in static fields of the partial
 * class, so each query runs at most once per process. Every method checks its own ready flag, runs
 * its query on the first call, stores the result (or a fallback when it fails) and afterwards
 * returns the cached string. The two adapter methods work in two passes: a first query picks
 * candidate objects and collects a key from each, then objects from a second query are matched on
 * that key to find a value. Query text and property names come by number from GetString and
 * StringSource.ResourceLookup.Lookup.
 */
using System;
using System.Collections;
using System.Management;
using System.Runtime.CompilerServices;

namespace HardwareInfo
{
	internal sealed partial class BinaryCodec
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryAdapterValue()
		{
			if (adapterValueReady)
			{
				return adapterValue;
			}
			// Marks the cache as filled before querying, so an exception or an empty outcome is
			// never retried; later calls get whatever this call stored.
			adapterValueReady = true;
			try
			{
				ArrayList MACAddressList = new ArrayList();
				ManagementObjectSearcher searcher = new ManagementObjectSearcher((string)GetString(1192));
				foreach (ManagementObject queryObj in searcher.Get())
				{
					// Objects lacking either the key property or the kind property are skipped and
					// contribute nothing to the second pass.
					if (queryObj[(string)GetString(1254)] == null || queryObj[(string)GetString(1140)] == null)
					{
						continue;
					}
					string kind = queryObj[(string)GetString(1140)].ToString();
					if (kind == StringSource.ResourceLookup.Lookup(1170) || kind == (string)GetString(1180))
					{
						continue;
					}
					object flag = queryObj[(string)GetString(1096)];
					if (flag != null && flag.ToString() == (string)GetString(1274))
					{
						continue;
					}
					object value = queryObj[(string)GetString(1308)];
					if (value != null && value.ToString().Trim() != string.Empty && value.ToString()[0] != '\u001f')
					{
						adapterValue = value.ToString().Trim();
						return adapterValue;
					}
					// Only objects without a usable value reach this point; their key is queued
					// for lookup in the second query.
					MACAddressList.Add(queryObj[(string)GetString(1254)].ToString());
				}
				searcher = new ManagementObjectSearcher(StringSource.ResourceLookup.Lookup(1336));
				ManagementObjectCollection nicCollection = searcher.Get();
				// The outer loop follows first-pass order, so the earliest queued key with a
				// usable match wins.
				foreach (string macAddress in MACAddressList)
				{
					foreach (ManagementObject nic in nicCollection)
					{
						if (nic[(string)GetString(1406)] == null || nic[(string)GetString(1406)].ToString() != macAddress)
						{
							continue;
						}
						if (nic[StringSource.ResourceLookup.Lookup(1308)] == null)
						{
							continue;
						}
						object nicValue = nic[(string)GetString(1308)];
						if (nicValue == null || nicValue.ToString() == string.Empty || nicValue.ToString()[0] == '\u001f')
						{
							break;
						}
						// Unlike the first pass, a value found here also has a substring removed
						// after trimming.
						adapterValue = nicValue.ToString().Trim().Replace((string)GetString(320), "");
						return adapterValue;
					}
				}
			}
			catch
			{
				adapterValue = "";
			}
			// Reaching here after the loops caches "" as well, so later calls also return "".
			adapterValue = "";
			return adapterValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetCachedMachineId()
		{
			if (!machineIdReady)
			{
				// Set before the call, so a throwing GetSettingsValue is not retried and its
				// fallback stays cached.
				machineIdReady = true;
				try
				{
					machineId = (string)GetSettingsValue();
				}
				catch
				{
					machineId = (string)GetString(1416);
				}
			}
			return machineId;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryAdapterValueByAddress()
		{
			// Same two-pass scheme as QueryAdapterValue, but adapters are not filtered by the
			// extra flag and the first pass never returns a value directly.
			if (adapterValueByAddressReady)
			{
				return adapterValueByAddress;
			}
			adapterValueByAddressReady = true;
			try
			{
				ArrayList searcher1info = new ArrayList();
				ManagementObjectSearcher searcher1 = new ManagementObjectSearcher(StringSource.ResourceLookup.Lookup(1192));
				foreach (ManagementObject queryObj in searcher1.Get())
				{
					if (queryObj[(string)GetString(1254)] == null || queryObj[(string)GetString(1140)] == null)
					{
						continue;
					}
					string kind = queryObj[(string)GetString(1140)].ToString();
					if (kind == (string)GetString(1170) || kind == (string)GetString(1180))
					{
						continue;
					}
					searcher1info.Add(queryObj[(string)GetString(1254)].ToString());
				}
				ManagementObjectCollection nicCollection = new ManagementObjectSearcher((string)GetString(1336)).Get();
				foreach (string pnpAddress in searcher1info)
				{
					foreach (ManagementObject nic in nicCollection)
					{
						if (nic[(string)GetString(1406)] == null || nic[(string)GetString(1406)].ToString() != pnpAddress)
						{
							continue;
						}
						if (nic[(string)GetString(1308)] == null)
						{
							continue;
						}
						object nicValue = nic[(string)GetString(1308)];
						if (nicValue == null || nicValue.ToString() == string.Empty || nicValue.ToString()[0] == '\u001f')
						{
							break;
						}
						// The value is only trimmed here, with no substring removed as in
						// QueryAdapterValue.
						adapterValueByAddress = nicValue.ToString().Trim();
						return adapterValueByAddress;
					}
				}
			}
			catch
			{
				adapterValueByAddress = "";
			}
			adapterValueByAddress = "";
			return adapterValueByAddress;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryFirstDiskName()
		{
			if (!firstDiskNameReady)
			{
				try
				{
					string disk_name = string.Empty;
					ManagementClass oMClass = new ManagementClass((string)GetString(908));
					foreach (ManagementObject obMObj in oMClass.GetInstances())
					{
						if (disk_name != string.Empty)
						{
							continue;
						}
						try
						{
							// A missing property or a null Value throws here; the inner catch
							// swallows it and the loop moves on to the next instance.
							disk_name = obMObj.Properties[(string)GetString(964)].Value.ToString();
							if (disk_name.Length != 0)
							{
								break;
							}
							disk_name = string.Empty;
						}
						catch
						{
						}
					}
					firstDiskName = disk_name;
				}
				catch
				{
				}
				// Set after the try, so even when the class query itself throws, the method stops
				// querying and returns "" from then on.
				firstDiskNameReady = true;
			}
			// Null and empty are both normalised to "" before returning.
			if (!string.IsNullOrEmpty(firstDiskName))
			{
				return firstDiskName;
			}
			firstDiskName = "";
			return firstDiskName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryFirstBoardSerial()
		{
			if (!firstBoardSerialReady)
			{
				string text = string.Empty;
				try
				{
					if (text == string.Empty)
					{
						ManagementClass oMClass = new ManagementClass((string)GetString(1450));
						foreach (ManagementObject obMObj in oMClass.GetInstances())
						{
							if (text != string.Empty)
							{
								continue;
							}
							try
							{
								// As with the disk name, a missing or null property throws here
								// and the instance is skipped.
								string serial = obMObj.Properties[(string)GetString(1308)].Value.ToString();
								text = serial;
								if (text.Length != 0)
								{
									break;
								}
								text = string.Empty;
							}
							catch
							{
							}
						}
					}
				}
				catch
				{
				}
				firstBoardSerial = text;
				firstBoardSerialReady = true;
			}
			// firstBoardSerial is always assigned from text before this check, so it is non-null
			// here.
			if (firstBoardSerial != string.Empty)
			{
				return firstBoardSerial;
			}
			firstBoardSerial = "";
			return firstBoardSerial;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryBiosVersion()
		{
			if (!biosVersionReady)
			{
				try
				{
					string disk_name = string.Empty;
					ManagementClass oMClass = new ManagementClass((string)GetString(1492));
					ManagementObjectCollection oCollection = oMClass.GetInstances();
					foreach (ManagementObject obMObj in oCollection)
					{
						// Stops at the first instance that yielded a non-empty version.
						if (!(disk_name == string.Empty))
						{
							break;
						}
						try
						{
							// An instance counts only when its flag property is the boolean true
							// and its value property is present; a non-boolean flag makes the cast
							// throw, which the catch below absorbs.
							if (obMObj[(string)GetString(1562)] != null && (bool)obMObj[(string)GetString(1562)] && obMObj[(string)GetString(1584)] != null)
							{
								disk_name = obMObj[(string)GetString(1584)].ToString();
								// If the value becomes empty after the removal, the loop keeps
								// looking at later instances.
								disk_name = disk_name.Replace((string)GetString(1608), "");
							}
						}
						catch
						{
						}
					}
					biosVersion = disk_name;
				}
				catch
				{
				}
				biosVersionReady = true;
			}
			if (!string.IsNullOrEmpty(biosVersion))
			{
				return biosVersion;
			}
			biosVersion = "";
			return biosVersion;
		}
	}
}
