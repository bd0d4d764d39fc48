/*
 * Models a story as a calculated node with an amount, a percent, an order and Next/Previous links
 * to neighbouring stories, and it owns a BuildingElement that is always put first among its
 * children. The constructor stores these values as literals, creates the owner element, then
 * builds a detail calcer and a total calcer whose Owner and Parent links resolve back through this
 * story, and finally registers the story in the command's source table. LoadChildren keeps the
 * children list in shape on later loads. The remaining methods walk the Next/Previous chain, sort
 * stories by Order and build the grid columns that expose these values.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows;

[Serializable()]
internal sealed partial class StoryInfo: CalcerBase {

    #region Constructors

    internal StoryInfo(CalcerNode parent, AnnotationToolCommand command, string name, double amount, Object tag, 
    CalcerNode container = null):
            base(parent, command, new CalcerInterop.ICalcerHost[]{command.GetPrimaryKey()})
        {
            // The command's primary key is kept as the source calcer and is also the only host
            // passed to the base constructor.
            this.sourceCalcer = command.GetPrimaryKey();
            this.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name);
            this.SetCalcerLiteral(AnnotationToolCommand.OwnerKey, true, command);
            this.SetCalcerLiteral(Amount, false, amount);
            this.SetCalcerLiteral(Category, false, null);
            if (tag != null) {
                this.SetCalcerLiteral(CalcerKeys2.TagKey, false, tag);
            }
            // When no container is given, the owner element is created in the command's
            // Containers.
            BuildingElement owner = new BuildingElement(container == null ? command.Containers : container, command, name, this.GetContext(), this);
            // Children starts as a one-element array holding the owner, which is the state
            // LoadChildren restores.
            this.SetCalcerLiteral(Children, false, new BuildingElement[] {owner});
            // Unlike Amount, Percent gets no literal here; its value node is bound through a
            // CalcBinding on the command.
            new CalcBinding(this.GetValueNode(Percent, false), Percent, this.GetCommand());
            // A new story starts with Order 0 and no neighbours, so GetDistanceTo returns 0 for
            // itself and 1000 for every other story until a caller links Previous and Next.
            this.SetCalcerLiteral(Order, false, 0);
            this.SetCalcerLiteral(Previous, false, null);
            this.SetCalcerLiteral(Next, false, null);
            this.SetCalcerLiteral(OwnerNode, false, owner);            
            // The detail calcer's Parent is this story. Its Owner is a link that follows Parent
            // and then Owner, so it resolves to the command stored under this story's OwnerKey.
            this.detailCalcer = new CalcerKeys2(this, this.GetContext());
            this.detailCalcer.SetCalcerLiteral(AnnotationToolCommand.ParentKey, true, this);
            this.detailCalcer.SetCalcerLink(AnnotationToolCommand.OwnerKey, true, string.Empty, new CalcerKey [] {
                AnnotationToolCommand.ParentKey, AnnotationToolCommand.OwnerKey});
            // The total calcer points at the detail calcer through SourceKey, and its Parent and
            // Owner links follow Source first, so they resolve to the same story and command. The
            // detail calcer has to exist before this step.
            this.totalCalcer = new CalcerKeys2(this, this.GetContext());
            this.totalCalcer.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995021430));
            this.totalCalcer.SetCalcerLiteral(AnnotationToolCommand.SourceKey, false, this.detailCalcer);
            this.totalCalcer.SetCalcerLink(AnnotationToolCommand.ParentKey, true, string.Empty, new CalcerKey [] {
                AnnotationToolCommand.SourceKey, AnnotationToolCommand.ParentKey});
            this.totalCalcer.SetCalcerLink(AnnotationToolCommand.OwnerKey, true, string.Empty, new CalcerKey [] {
                AnnotationToolCommand.SourceKey, AnnotationToolCommand.OwnerKey});
            // The story is added to the source table only after every literal and helper calcer is
            // set.
            this.GetCommand().GetSourceTable().DoAddValue(this);
        }

                /// <summary>
                /// Only the template's amount is copied. Container is left null, so the owner
                /// element goes into command.Containers.
                /// </summary>
                internal StoryInfo(CalcerNode parent, AnnotationToolCommand command, string name, StoryInfo template, Object tag): 
            this(parent, command, name, template.GetAmount(), tag) { }

    #endregion





    #region Attributes

    /// <summary>
    /// Amount and Percent are typed value nodes using Standard3. The other keys are plain
    /// CalcerKeys declared with the value type they hold.
    /// </summary>
    internal static readonly TypedValueNode Amount = new TypedValueNode(typeof(StoryInfo), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995021313)), StringDecoder.GetString(994776610), StringDecoder.GetString(994769512), StringDecoder.GetString(994620024), null), AnnotationToolCommand.Standard3, null, null);
    internal static readonly CalcerKey Order = new CalcerKey(typeof(StoryInfo), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995021370)), StringDecoder.GetString(994726398), StringDecoder.GetString(995021551), StringDecoder.GetString(994620024), null), typeof(int), null, false, false);
    internal static readonly TypedValueNode Percent = new TypedValueNode(typeof(StoryInfo), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995021554)), StringDecoder.GetString(994811079), StringDecoder.GetString(994610323), StringDecoder.GetString(994620024), null), AnnotationToolCommand.Standard3, null, null);
    internal static readonly CalcerKey Category = new CalcerKey(typeof(StoryInfo), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995021479)), StringDecoder.GetString(994784922), string.Empty, StringDecoder.GetString(994620024), null), typeof(BlockSource), null, false, false);
    internal static readonly CalcerKey Next = new CalcerKey(typeof(StoryInfo), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995022168)), StringDecoder.GetString(995022093), string.Empty, StringDecoder.GetString(994620024), null), typeof(StoryInfo), null, false, false);
    internal static readonly CalcerKey Previous = new CalcerKey(typeof(StoryInfo), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995022109)), StringDecoder.GetString(995022134), string.Empty, StringDecoder.GetString(994620024), null), typeof(StoryInfo), null, false, false);
    internal static readonly CalcerKey Items = new CalcerKey(typeof(StoryInfo), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995022278)), StringDecoder.GetString(995021409), string.Empty, string.Empty, null), typeof(IEnumerable<SceneObject>), null, false, false);
    internal static readonly CalcerKey OwnerNode = new CalcerKey(typeof(StoryInfo), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995022331)), StringDecoder.GetString(995022252), StringDecoder.GetString(995022271), StringDecoder.GetString(995021912), null), typeof(BuildingElement), null, false, false);
    /// <summary>
    /// Children is the only key here created with both trailing flags set to true.
    /// </summary>
    internal static readonly CalcerKey Children = new CalcerKey(typeof(StoryInfo), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995021921)), StringDecoder.GetString(995021850), StringDecoder.GetString(995021865), StringDecoder.GetString(995021912), null), typeof(IList), null, true, true);

    internal CalcerKeys2 GetSourceCalcer()
        => this.sourceCalcer;

    internal CalcerKeys2 GetDetailCalcer() 
        => this.detailCalcer;

    internal CalcerKeys2 GetTotalCalcer()
        => this.totalCalcer;

    internal BuildingElement GetOwnerNode()
        => this.GetCalcerValue(OwnerNode);

    /// <summary>
    /// Reads Children at most once per context revision. Later calls in the same revision return
    /// the cached array.
    /// </summary>
    internal object[] GetChildrenCache() {
            if (this.childrenVersion != this.GetContext().GetRevision()) {
            this.childrenCache = this.GetCalcerValue(Children);
            this.childrenVersion = this.GetContext().GetRevision();
            }
            return this.childrenCache;
    }
    private readonly CalcerKeys2 sourceCalcer;
    private CalcerKeys2 detailCalcer;
    private CalcerKeys2 totalCalcer;
    /// <summary>
    /// These layout fields are not serialized, so after deserialization they hold default values
    /// until code elsewhere sets them.
    /// </summary>
    [NonSerialized]
    internal double Level;
    [NonSerialized] 
    internal double Height;
    [NonSerialized]
    internal double Scale;
    [NonSerialized]
    internal int Index;
    [NonSerialized]
    internal StoryInfo Above;
    [NonSerialized]
    internal StoryInfo Below;
    [NonSerialized]
    private int childrenVersion;
    [NonSerialized]
    private object[] childrenCache;
    #endregion





    #region Calcer Methods        

    /// <summary>
    /// After the base load, the children list is rebuilt only if the owner is missing or another
    /// child is labelled. The rebuilt list holds the owner first, then the unlabelled children in
    /// their old order. For example, [A(labelled), owner, B] becomes [owner, B]. A list like [B,
    /// owner] with no labelled child is left as it is. Invalidate runs in every case.
    /// </summary>
    internal override void LoadChildren(
        BuildOptions options)
        { 
        base.LoadChildren(options);
        BuildingElement owner = this.GetCalcerValue(OwnerNode);
    
        IList children = this.GetCalcerValue(Children);
        var current = new List<BuildingElement>();
        foreach (BuildingElement x in children) {
            current.Add(x);
        }        
    
        if (!current.Contains(owner) ||
            current.Any(s => s != owner && s.IsLabelled())) {
    
            var result = new List<BuildingElement>();
            result.Add(owner);
            foreach (var y in from s in current where s != owner && !s.IsLabelled() select s) {
                result.Add(y);
            }   
            this.SetCalcerLiteral(Children, false, result.ToArray());
        }
        this.Invalidate();
    }
    
    /// <summary>
    /// A story always reports itself as calculated.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsCalculated() => true;

    /// <summary>
    /// Six columns are added after the base columns: name, key, amount, percent, category and
    /// children.
    /// </summary>
    protected override void RegisterColumns(
        Dictionary<Object, CalcerInterop.IPropertyItem> columns) {
            base.RegisterColumns(columns);
            AddColumn(CreateNameColumn());
            AddColumn(CreateKeyColumn());
            AddColumn(CreateAmountValue());
            AddColumn(CreatePercentValue());
            AddColumn(CreateCategoryRelation());
            AddColumn(CreateChildrenRelation());
    }

    /// <summary>
    /// The name column is bound to the Order key, so it shows the story's order number.
    /// </summary>
    internal AlignmentProperty CreateNameColumn()
       => AlignmentProperty.GetOrCreate(
         Order,
         Order,
         this,
         true,
         true,
         ColumnMode.Default,
         false, false, false, false, false,
         GetContext(),
         ColumnLookup,
         ButtonStyle.Compact,
         null, false, null, false, HorizontalAlignment.Left);
    /// <summary>
    /// The key column shows ItemCountKey, which the constructor set to the story's name.
    /// </summary>
    internal AlignmentProperty CreateKeyColumn()
       => AlignmentProperty.GetOrCreate(
         CalcerKeys2.ItemCountKey,
         CalcerKeys2.ItemCountKey,
         this,
         false,
         true,
         ColumnMode.Default,
         false, false, false, false, false,
         GetContext(),
         ColumnLookup,
         ButtonStyle.Compact,
         null, false, null, false, HorizontalAlignment.Left);

    /// <summary>
    /// Amount is an editable double column. It differs from the percent column in two of its flags.
    /// </summary>
    internal DoublePropertyItem CreateAmountValue()
                   => DoublePropertyItem.GetOrCreate(
           Amount,
           Amount,
           this,
           false,
           true,
           ColumnMode.Editable,
           true, 
           false, false, false, true,
           GetContext(),
           ColumnLookup,
           ButtonStyle.Full,
           null, false, null);
    internal DoublePropertyItem CreatePercentValue()
       => DoublePropertyItem.GetOrCreate(
         Percent,
         Percent,
         this,
         true,
         true,
         ColumnMode.Editable,
         true,
                 false, false, false, false,
         GetContext(),
         ColumnLookup,
         ButtonStyle.Full,
         null, false, null);
    /// <summary>
    /// The children relation offers the items from the command's BuildItemList as choices.
    /// </summary>
    internal CalcItem<BuildingElement> CreateChildrenRelation()
        => CalcItem<BuildingElement>.GetOrCreate(
       true, 
           Children,
        Children,
           this,
           false,
           true,
           GetCommand().BuildItemList(),
           ColumnMode.Editable,
           false, 
           false, false, false, true,
           GetContext(),
           ColumnLookup,
           false,
           StringDecoder.GetString(994812518),
           ButtonStyle.None,
           null, false, null);
    /// <summary>
    /// The category relation draws its choices from the command's SlabDeck. Category starts as null
    /// in the constructor.
    /// </summary>
    internal CalcItem<BlockSource> CreateCategoryRelation()
        => CalcItem<BlockSource>.GetOrCreate(
       false, 
           Category,
        Category,
           this,
           false,
           true,
           GetCommand().SlabDeck(),
           ColumnMode.Editable,
           true, 
           false, false, false, true,
           GetContext(),
           ColumnLookup,
           true,
           StringDecoder.GetString(994820992),
           ButtonStyle.Full,
           null, false, null);

    /// <summary>
    /// Direct children come from the owner element. GetDescendantItems uses the owner's GetElements
    /// instead.
    /// </summary>
    internal IEnumerable<SceneObject> GetChildItems() => this.GetOwnerNode().GetChildren();

    internal IEnumerable<SceneObject> GetDescendantItems() => this.GetOwnerNode().GetElements();

    /// <summary>
    /// The cast expects an int, which the constructor ensures by setting Order to 0.
    /// </summary>
    internal int GetOrder() => (int)this.GetCalcerValue(Order);
            
    internal double GetAmount() => ((double)this.GetCalcerValue(Amount));

    /// <summary>
    /// Counts Next steps upward first and then Previous steps downward, and returns 1000 when other
    /// is found on neither chain. For example, with this → A → B through Next links, the distance
    /// to B is 2. A story two Previous steps away gives -2.
    /// </summary>
    internal int GetDistanceTo(StoryInfo other) {
        if (other == this) {
            return 0;
        }
        var distance = 0;
        var x = this;
        do {
            distance++;
            x = x.GetCalcerValue(Next) ;
            if (other == x) {
                return distance;
            }
        } while (x != null);
        distance = 0;
        x = this;
        do {
            distance--;
            x = x.GetCalcerValue(Previous);
            if (other == x) {
                return distance;
            }
        } while (x != null);
        return 1000;
    }
    /// <summary>
    /// Follows Next links for a positive offset and Previous links for a negative one, one step per
    /// recursive call. It returns null if the chain ends early. For example, an offset of 2 from a
    /// story with only one Next returns null.
    /// </summary>
    internal StoryInfo GetAncestor(
        int offset) {
        if (offset == 0) {
            return this;
        }
        StoryInfo x = null;
        if (offset > 0) {
            x = this.GetCalcerValue(Next);
            if (x != null) {
                return x.GetAncestor(offset - 1);
            }
        } else {
            x = this.GetCalcerValue(Previous);
            if (x != null) {
                return x.GetAncestor(offset + 1);
            }
        }
        return null;
    }
    /// <summary>
    /// Subtracts this story's Order from the other's, so stories sort by descending Order. For
    /// example, this = 1 and other = 3 gives 2, which places this story after the other. Objects
    /// that are not stories fall back to the base comparison.
    /// </summary>
    public override int CompareTo(Object obj) {
        var other = obj as StoryInfo;
        if (other != null) {
            return (int)other.GetCalcerValue(Order) - 
                (int)this.GetCalcerValue(Order);
        }
        return base.CompareTo(obj);
    }

    /// <summary>
    /// Joins the base text, a separator, the percent divided by 100 in the given number format, and
    /// a suffix. For example, a Percent of 25 is formatted as 0.25.
    /// </summary>
    public string NameZ {
        get {
            string x = base.ToString();
            string y = StringDecoder.GetString(994830711);
            return x + y + (((double)this.GetCalcerValue(Percent)) / 100).ToString(StringDecoder.GetString(994805076)) + StringDecoder.GetString(994833695);
        }
    }

    #endregion



}
