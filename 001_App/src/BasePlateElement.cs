/// <summary>
/// A serializable scene object that ties a building element to one plan point, holding a placement
/// locator for X, Y and level plus five numeric values: origin X, Y, Z and slopes X and Y. The
/// constructor seeds the values and binds the object. Each Calculate variant derives a new plan
/// position from the locator, asks the target building element to create a plate there with this
/// plate's origin values, and then copies all five values onto the result through MergeFrom.
/// MergeFrom passes each value on either through its filter context or as a plain literal.
/// </summary>
[System.Serializable]
internal sealed class BasePlateElement : SceneObject
{
    private readonly PlacementCalcer locator;
    
    internal BasePlateElement(BuildingElement owner, bool option, double positionX, double positionY, double extraValue, BuildingLevel level, CalcerContext context, double originX, double originY, double originZ, bool isLoading = false)
    : 
    base(owner.GetOwnedElements(), false, owner, context, true, false, isLoading, new Dialogs.ICalcerHost[1]
    {
        owner.GetCommand().GetBasePlateHost()
    })
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, "Building Link By");
        // Every Calculate variant reads X, Y and the cached head from this locator, GetChildren2
        // exposes it, and MatchesOther compares plates by it.
        locator = new PlacementCalcer(this, GetCommand(), null, positionX, positionY, level, 0, false, true, false, null, false, false, 0d);
        SetCalcerLiteral(OriginX, false, originX);
        SetCalcerLiteral(OriginY, false, originY);
        SetCalcerLiteral(OriginZ, false, originZ);
        // The constructor takes no slope arguments, so both slopes start at zero and only a later
        // edit or a MergeFrom changes them.
        SetCalcerLiteral(SlopeX, false, 0d);
        SetCalcerLiteral(SlopeY, false, 0d);
        // Runs last, after the label and all five values are set, and binds a one-element array
        // holding only this object.
        GetCommand().ApplyBindings(PrilaFens.WinMain.MBuilding, new SceneObject[1]
        {
            this
        });
    }
    
    /// <summary>
    /// Static keys for the per-object values, each registered against BasePlateElement under the
    /// same group text as the constructor's label; OriginZ alone uses Paired mode and Label uses
    /// Standard3.
    /// </summary>
    internal static readonly TypedValueNode OriginX = new TypedValueNode(typeof(BasePlateElement), new CalcerDescriptor(new ResourceKey(12, "Link X"), "pt", "mXG", "Building Link By", default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    
    internal static readonly TypedValueNode OriginY = new TypedValueNode(typeof(BasePlateElement), new CalcerDescriptor(new ResourceKey(12, "Link Y"), "o", "yAN", "Building Link By", default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    
    internal static readonly TypedValueNode OriginZ = new TypedValueNode(typeof(BasePlateElement), new CalcerDescriptor(new ResourceKey(12, "Link Z"), "Nc", "7mR", "Building Link By", default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Paired, null, null);
    
    internal static readonly TypedValueNode SlopeX = new TypedValueNode(typeof(BasePlateElement), new CalcerDescriptor(new ResourceKey(12, "Link DX"), "Vk", "C9N", "Building Link By", default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    
    internal static readonly TypedValueNode SlopeY = new TypedValueNode(typeof(BasePlateElement), new CalcerDescriptor(new ResourceKey(12, "Link DY"), "3O", "KCP", "Building Link By", default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
    
    internal static readonly TypedValueNode Label = new TypedValueNode(typeof(BasePlateElement), new CalcerDescriptor(new ResourceKey(12, "Analytical X"), "Nly", "Hfp", "Building Link By", default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard3, null, null);
    
    internal PlacementCalcer GetLocator()
    {
        return locator;
    }
    
    
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Collections.Generic.IEnumerable<object> GetChildren2()
    {
        // A new one-element array is built on each call, so the locator is the only child
        // reported.
        return new PlacementCalcer[1]
        {
            locator
        };
    }
    
    public override string ToString()
    {
        // The serial number is offset by int.MinValue, so a serial number equal to int.MinValue
        // prints as 0 and each step above it adds one.
        return "Building Planet Link " + (SerialNumber - int.MinValue).ToString() + ")";
    }
    
    internal override SceneObject Calculate(double offsetX, double offsetY, BuildingElement target)
    {
        // The new position is the locator position plus the offsets, e.g. a locator at (10, 4)
        // with offsets (2, -1) gives (12, 3); slopes are not passed here and reach the result only
        // through MergeFrom.
        BasePlateElement result = target.CreateBasePlate(locator.GetX() + offsetX, locator.GetY() + offsetY, locator.GetCachedHead(), GetValue(
            OriginX
        ), GetValue(
            OriginY
        ), GetValue(
            OriginZ
        ));
        
        // A null result means the target created nothing. The object cast forces a reference
        // check, so no merge runs when the target hands back this same instance.
        if (result != null && (object)this != result)
        {
            MergeFrom(result);
        }
        return result;
    }
    
    internal override SceneObject CalculateAt(devDept.Geometry.Point2D point, double amount, BuildingElement target)
    {
        BasePlateElement result = null;
        // The new position comes from AnnotationToolCommand.OffsetPoint, given the locator
        // position, the given point and the amount.
        devDept.Geometry.Point2D moved = AnnotationToolCommand.OffsetPoint(locator.GetX(), locator.GetY(), point, amount);
        
        result = target.CreateBasePlate(moved.X, moved.Y, locator.GetCachedHead(), 
        GetValue(
            OriginX
        ), GetValue(
            OriginY
        ), GetValue(
            OriginZ
        ));
        
        if (result != null && (object)this != result)
        {
            MergeFrom(result);
        }
        return result;
    }
    
    internal override SceneObject CalculateOnSegment(devDept.Geometry.Segment2D segment, BuildingElement target)
    {
        BasePlateElement result = null;
        // The new plate sits where AnnotationToolCommand.ProjectOntoSegment puts the locator
        // position on the given segment.
        devDept.Geometry.Point2D projected = AnnotationToolCommand.ProjectOntoSegment(locator.GetX(), locator.GetY(), segment);
        
        result = target.CreateBasePlate(projected.X, projected.Y, locator.GetCachedHead(), 
        GetValue(
            OriginX
        ), GetValue(
            OriginY
        ), GetValue(
            OriginZ
        ));
        
        if (result != null && (object)this != result)
        {
            MergeFrom(result);
        }
        return result;
    }
    
    internal override void MergeFrom(SceneObject other)
    {
        if (other == null)
        {
            // A null other returns at once, before the base merge.
            return;
        }
        // The base merge runs for any non-null object; the type check below then stops the
        // plate-specific copying for anything that is not a BasePlateElement.
        base.MergeFrom(other);
        if (!(other is BasePlateElement))
        {
            return;
        }
        // Each of the five values follows the same rule: if FindValue returns a context for the
        // key, that context writes itself to the other object; otherwise the current value is set
        // there as a literal.
        FilterContext originXContext = FindValue(OriginX);
        
        if (originXContext != null)
        {
            originXContext.WriteTo(other, OriginX);
        }
        else
        {
            // Declared dynamic, so the SetCalcerLiteral overload is chosen at run time from the
            // actual value type.
            dynamic originXValue = GetValue(
                OriginX
            );
            
            other.SetCalcerLiteral(
            OriginX
            , false, originXValue);
        }
        FilterContext originYContext = FindValue(OriginY);
        
        if (originYContext != null)
        {
            originYContext.WriteTo(other, OriginY);
        }
        else
        {
            dynamic originYValue = GetValue(
                OriginY
            );
            
            other.SetCalcerLiteral(
            OriginY
            , false, originYValue);
        }
        FilterContext originZContext = FindValue(OriginZ);
        
        if (originZContext != null)
        {
            originZContext.WriteTo(other, OriginZ);
        }
        else
        {
            dynamic originZValue = GetValue(
                OriginZ
            );
            
            other.SetCalcerLiteral(
            OriginZ
            , false, originZValue);
        }
        FilterContext slopeXContext = FindValue(SlopeX);
        
        if (slopeXContext != null)
        {
            slopeXContext.WriteTo(other, SlopeX);
        }
        else
        {
            dynamic slopeXValue = GetValue(
                SlopeX
            );
            
            other.SetCalcerLiteral(
            SlopeX
            , false, slopeXValue);
        }
        FilterContext slopeYContext = FindValue(SlopeY);
        
        if (slopeYContext != null)
        {
            slopeYContext.WriteTo(other, SlopeY);
        }
        else
        {
            dynamic slopeYValue = GetValue(
                SlopeY
            );
            
            other.SetCalcerLiteral(
            SlopeY
            , false, slopeYValue);
        }
    }
    
    protected override void CollectState(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> items)
    {
        // Adds property rows in a fixed order: origin X, Y and Z, then slope X and Y.
        AddPropertyItem(CreateOriginXItem());
        AddPropertyItem(CreateOriginYItem());
        AddPropertyItem(CreateOriginZItem());
        AddPropertyItem(CreateSlopeXItem());
        AddPropertyItem(CreateSlopeYItem());
    }
    
    internal DoublePropertyItem CreateOriginXItem()
    {
        // Each Create method differs only in its key, passed twice and paired with this object,
        // the property context and a spinner button.
        return DoublePropertyItem.GetOrCreate(OriginX, OriginX, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Spinner, null, false, null);
    }
    
    internal DoublePropertyItem CreateOriginYItem()
    {
        return DoublePropertyItem.GetOrCreate(OriginY, OriginY, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Spinner, null, false, null);
    }
    
    internal DoublePropertyItem CreateOriginZItem()
    {
        return DoublePropertyItem.GetOrCreate(OriginZ, OriginZ, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Spinner, null, false, null);
    }
    
    internal DoublePropertyItem CreateSlopeXItem()
    {
        return DoublePropertyItem.GetOrCreate(SlopeX, SlopeX, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Spinner, null, false, null);
    }
    
    internal DoublePropertyItem CreateSlopeYItem()
    {
        return DoublePropertyItem.GetOrCreate(SlopeY, SlopeY, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Spinner, null, false, null);
    }
    
    internal override bool MatchesOther(SceneObject other)
    {
        // A null or non-plate object fails the cast and gives false.
        BasePlateElement link = other as BasePlateElement;
        // Only the locator geometry is compared, so two plates with different origin or slope
        // values still match.
        return link != null && locator.IsSameGeometry(link.locator);
    }
    
    /// <summary>
    /// Left empty, so build options change nothing on this object.
    /// </summary>
    internal override void ApplyContext(BuildOptions options)
    {
    }
}
