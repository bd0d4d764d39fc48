// Stand-in for the ARM licence-protection module (namespace ARM), an outside licence server that can't be had:
// the kinds of data the activation windows ask it for. The one kind they ask is the machine data of the request
// code, named IWD_PRODUCTID in one window and passed as (IWhichData)201 in the others.
namespace ARM
{
    public enum IWhichData
    {
        IWD_PRODUCTID = 201
    }
}
