// Stand-in for the code protector's runtime hooks (outside code, not part of the product). The real
// runtime prepares the protected module; here each hook lets the product's code run and does nothing
// more, and the token resolver reads the protector's token table from its stand-in below.
// The token table maps each token the product names to the type its callers cast it to: 33554499 is BinaryCodec.AddressTableHeader.
using System;
using System.Collections.Generic;

namespace RuntimeSetup
{
    internal static class Initializer
    {
        internal static void Initialize()
        {
        }
    }
}

namespace ModuleSetup
{
    internal static class TypeInit
    {
        internal static void RunStaticInit()
        {
        }
    }
}

namespace Startup
{
    internal static class Guard
    {
        internal static void RunStaticInit()
        {
        }
    }
}

namespace StartupHelpers
{
    internal static class StartupGuard
    {
        internal static void WarmUp()
        {
        }
    }
}

namespace MetadataResolution
{
    internal static class MetadataTokenResolver
    {
        private static readonly Dictionary<int, Type> tokenTable = new Dictionary<int, Type>
        {
            { 33554499, typeof(HardwareInfo.BinaryCodec.AddressTableHeader) },
        };

        internal static RuntimeTypeHandle GetTypeHandleFromToken(int token)
        {
            return tokenTable[token].TypeHandle;
        }
    }
}
