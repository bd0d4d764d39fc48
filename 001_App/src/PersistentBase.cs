using System;
using System.Runtime.Serialization;


[Serializable]
internal abstract partial class PersistentBase : BeamLoad
{


    /// <summary>
    /// Forwards the three arguments to BeamLoad and always passes true as the fourth.
    /// </summary>
    internal PersistentBase(CalcerNode b, AnnotationToolCommand e, string i) : base(b, e, i, true)
    {
    }

    [OnDeserialized]
    private void AfterDeserialized(StreamingContext b)
    {
    }

    protected override void SaveState(System.Collections.Generic.Dictionary<object, CalcerInterop.IPropertyItem> b)
    {
        // Adds nothing of its own to the dictionary beyond what the base call writes.
        base.SaveState(b);

    }

}
