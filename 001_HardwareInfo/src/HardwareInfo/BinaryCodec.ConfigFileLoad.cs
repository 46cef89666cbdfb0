/*
 * Reads a packed configuration, from a file path or a byte array, into this ConfigFile. Each entry
 * point copies the raw bytes into a MemoryStream, passes it to Unpack with a new BinaryCodec,
 * copies the result into a second stream rewound to position 0, and wraps that in a DataReader for
 * LoadLicense, which fills the instance's fields. The file-based loaders then pass each non-empty
 * path-like field through ResolvePath with the source path. ParseEncrypted adds a verified form
 * that checks an RSA signature over an embedded Base64 payload with the owner's key, and TryParse
 * and ReadFileSecure wrap it so that any exception resets the key cache.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace HardwareInfo
{
    internal sealed partial class BinaryCodec
    {
        internal sealed partial class ConfigFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void LoadFromFile(string path)
            {
                FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                SetPosition(fileStream, 0L);
                // The buffer is sized from the stream length so that one Read covers the whole
                // file; for example, a 2048-byte file gives a 2048-byte array filled from offset
                // 0.
                byte[] fileData = new byte[GetStreamLength(fileStream)];
                fileStream.Read(fileData, 0, fileData.Length);
                fileStream.Close();
                MemoryStream packedStream = new MemoryStream();
                WriteToStream(packedStream, fileData, 0, fileData.Length);
                BinaryCodec codec = new BinaryCodec();
                byte[] unpacked = (byte[])Unpack(codec, packedStream, true);
                MemoryStream unpackedStream = new MemoryStream(unpacked.Length);
                // The position is reset to 0 after the write so that DataReader starts at the
                // first unpacked byte; without the second rewind it would start at the end of the
                // data.
                SetPosition(unpackedStream, 0L);
                WriteToStream(unpackedStream, unpacked, 0, unpacked.Length);
                SetPosition(unpackedStream, 0L);
                DataReader reader = new DataReader(unpackedStream);
                unpackedStream.Close();
                LoadLicense(reader);
                // LoadLicense must run first, because it supplies these values; each field is only
                // rewritten when non-empty, so an absent value stays empty and is never passed to
                // ResolvePath.
                if (GetLength(Footer2) > 0)
                    Footer2 = ResolvePath(path, Footer2);
                if (GetLength(Prefix) > 0)
                    Prefix = ResolvePath(path, Prefix);
                if (GetLength(Separator) > 0)
                    Separator = ResolvePath(path, Separator);
                if (GetLength(Body) > 0)
                    Body = ResolvePath(path, Body);
                if (GetLength(Header) > 0)
                    Header = ResolvePath(path, Header);
                if (Culture.Length > 0)
                    Culture = ResolvePath(path, Culture);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void LoadFromBytes(byte[] data)
            {
                MemoryStream packedStream = new MemoryStream();
                WriteToStream(packedStream, data, 0, data.Length);
                BinaryCodec codec = new BinaryCodec();
                byte[] unpacked = (byte[])Unpack(codec, packedStream, true);
                MemoryStream unpackedStream = new MemoryStream(unpacked.Length);
                unpackedStream.Position = 0L;
                WriteToStream(unpackedStream, unpacked, 0, unpacked.Length);
                SetPosition(unpackedStream, 0L);
                DataReader reader = new DataReader(unpackedStream);
                // The same unpack-and-load steps as LoadFromFile, for bytes in memory; no paths are
                // resolved.
                unpackedStream.Close();
                LoadLicense(reader);
            }

            /// <summary>
            /// With verify true, data is a packed document holding a signed section. With verify
            /// false, data is itself the packed license and is loaded directly.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ParseEncrypted(byte[] data, bool verify, ConfigFile owner)
            {
                if (verify)
                {
                    MemoryStream packedStream = new MemoryStream();
                    WriteToStream(packedStream, data, 0, data.Length);
                    BinaryCodec codec = new BinaryCodec();
                    byte[] unpacked = (byte[])Unpack(codec, packedStream, true);
                    MemoryStream unpackedStream = new MemoryStream(unpacked.Length);
                    SetPosition(unpackedStream, 0L);
                    WriteToStream(unpackedStream, unpacked, 0, unpacked.Length);
                    unpackedStream.Position = 0L;
                    DataReader reader = new DataReader(unpackedStream);
                    unpackedStream.Close();
                    // The section name and its two value keys come from LookupString by id and are
                    // cast as each call needs.
                    InfoSection section = (InfoSection)FindSection(ReadDocument(reader), LookupString(12142));
                    // The payload value is Base64-decoded, while the signature value goes through
                    // DecodeSignature before both are checked.
                    byte[] payload = Convert.FromBase64String(section.GetValue((string)LookupString(12190)));
                    byte[] signature = (byte[])DecodeSignature(section.GetValue((string)LookupString(12220)));
                    // Verification uses the RSA provider from the owner's Cache, not from this
                    // instance's Cache.
                    if (VerifySignature(owner.Cache.GetRsaProvider(), payload, signature))
                    {
                        // On success the inner payload is parsed again with verify false, which
                        // takes the plain branch below and loads it with LoadLicense.
                        ParseEncrypted(payload, false, owner);
                    }
                    else
                    {
                        // On failure nothing is loaded; this instance's existing provider, if any,
                        // is released through ReleaseKey before Cache is replaced with a new
                        // AsymmetricKeyHolder.
                        if (Cache != null && Cache.GetRsaProvider() != null)
                            ReleaseKey(Cache.GetRsaProvider());
                        Cache = new AsymmetricKeyHolder();
                    }
                    // After a successful recursive call has set IsLoaded to false, this line sets
                    // it to the outer verify value, true.
                    IsLoaded = verify;
                    return;
                }

                MemoryStream plainStream = new MemoryStream();
                WriteToStream(plainStream, data, 0, data.Length);
                BinaryCodec plainCodec = new BinaryCodec();
                byte[] plain = (byte[])Unpack(plainCodec, plainStream, true);
                MemoryStream resultStream = new MemoryStream(plain.Length);
                SetPosition(resultStream, 0L);
                WriteToStream(resultStream, plain, 0, plain.Length);
                SetPosition(resultStream, 0L);
                DataReader resultReader = new DataReader(resultStream);
                resultStream.Close();
                LoadLicense(resultReader);
                IsLoaded = verify;
            }

            /// <summary>
            /// The same unpack steps as the loaders, but the DataReader is returned over a
            /// still-open stream and no fields are loaded.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public DataReader DecompressReader(byte[] data)
            {
                MemoryStream packedStream = new MemoryStream();
                WriteToStream(packedStream, data, 0, data.Length);
                BinaryCodec codec = new BinaryCodec();
                byte[] unpacked = (byte[])Unpack(codec, packedStream, true);
                MemoryStream unpackedStream = new MemoryStream(unpacked.Length);
                unpackedStream.Position = 0L;
                unpackedStream.Write(unpacked, 0, unpacked.Length);
                unpackedStream.Position = 0L;
                DataReader reader = new DataReader(unpackedStream);
                return reader;
            }

            /// <summary>
            /// Opening and reading the file happen inside the try, so a missing file and a failed
            /// parse both end in the catch, which swallows the exception.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ReadFileSecure(
              string path,
              bool verify,
              ConfigFile owner)
            {
                byte[] fileData;
                try
                {
                    FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                    SetPosition(fileStream, 0L);
                    fileData = new byte[GetStreamLength(fileStream)];
                    ReadFromStream(fileStream, fileData, 0, fileData.Length);
                    fileStream.Close();
                    ParseEncrypted(fileData, verify, owner);
                }
                catch
                {
                    // The cache reset matches the failed-verification branch in ParseEncrypted:
                    // release the current provider when present, then install a new
                    // AsymmetricKeyHolder.
                    if (Cache != null && Cache.GetRsaProvider() != null)
                        ReleaseKey(Cache.GetRsaProvider());
                    Cache = new AsymmetricKeyHolder();
                }
            }

            /// <summary>
            /// The in-memory counterpart of ReadFileSecure, with the same catch-all reset of Cache.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void TryParse(
              byte[] data,
              bool verify,
              ConfigFile owner)
            {
                try
                {
                    ParseEncrypted(data, verify, owner);
                }
                catch
                {
                    if (Cache != null && Cache.GetRsaProvider() != null)
                        ReleaseKey(Cache.GetRsaProvider());
                    Cache = new AsymmetricKeyHolder();
                }
            }

            /// <summary>
            /// Reads the whole file into a length-sized buffer and hands it to DecompressReader;
            /// exceptions are not caught here and reach the caller.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public DataReader ReadFile(string path)
            {
                FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                SetPosition(fileStream, 0L);
                byte[] fileData = new byte[GetStreamLength(fileStream)];
                ReadFromStream(fileStream, fileData, 0, fileData.Length);
                fileStream.Close();
                return DecompressReader(fileData);
            }

            /// <summary>
            /// The DataReader is built from the path directly with no Unpack step; afterwards the
            /// same non-empty ResolvePath rule as LoadFromFile is applied to each field.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ParseSettings(string path)
            {
                LoadLicense(new DataReader(path));
                if (Footer2.Length > 0)
                    Footer2 = ResolvePath(path, Footer2);
                if (GetLength(Prefix) > 0)
                    Prefix = ResolvePath(path, Prefix);
                if (GetLength(Separator) > 0)
                    Separator = ResolvePath(path, Separator);
                if (Body.Length > 0)
                    Body = ResolvePath(path, Body);
                if (GetLength(Header) > 0)
                    Header = ResolvePath(path, Header);
                if (GetLength(Culture) > 0)
                    Culture = ResolvePath(path, Culture);
            }

            /// <summary>
            /// Forwards the id to StringSource.ResourceLookup.Lookup and returns the result as
            /// object; callers cast it, as ParseEncrypted does when it needs a string key.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object LookupString(int id)
            {
                return StringSource.ResourceLookup.Lookup(id);
            }
        }
    }
}
