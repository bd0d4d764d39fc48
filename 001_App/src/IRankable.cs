using System.Collections.Generic;

/// <summary>
/// An item that sorts among its siblings: its rank and its children in rank order. The member
/// names are the ones its implementers and callers use.
/// </summary>
internal interface IRankable
{
    int __nb9884bd24845a6003cc15853();

    List<IRankable> __nd05b110e7cfc00ef46128866();
}
