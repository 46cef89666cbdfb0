using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace HardwareInfo
{
	internal sealed partial class BinaryCodec
	{
		internal sealed partial class ConfigFile
		{
			/// <summary>
			/// Starts with an empty key holder, attribute table and options document, and empty entry
			/// paths, so a new instance can be built and loaded into.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ConfigFile()
			{
				RuntimeSetup.Initializer.Initialize();
				Cache = new AsymmetricKeyHolder();
				Attributes = new Hashtable();
				Options = new DataReader();
				Footer2 = Prefix = Separator = Body = Header = Culture = "";
			}

			/// <summary>
			/// BuildDocument's document; compact leaves out the entries whose value is empty, and
			/// withHeader puts Header as one document comment line before the section.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public DataReader Build(bool compact, bool withHeader)
			{
				DataReader document = BuildDocument();
				InfoSection section = document.Elements[StringSource.ResourceLookup.Lookup(12018)];
				if (compact)
				{
					foreach (string name in section.GetEntryNames())
					{
						if (string.IsNullOrEmpty(section.GetValue(name)))
						{
							section.RemoveEntry(name);
						}
					}
				}
				if (withHeader)
				{
					DataReader.AddComment(document.entries, Header);
				}
				return document;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetPosition(object stream, long position)
			{
				((Stream)stream).Position = position;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static long GetStreamLength(object stream)
			{
				return ((Stream)stream).Length;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void WriteToStream(object stream, byte[] data, int offset, int count)
			{
				((Stream)stream).Write(data, offset, count);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int ReadFromStream(object stream, byte[] data, int offset, int count)
			{
				return ((Stream)stream).Read(data, offset, count);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetLength(object text)
			{
				return ((string)text).Length;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ReadDocument(object reader)
			{
				return ((DataReader)reader).Elements;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object FindSection(object elements, object name)
			{
				return ((ElementCollection)elements)[(string)name];
			}

			/// <summary>
			/// Base64 text; no bytes at all encode as "".
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static string EncodeBytes(byte[] data)
			{
				return data == null ? "" : Convert.ToBase64String(data);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object DecodeSignature(object text)
			{
				return Convert.FromBase64String((string)text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool VerifySignature(object rsa, byte[] data, byte[] signature)
			{
				return AsymmetricKeyHolder.VerifyData(rsa, data, signature);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ReleaseKey(object rsa)
			{
				((AsymmetricAlgorithm)rsa).Clear();
			}
		}
	}
}
