using System;
using System.Collections;
using System.Management;
using System.Runtime.CompilerServices;

namespace HardwareInfo
{
	internal sealed partial class BinaryCodec
	{
		/// <summary>
		/// Returns the first usable value found for a non-excluded adapter, or "" if none. Only the
		/// first call queries; later calls return the cache.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryDriveSerialNumber()
		{
			if (CachedReady3)
			{
				return CachedText3;
			}
			// The ready flag is set before querying, so a failure or empty result is never retried
			// on later calls.
			CachedReady3 = true;
			try
			{
				ArrayList MACAddressList = new ArrayList();
				ManagementObjectSearcher searcher = new ManagementObjectSearcher((string)GetString(1192));
				foreach (ManagementObject queryObj in searcher.Get())
				{
					if (queryObj[(string)GetString(1254)] == null || queryObj[(string)GetString(1140)] == null)
					{
						continue;
					}
					string kind = queryObj[(string)GetString(1140)].ToString();
					// Adapters of these two kinds are skipped entirely, neither used directly nor
					// kept for the second pass.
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
					// A value that is blank after trimming, or that starts with the unit-separator
					// character U+001F, is treated as unusable; the adapter's address is then kept
					// for the lookup below.
					if (value != null && value.ToString().Trim() != string.Empty && value.ToString()[0] != '\u001f')
					{
						CachedText3 = value.ToString().Trim();
						return CachedText3;
					}
					// Addresses are tried in the order the first query returned them.
					MACAddressList.Add(queryObj[(string)GetString(1254)].ToString());
				}
				searcher = new ManagementObjectSearcher(StringSource.ResourceLookup.Lookup(1336));
				ManagementObjectCollection nicCollection = searcher.Get();
				foreach (string macAddress in MACAddressList)
				{
					// The second query's collection is enumerated once per saved address.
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
							// An unusable value for a matching entry abandons this address and
							// moves on to the next one.
							break;
						}
						CachedText3 = nicValue.ToString().Trim().Replace((string)GetString(320), "");
						return CachedText3;
					}
				}
			}
			catch
			{
				// On any failure the cached text is "", and the empty result is final because the
				// ready flag is already set.
				CachedText3 = "";
			}
			// Reaching here after the loops caches "" as well, so later calls also return "".
			CachedText3 = "";
			return CachedText3;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetCachedMachineId()
		{
			// A failing settings read caches the fallback string instead, so the read is attempted
			// only once.
			if (!CachedReady4)
			{
				CachedReady4 = true;
				try
				{
					CachedText4 = (string)GetSettingsValue();
				}
				catch
				{
					CachedText4 = (string)GetString(1416);
				}
			}
			return CachedText4;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryDiskIdentifiers()
		{
			// Same two-pass scheme as the drive serial query, but adapters are not filtered by the
			// extra flag and the first pass never returns a value directly.
			if (CachedReady5)
			{
				return CachedText5;
			}
			CachedReady5 = true;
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
						CachedText5 = nicValue.ToString().Trim();
						return CachedText5;
					}
				}
			}
			catch
			{
				CachedText5 = "";
			}
			CachedText5 = "";
			return CachedText5;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryFirstAdapterValue()
		{
			// The ready flag is set after the query, so it is still set when the query throws and
			// the cache keeps its prior contents.
			if (!CachedReady6)
			{
				try
				{
					string disk_name = string.Empty;
					ManagementClass oMClass = new ManagementClass((string)GetString(908));
					foreach (ManagementObject obMObj in oMClass.GetInstances())
					{
						// Once a value is found the loop breaks, so this skip only matters after
						// an empty value was reset.
						if (disk_name != string.Empty)
						{
							continue;
						}
						try
						{
							// A null property value throws here and is swallowed, moving on to the
							// next instance.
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
					CachedText6 = disk_name;
				}
				catch
				{
				}
				CachedReady6 = true;
			}
			// A null cache fails this test and is normalised to "" below.
			if (!string.IsNullOrEmpty(CachedText6))
			{
				return CachedText6;
			}
			CachedText6 = "";
			return CachedText6;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryFirstBoardSerial()
		{
			if (!CachedReady7)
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
				CachedText7 = text;
				CachedReady7 = true;
			}
			if (CachedText7 != string.Empty)
			{
				return CachedText7;
			}
			CachedText7 = "";
			return CachedText7;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryBiosVersion()
		{
			if (!CachedReady8)
			{
				try
				{
					string disk_name = string.Empty;
					ManagementClass oMClass = new ManagementClass((string)GetString(1492));
					ManagementObjectCollection oCollection = oMClass.GetInstances();
					foreach (ManagementObject obMObj in oCollection)
					{
						if (!(disk_name == string.Empty))
						{
							break;
						}
						try
						{
							// Only instances whose flag property is true supply the value; the
							// first such non-null value ends the loop.
							if (obMObj[(string)GetString(1562)] != null && (bool)obMObj[(string)GetString(1562)] && obMObj[(string)GetString(1584)] != null)
							{
								disk_name = obMObj[(string)GetString(1584)].ToString();
								disk_name = disk_name.Replace((string)GetString(1608), "");
							}
						}
						catch
						{
						}
					}
					CachedText8 = disk_name;
				}
				catch
				{
				}
				CachedReady8 = true;
			}
			if (!string.IsNullOrEmpty(CachedText8))
			{
				return CachedText8;
			}
			CachedText8 = "";
			return CachedText8;
		}
	}
}
