// Stand-in for the code protector's runtime hooks (outside code, not part of the product). The real
// runtime prepares the protected module; here each hook lets the product's code run and does nothing
// more, and the token resolver resolves a metadata token in this module.
using System;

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
        internal static RuntimeTypeHandle GetTypeHandleFromToken(int token)
        {
            return typeof(MetadataTokenResolver).Module.ResolveType(token).TypeHandle;
        }
    }
}
