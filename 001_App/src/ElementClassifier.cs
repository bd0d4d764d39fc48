/*
 * Assigns each model element one structural-kind tag and maps a tag's text back to a tag.
 * ResolveValues checks the element's runtime type in a fixed order, and the first check that
 * matches decides the result, returned as a one-element array. For a few element types it first
 * finds a record in the region whose primary key is that same element object (vertices, measures,
 * hatches or leaders). It then reads the kind from a property of that record. Elements that match
 * nothing yield an empty array, and FindValue does the reverse lookup by comparing a name with
 * each known kind's text.
 */
using System.Linq;

[System.Serializable]
internal sealed class ElementClassifier : NodeBase
{
    internal ElementClassifier(ItemRegistry registry, System.Collections.Generic.List<NodeBase> children, string name, System.Action onRefresh, System.Action<NodeBase> onSelect, System.Action<NodeBase, bool, ChangeArgs> onChange, bool isExpanded, System.Action<NodeBase> onRemove)
        : base(registry, children, name, onRefresh, onSelect, onChange, isExpanded, onRemove)
    {
        // Context is set at construction from the numeric id 21 and a string obtained from
        // StringDecoder.
        Context = new ResourceKey(21, StringDecoder.GetString(994992943));
    }

    /// <summary>
    /// Scans every kind from ElementTag.GetAllKinds and returns the first whose ToString text
    /// equals name exactly, using ordinal, case-sensitive string equality. The region is not used;
    /// a name matching no kind gives null.
    /// </summary>
    internal override object FindValue(string name, RegionBuilder2 region)
    {
        var patternPoint = System.Linq.Enumerable.Where
        (
            ElementTag.GetAllKinds(),
            tag => tag.ToString() == name
        ).FirstOrDefault();

        if (patternPoint != null)
        {
            return patternPoint;
        }

        return null;
    }

    /// <summary>
    /// The checks run top to bottom and the first hit returns, so an element that is both an
    /// Annotation and ITagged is tagged Node. The state, context and refresh arguments are not read
    /// here.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<object> ResolveValues(ViewDisplayState state, object element, RegionBuilder2 region, object context, bool refresh)
    {
        if (element is Annotation)
        {
            return new object[] {
                new ElementTag(StructureKind.Node)
            };
        }

        if (element is ITagged)
        {
            return new object[] {
                new ElementTag(StructureKind.Stair)
            };
        }

        // A NodeMerger is classified by its vertex record in the region, not by its own type.
        var merger = element as NodeMerger;

        if (merger != null)
        {
            // Matches by reference identity of the primary key, not by Equals, and keeps only the
            // first such vertex.
            var frame = System.Linq.Enumerable.Where(ItemSource.GetVertices(region), item => ReferenceEquals(item.GetPrimaryKey(), merger)).FirstOrDefault();
            // If no vertex matches, the outer else is skipped entirely and control falls to the
            // empty array at the end.
            if (frame != null)
            {
                // Column is tested before brace, so a frame reporting both becomes Column; a frame
                // reporting neither becomes Beam.
                if (frame.IsColumn())
                {
                    return new object[] { new ElementTag(StructureKind.Column) };
                }

                if (frame.IsBrace())
                {
                    return new object[] { new ElementTag(StructureKind.Brace) };
                }

                return new object[] { new ElementTag(StructureKind.Beam) };
            }
        }
        else
        {
            if (element is ArcFrame)
            {
                return new object[] {
                    new ElementTag(StructureKind.FrameArc)
                };
            }

            if (element is ArcEntity)
            {
                return new object[] {
                    new ElementTag(StructureKind.WallStruct)
                };
            }

            // The flag read depends on the current UI mode, so the same wall can be tagged
            // differently in compact and normal views.
            if (element is OffsetKind offsetWall)
            {
                // The wall's pair of view-dependent flags, read as DynamicValue reads them on the
                // same wall (IsMirrored in compact mode, IsLocked otherwise; both set from the
                // wall's "locked" argument).
                if ((bool)offsetWall.GetValue(App.Views.UIChanger.IsCompact() ? OffsetKind.IsMirrored : OffsetKind.IsLocked))
                {
                    return new object[] {
                        new ElementTag(StructureKind.WallArchPartition)
                    };
                }

                // The flag was false, so this is the plain arch-wall kind rather than the
                // partition.
                return new object[] {
                    new ElementTag(StructureKind.WallArch)
                };
            }

            if (element is ColumnEntity)
            {
                return new object[] {
                    new ElementTag(StructureKind.Elevator)
                };
            }

            // An EntityRelation resolves through the region's measures: a mixed measure gives
            // Ramp, any other measure gives Floor, and no measure gives the empty array.
            var polyShape = element as EntityRelation;
            if (polyShape != null)
            {
                var areaSection = System.Linq.Enumerable.Where
                (
                    ItemSource.GetMeasures(region),
                    measure =>
                    {
                        return ReferenceEquals(measure.GetPrimaryKey(), polyShape);
                    }
                ).FirstOrDefault();

                if (areaSection != null)
                {
                    if (areaSection.IsMixed())
                    {
                        return new object[] {
                            new ElementTag(StructureKind.Ramp)
                        };
                    }

                    return new object[] {
                        new ElementTag(StructureKind.Floor)
                    };
                }
            }
            else
            {
                // Reached only for elements that are not EntityRelation. An IKindedElement is
                // looked up among the hatches, where an Origin.Direction of 0 gives DesignStripA
                // and any other value gives DesignStripB.
                var kindedElement = element as IKindedElement;
                if (kindedElement != null)
                {
                    var designStrip = System.Linq.Enumerable.Where
                    (
                        ItemSource.GetHatches(region),
                        sketch => ReferenceEquals(sketch.GetPrimaryKey(), kindedElement)
                    ).FirstOrDefault();

                    if (designStrip != null)
                    {
                        if (designStrip.Origin.Direction == 0)
                        {
                            return new object[] {
                                new ElementTag(StructureKind.DesignStripA)
                            };
                        }

                        return new object[] {
                            new ElementTag(StructureKind.DesignStripB)
                        };
                    }
                }
                else
                {
                    // Checked before FoundationElement, so an element of both types is tagged
                    // MatFoundation.
                    if (element is MatFoundationElement)
                    {
                        return new object[] {
                            new ElementTag(StructureKind.MatFoundation)
                        };
                    }

                    // Looked up among the leaders by primary-key identity: Layer.Direction 0 gives
                    // StripFoundationA, any other value gives StripFoundationB, and no leader
                    // gives the empty array.
                    var stripFoundationFinder = element as FoundationElement;
                    if (stripFoundationFinder != null)
                    {
                        var stripFoundation = System.Linq.Enumerable.Where
                        (
                            ItemSource.GetLeaders(region),
                            hatch =>
                            {
                                return ReferenceEquals(hatch.GetPrimaryKey(), stripFoundationFinder);
                            }
                        ).FirstOrDefault();

                        if (stripFoundation != null)
                        {
                            if (stripFoundation.Layer.Direction == 0)
                            {
                                return new object[] {
                                    new ElementTag(StructureKind.StripFoundationA)
                                };
                            }

                            return new object[] {
                                new ElementTag(StructureKind.StripFoundationB)
                            };
                        }
                    }
                    else
                    {
                        // These remaining checks run only when the element is neither
                        // EntityRelation, IKindedElement nor FoundationElement.
                        if (element is PileElement)
                        {
                            return new object[] {
                                new ElementTag(StructureKind.Pile)
                            };
                        }
                        if (element is BasePlateElement)
                        {
                            return new object[] {
                                new ElementTag(StructureKind.BasePlate)
                            };
                        }
                        if (element is PointSceneObject)
                        {
                            return new object[] {
                                new ElementTag(StructureKind.ShearReinforcement)
                            };
                        }
                        if (element is HatchEntity)
                        {
                            return new object[] {
                                new ElementTag(StructureKind.Soil)
                            };
                        }
                        // IPlaceholder shares the Ramp tag with a mixed-measure EntityRelation.
                        if (element is IPlaceholder)
                        {
                            return new object[] {
                                new ElementTag(StructureKind.Ramp)
                            };
                        }
                    }
                }
            }
        }

        // Returned for unknown types and for lookups that found no matching record.
        return new object[0];
    }
}
