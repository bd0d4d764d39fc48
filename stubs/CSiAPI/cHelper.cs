// Stand-in for the CSI API's entry points (CSiAPIv1.cHelper, Helper, cOAPI), through which 001_App attaches
// to a running ETABS, SAFE or SAP2000. Those host programs can't run here: attaching yields the stand-in
// model, one per program id, the same object on every attach.
using System.Collections.Generic;

namespace CSiAPIv1
{
    public interface cHelper
    {
        cOAPI GetObject(string typeName);
    }

    public class Helper : cHelper
    {
        private static readonly Dictionary<string, cOAPI> running = new Dictionary<string, cOAPI>();

        public cOAPI GetObject(string typeName)
        {
            lock (running)
            {
                if (!running.TryGetValue(typeName ?? string.Empty, out var api))
                    running[typeName ?? string.Empty] = api = new cOAPI();
                return api;
            }
        }
    }

    public class cOAPI
    {
        public cOAPI() : this(new cSapModel()) { }

        public cOAPI(cSapModel model)
        {
            SapModel = model;
        }

        public cSapModel SapModel { get; }
    }
}
