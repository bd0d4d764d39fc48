// Stand-in for the Teigha (Open Design Alliance) DWG/DXF engine, a paid native library that no registry serves.
// Start and end of the engine (Teigha.Runtime): nothing native to load, so both only keep count.
namespace Teigha.Runtime
{
    public static class Services
    {
        private static int started;

        public static void odInitialize() => started++;

        public static void odUninitialize()
        {
            if (started > 0)
                started--;
        }
    }
}
