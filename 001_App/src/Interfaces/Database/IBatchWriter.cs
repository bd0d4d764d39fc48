/*
 * Declares a writer interface whose GetChildren returns writers of the same type, so writers can
 * nest.
 */
namespace Interfaces.Database
{
    internal interface IBatchWriter
    {
        IBatchWriter[] GetChildren();
        void Write(ReportBuilder p0, string p1, bool p2, BuildContext p3, int p4);
    }

    internal interface IInfoProvider
    {
        BinderBase GetInfo();
    }
}
