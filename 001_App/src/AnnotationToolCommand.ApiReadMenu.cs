/*
 * Builds a menu of three item commands and hands it with this command's BindingSources and
 * CaseTextSource to SortedObservableList.GetOrCreate. The first and third items call ReadApiData
 * and ReadModelWhenConnected. The middle item reads through the API inline, using shared static
 * state on WinMain.
 */
using System;
using System.Collections;
using PrilaFens;

internal sealed partial class AnnotationToolCommand : EntityBase
{
    public SortedObservableList<ArgumentInfo> BuildMenu2()
    {
        return SortedObservableList<ArgumentInfo>.GetOrCreate(
            new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994732920)), StringDecoder.GetString(994732845), StringDecoder.GetString(994732845), StringDecoder.GetString(994818859), null),
            BindingSources,
            true,
            CaseTextSource,
            false,
            false,
            default(ViewMode),
            new ItemCommand[]
            {
                new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994732852)), StringDecoder.GetString(994733032), string.Empty, string.Empty, null),
                    new Action<IEnumerable>(ReadApiData), StringDecoder.GetString(994774351), null, string.Empty),

                new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994733041)), StringDecoder.GetString(994732970), string.Empty, string.Empty, null),
                    new Action<IEnumerable>(b =>
                    {
                        // Without a connection, the read is skipped and ReportAPI is called
                        // instead.
                        if (!WinMain.IsConnectedEtabs)
                        {
                            WinMain.winMainThis.ReportAPI();
                            return;
                        }

                        // isInAPICalc is set to true only for the duration of the Read_F2k_API
                        // call, so other code can check it while the read runs.
                        WinMain.isInAPICalc = true;

                        // The call gets false, the 2020 model object held on WinMain and a default
                        // BuildPass.
                        WinMain.winMainThis.Read_F2k_API(false, WinMain.etabs_cSapModel2020, default(BuildPass));

                        WinMain.isInAPICalc = false;
                    }), StringDecoder.GetString(994774351), null, string.Empty),

                new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994732616)), StringDecoder.GetString(994732669), string.Empty, string.Empty, null),
                    new Action<IEnumerable>(ReadModelWhenConnected), StringDecoder.GetString(994774351), null, string.Empty)
            },
            null,
            null,
            null,
            false);
    }
}
