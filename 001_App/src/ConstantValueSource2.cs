/*
 * Wraps a fixed object as a value source: evaluation ignores the host, always succeeds and hands
 * back the stored object, and IsReadOnly reports false.
 */
using Dialogs;

internal sealed class ConstantValueSource2 : IValueSource
{
    private object value;

    internal ConstantValueSource2(object vd)
    {
        value = vd;
    }

    string IValueSource.Name => StringDecoder.GetString(994995711);

    bool IValueSource.TryEvaluate(ICalcerHost type, out object converterValue)
    {
        converterValue = value;
        return true;
    }

    bool IValueSource.IsReadOnly()
    {
        return false;
    }
}
