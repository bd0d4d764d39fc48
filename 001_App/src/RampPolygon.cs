/// <summary>
/// Holds a ramp polygon's section handler, floor cover and left and right edge conditions, and both
/// edges start as Fixed. Each property setter raises change notification only when the value
/// changes: edges are compared with != and the other two by reference. Setting the floor cover or
/// section also copies its name into a shared scenario command's title or name text before
/// notifying, so that text follows the latest assignment.
/// </summary>
internal sealed class RampPolygon : ItemBase
{
    internal RequestHandlerBase secRamp;
    internal ArgSet floorCover;
    internal EndConditionType rampEdgeLeft;
    internal EndConditionType rampEdgeRight;

    internal RampPolygon(RequestHandlerBase secRamp, ArgSet floorCover, BuildingLevel level)
        : base(true, true)
    {
        this.secRamp = secRamp;
        this.floorCover = floorCover;
        this.rampEdgeLeft = new EndConditionType(EndConditionKind.Fixed);
        this.rampEdgeRight = new EndConditionType(EndConditionKind.Fixed);
    }

    public EndConditionType RampEdgeLeft
    {
        get
        {
            return rampEdgeLeft;
        }
        set
        {
            // The comparison uses !=, so whether an equal but distinct EndConditionType triggers
            // notification depends on how that type defines the operator.
            if (rampEdgeLeft != value)
            {
                rampEdgeLeft = value;
                OnPropertyChanged(StringDecoder.GetString(994776857));
            }
        }
    }

    public EndConditionType RampEdgeRight
    {
        get
        {
            return rampEdgeRight;
        }
        set
        {
            if (rampEdgeRight != value)
            {
                rampEdgeRight = value;
                OnPropertyChanged(StringDecoder.GetString(994776874));
            }
        }
    }

    public ArgSet FloorCover
    {
        get
        {
            return floorCover;
        }
        set
        {
            // Because the comparison is by reference, assigning an equal but different instance
            // still rewrites the shared title text and notifies.
            if (!ReferenceEquals(floorCover, value))
            {
                floorCover = value;
                BuildingDB.Commands.Scenarios.ComEleRampPoly.RampPolyTitleText = value.ReadName();
                OnPropertyChanged(StringDecoder.GetString(994776921));
            }
        }
    }

    public RequestHandlerBase SecRamp
    {
        get
        {
            return secRamp;
        }
        set
        {
            if (!ReferenceEquals(secRamp, value))
            {
                secRamp = value;
                BuildingDB.Commands.Scenarios.ComEleRampPoly.RampPolyNameText = value.GetName();
                OnPropertyChanged(StringDecoder.GetString(994776886));
            }
        }
    }
}
