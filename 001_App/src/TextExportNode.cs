/*
 * Turns the labels of one frame plan item into a single string. ResolveValues finds the
 * FramePlanItem whose primary key is the same reference as the NodeMerger passed in. It then
 * collects that item's NamedItems from the node's Markers, entries and styledLabels, and joins
 * each item's label in the scope chosen at construction. Breakdown items are flattened into their
 * children, recursively in TekrarlananEksenUzakliklariniSil. FindValue always returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq; 


[Serializable]
internal sealed class TextExportNode : NodeBase
{
    /// <summary>
    /// Set at construction: true picks Scope2.Primary labels, false picks Scope2.Secondary.
    /// </summary>
    private bool usePrimaryScope;
    internal TextExportNode(
        ItemRegistry eitabs, List<NodeBase> ecustomProperties,
        string iinfo, Action mmethod, Action<NodeBase> pbuttonMethod,
        Action<NodeBase, bool, ChangeArgs> rvalueMethod,
        bool sisArrival, Action<NodeBase> xdeleteMethod, bool yuptadeytalanoktalari = true)
        : base(eitabs, ecustomProperties, iinfo, mmethod, pbuttonMethod, rvalueMethod, sisArrival, xdeleteMethod)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(995008240));
        usePrimaryScope = yuptadeytalanoktalari;
    }

    internal override object FindValue(string binfo, RegionBuilder2 ecustomNode)
    {
        return null;
    }
    protected override IEnumerable<object> ResolveValues(ViewDisplayState icommand, object uprotectedReactor, RegionBuilder2 qnode, object ysender, bool zinit)
    {
        string rhibritNokta;
        // If uprotectedReactor is null or of another type, the result is an empty array.
        NodeMerger iCommandystTx = uprotectedReactor as NodeMerger;

        if (iCommandystTx != null)
        {
            FramePlanItem[] _frameler = ItemSource.GetVertices(qnode);
            // The object casts make this a reference comparison, so only the same instance
            // matches. With no match, the empty array is returned.
            var _frameNesnesi = _frameler
                .Where(ys => (object)ys.GetPrimaryKey() == iCommandystTx)
                .FirstOrDefault();

            if (_frameNesnesi != null)
            {
                rhibritNokta = string.Empty;

                // Each of the three collections is filtered to this frame's key, and a Breakdown
                // is expanded one level into its children here. Deeper levels are expanded by the
                // helper.
                var _uzaklar = qnode.Markers
                    .Where(ys => (object)ys.Item1.GetPrimaryKey() == (object)_frameNesnesi.GetPrimaryKey())
                    .SelectMany(ys => (ys.Item7 is Breakdown _parcalar) ? _parcalar.GetChildren().Cast<NamedItem>().ToArray() : new[] { ys.Item7 })
                    .ToArray();

                var _kayitlar = qnode.GetEntries(_frameNesnesi)
                    .SelectMany(ys => (ys.Rest.Item4 is Breakdown _parcalar) ? _parcalar.GetChildren().Cast<NamedItem>().ToArray() : new[] { ys.Rest.Item4 })
                    .ToArray();

                var _benzerIliskisizSonuclar = qnode.styledLabels
                    .Where(dy => (object)dy.Item1.GetPrimaryKey() == (object)_frameNesnesi.GetPrimaryKey())
                    .SelectMany(dy => (dy.Rest.Item1 is Breakdown _parcalar) ? _parcalar.GetChildren().Cast<NamedItem>().ToArray() : new[] { dy.Rest.Item1 })
                    .ToArray();

                // Items keep this order: markers, then entries, then styled labels.
                var _birlesikHepsi = _uzaklar.Concat(_kayitlar).Concat(_benzerIliskisizSonuclar).ToArray();

                if (!usePrimaryScope)
                {
                    foreach (var _kesisim in _birlesikHepsi)
                    {
                        // The string decoded from 994830606 goes between items but not before the
                        // first, so items A and B give A, that string, B. If the first item's text
                        // is empty, rhibritNokta stays empty and the next item also gets no
                        // leading string.
                        rhibritNokta += (rhibritNokta == string.Empty ? string.Empty : StringDecoder.GetString(994830606)) + TekrarlananEksenUzakliklariniSil(_kesisim, usePrimaryScope ? Scope2.Primary : Scope2.Secondary);
                    }
                }
                else
                {
                    foreach (var _kesisim in _birlesikHepsi)
                    {
                        rhibritNokta += (rhibritNokta == string.Empty ? string.Empty : StringDecoder.GetString(994830606)) + TekrarlananEksenUzakliklariniSil(_kesisim, usePrimaryScope ? Scope2.Primary : Scope2.Secondary);
                    }
                }

                // Exactly one string is returned when a frame matches; it is empty if the frame
                // has no items.
                return new object[] { rhibritNokta };
            }
        }
        return new object[0];
    }
    private string TekrarlananEksenUzakliklariniSil(NamedItem _kesisim, Scope2 uBirim)
    {
        string rmetin = string.Empty;
        // A null item contributes an empty string.
        if (_kesisim == null) return rmetin;
        if (_kesisim is Breakdown isKayitVarmi)
        {
            // Children's texts are appended back to back, with no string placed between them.
            foreach (NamedItem x in isKayitVarmi.GetChildren()) rmetin += TekrarlananEksenUzakliklariniSil(x, uBirim);
        }
        else rmetin += (rmetin == string.Empty ? string.Empty : StringDecoder.GetString(994830606)) + _kesisim.GetLabel(uBirim);
        return rmetin;
    }
}
