namespace Dialogs
{
    /// <summary>
    /// The source of one key's value on a host: a literal, a path through other keys or a
    /// calculation. TryEvaluate computes the value for the host it is asked for.
    /// </summary>
    internal interface IValueSource
    {
        string Name { get; }

        bool TryEvaluate(ICalcerHost host, out object value);

        /// <summary>True when the value is computed (it cannot be typed over).</summary>
        bool IsReadOnly();
    }
}
