using System.Collections.Generic;

/// <summary>
/// An item that sorts among its siblings: its rank and its children in rank order. The member
/// names are the ones its implementers and callers use.
/// </summary>
internal interface IRankable
{
    int GetRank();

    List<IRankable> GetSortedItems();
}
