/*
 * Reads the connected model through the API for the Annotation pass, or calls ReportAPI and
 * returns when no connection exists.
 */
using System.Collections;
using PrilaFens;

internal sealed partial class AnnotationToolCommand : EntityBase
{
	private void ReadModelWhenConnected(IEnumerable b)
    {
        if (!WinMain.IsConnectedSap)
        {
            WinMain.winMainThis.ReportAPI();
            return;
        }
        // isInAPICalc is set just before the read and cleared once it returns.
        WinMain.isInAPICalc = true;
        WinMain.winMainThis.Read_F2k_API(false, WinMain.sap_cSapModel2020, BuildPass.Annotation);
        WinMain.isInAPICalc = false;
    }
}
