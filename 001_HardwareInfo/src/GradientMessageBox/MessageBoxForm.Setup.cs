using System.Runtime.CompilerServices;

namespace GradientMessageBox
{
    internal partial class MessageBoxForm
    {
        /// <summary>
        /// Runs the shared runtime initializer; the form argument is never used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PrepareForm(object form)
        {
            RuntimeSetup.Initializer.Initialize();
        }
    }
}
