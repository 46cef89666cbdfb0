using System;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using HardwareInfo;
using Xunit;
using static TableText;

public class CrcAndRsaTests
{
    /// <summary>
    /// Crc32Helper keeps static state, so each check runs in a new domain where nothing is seeded
    /// yet. The result travels back through the domain's "result" data. The domain is unloaded even
    /// when the action throws.
    /// </summary>
    private static object InFreshDomain(CrossAppDomainDelegate action)
    {
        AppDomain domain = AppDomain.CreateDomain("crc", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            domain.DoCallBack(action);
            return domain.GetData("result");
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }

    [Fact]
    public void Crc32GivesTheStandardChecksum()
    {
        // Other tests in this process may have seeded the table, so it is reset to the default
        // first.
        BinaryCodec.Crc32Helper.ResetToDefault();
        // These are the bytes of the standard CRC-32 check value 0xCBF43926 for "123456789",
        // lowest byte first.
        byte[] check = { 0x26, 0x39, 0xF4, 0xCB };
        Assert.Equal(check, BinaryCodec.Crc32Helper.ComputeCrc32(Encoding.ASCII.GetBytes("123456789")));
        Assert.Equal(check, BinaryCodec.Crc32Helper.ComputeAsciiCrc32("123456789"));
        Assert.Equal(string.Concat(check.Select(b => b.ToString(L(996)))), BinaryCodec.Crc32Helper.FormatCrcHex("123456789"));
        // Empty input gives four zero bytes rather than an error.
        Assert.Equal(new byte[4], BinaryCodec.Crc32Helper.ComputeCrc32(new byte[0]));
    }

    [Fact]
    public void Crc32TableIsBuiltOnceFromTheFirstSeedAndIsNeededFirst()
    {
        // Computing before any seed or table exists throws InvalidOperationException.
        Assert.Equal(typeof(InvalidOperationException).Name, InFreshDomain(() =>
        {
            try
            {
                BinaryCodec.Crc32Helper.ComputeCrc32(new byte[1]);
            }
            catch (Exception error)
            {
                AppDomain.CurrentDomain.SetData("result", error.GetType().Name);
            }
        }));
        // The first seed fixes the table. SeedFromInt(-1) gives all 32 bits set, and the later
        // long does not replace it.
        Assert.Equal(uint.MaxValue, InFreshDomain(() =>
        {
            BinaryCodec.Crc32Helper.SeedFromInt(-1);
            BinaryCodec.Crc32Helper.InitializeTableFromLong(0x100000005L);
            AppDomain.CurrentDomain.SetData("result", BinaryCodec.Crc32Helper.Polynomial);
        }));
        // With no earlier seed, only the low 32 bits of 0x100000005 are used, which gives a
        // polynomial of 5.
        Assert.Equal(5u, InFreshDomain(() =>
        {
            BinaryCodec.Crc32Helper.InitializeTableFromLong(0x100000005L);
            AppDomain.CurrentDomain.SetData("result", BinaryCodec.Crc32Helper.Polynomial);
        }));
    }

    [Fact]
    public void ArbitraryIntegerArithmetic()
    {
        // Input is big-endian and leading zero bytes are dropped. Data stores 32-bit words low
        // word first: 0x02030405, then 0x01.
        BinaryCodec.ArbitraryInteger value = new BinaryCodec.ArbitraryInteger(new byte[] { 0, 0, 1, 2, 3, 4, 5 });
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, value.GetBytes());
        Assert.Equal(new uint[] { 0x02030405, 0x01 }, value.Data);
        Assert.Equal(2, value.DataLength);
        Assert.Equal(new byte[] { 2, 4, 6, 8, 10 }, (value << 1).GetBytes());
        // Shifting right by 16 bits drops the last two bytes, 4 and 5.
        Assert.Equal(new byte[] { 1, 2, 3 }, (value >> 16).GetBytes());
        Assert.Equal(new byte[] { 3, 6, 9, 12, 15 }, (value * 3).GetBytes());
        Assert.Equal((uint)(0x0102030405L % 1000), value % 1000u);
        Assert.True(value >= (BinaryCodec.ArbitraryInteger)0x02030405u);
        Assert.False((BinaryCodec.ArbitraryInteger)7u >= value);
        Assert.True((BinaryCodec.ArbitraryInteger)7u == 7u && (BinaryCodec.ArbitraryInteger)7u != 8u);
        // After Release the value compares equal to zero.
        value.Release();
        Assert.True(value == 0u);
    }

    [Fact]
    public void ModInverseGivesTheModularInverse()
    {
        // ModExpHelper is a non-public nested type, so it is reached by reflection. The
        // TargetInvocationException is unwrapped so that Assert.Throws sees the
        // ArithmeticException itself.
        Type helper = typeof(BinaryCodec).GetNestedType("ModExpHelper", BindingFlags.NonPublic);
        Func<BinaryCodec.ArbitraryInteger, BinaryCodec.ArbitraryInteger, BinaryCodec.ArbitraryInteger> inverse = (e, o) =>
        {
            try
            {
                return (BinaryCodec.ArbitraryInteger)helper.GetMethod("ModInverse").Invoke(null, new object[] { e, o });
            }
            catch (TargetInvocationException error)
            {
                throw error.InnerException;
            }
        };
        // 3 × 5 = 15, which is 1 mod 7.
        Assert.True(inverse(3u, 7u) == 5u);
        // 2^61 − 1 spans two 32-bit words. BigInteger.ToByteArray is little-endian, so the bytes
        // are reversed for the big-endian constructor.
        BigInteger modulus = BigInteger.Pow(2, 61) - 1;
        BinaryCodec.ArbitraryInteger wide = new BinaryCodec.ArbitraryInteger(modulus.ToByteArray().Reverse().ToArray());
        Assert.Equal(BigInteger.One, inverse(65537u, wide).Number * 65537 % modulus);
        // gcd(6, 9) is 3, and 2 shares a factor with 2^40, so neither pair has an inverse.
        Assert.Throws<ArithmeticException>(() => inverse(6u, 9u));
        Assert.Throws<ArithmeticException>(() => inverse(2u, (BinaryCodec.ArbitraryInteger)1u << 40));
    }

    [Fact]
    public void ManagedRsaTransformsVerifiesAndRefuses()
    {
        RSACryptoServiceProvider pair = new RSACryptoServiceProvider(1024);
        BinaryCodec.ManagedRsa rsa = new BinaryCodec.ManagedRsa();
        rsa.ImportParameters(pair.ExportParameters(true));
        RSAParameters exported = rsa.ExportParameters(true);
        // The exported modulus drops the leading zero bytes the platform export may carry.
        Assert.Equal(pair.ExportParameters(true).Modulus.SkipWhile(b => b == 0), exported.Modulus);
        Assert.Null(rsa.ExportParameters(false).D);

        // The block is 128 bytes to match the 1024-bit key. Its nonzero bytes keep it below the
        // modulus.
        byte[] block = new byte[128];
        block[5] = 42;
        block[127] = 1;
        Assert.Equal(block, rsa.PublicKeyTransform(rsa.PrivateKeyTransform(block)));
        // A block one byte short is refused.
        Assert.Throws<ArgumentException>(() => rsa.PublicKeyTransform(new byte[127]));
        // All 0xFF bytes exceed any 1024-bit modulus, so the block is refused.
        Assert.Throws<ArgumentException>(() => rsa.PrivateKeyTransform(Enumerable.Repeat((byte)0xFF, 128).ToArray()));

        byte[] data = Encoding.ASCII.GetBytes("licence");
        // The platform signs with SHA-1 and the managed class must verify that signature.
        byte[] signature = pair.SignData(data, new SHA1CryptoServiceProvider());
        Assert.True(rsa.VerifyData(data, signature));
        signature[10] ^= 1;
        Assert.False(rsa.VerifyData(data, signature));
        // An empty signature returns false instead of throwing.
        Assert.False(rsa.VerifyData(data, new byte[0]));

        BinaryCodec.ManagedRsa publicOnly = new BinaryCodec.ManagedRsa();
        publicOnly.ImportParameters(rsa.ExportParameters(false));
        Assert.Throws<ArgumentException>(() => publicOnly.PrivateKeyTransform(block));
        Assert.Throws<ArgumentException>(() => publicOnly.FromXmlString("<key>text</key>"));
    }

    [Fact]
    public void KeyHolderStartsWithNoKeyAndGeneratesFreshKeys()
    {
        BinaryCodec.AsymmetricKeyHolder holder = new BinaryCodec.AsymmetricKeyHolder();
        Assert.Empty(holder.ExportKey());
        // A holder with no key answers false rather than throwing.
        Assert.False(holder.GetRsaProvider().VerifyData(new byte[1], new byte[128]));
        Assert.NotEqual(holder.GenerateKey(), holder.GenerateKey());
        // Two bytes written with the table's format import as a two-byte key.
        holder.ImportKey(((byte)9).ToString(L(1632)) + ((byte)250).ToString(L(1632)));
        Assert.Equal(2, holder.KeyData.Length);
    }
}
