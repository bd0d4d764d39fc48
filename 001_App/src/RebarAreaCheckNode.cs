/*
 * Computes a rebar utilisation ratio for arc entities and looks up seismic rules by name; also
 * defines a value type pairing a load case element with a flag and an amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

 [System.Serializable]
 internal sealed class RebarAreaCheckNode : NodeBase {

  internal RebarAreaCheckNode(ItemRegistry registry, List<NodeBase> children, string name, Action onChanged, Action<NodeBase> onAdded, Action<NodeBase, bool, ChangeArgs> onUpdated, bool enabled, Action<NodeBase> onRemoved):base(registry, children, name, onChanged, onAdded, onUpdated, enabled, onRemoved){
    this.Context = new ResourceKey(21, StringDecoder.GetString(994992538));
   }

   internal override object FindValue(string name, RegionBuilder2 builder){
    var wanted = 
    name
    ;
    // Takes the first seismic rule whose name equals the requested one, so later duplicates are
    // ignored and no match yields null.
    var match = 
    System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(builder.GetSource().SeismicRules,item=>item.GetName()==wanted))
    ;
    if(null!=match)return match;
    return null;
   }

   protected override System.Collections.Generic.IEnumerable<object>
    ResolveValues(ViewDisplayState displayState, object element, RegionBuilder2 builder, object context, bool flag)
   {
    var arc = element as ArcEntity
    ;
    if(null!=arc)
    {
     // A negative provided area is derived as pi*d*d/4*2/spacing and stored on the entity; e.g.
     // d=10, spacing=200 gives 157.08/200 ≈ 0.785.
     if(0
      >
     arc.ProvidedArea)
     {
      Rebar bar = (dynamic)arc.GetValue(ArcEntity.MaterialKey);
      double spacing = (dynamic)arc.GetValue(ArcEntity.SpacingKey);
      arc.ProvidedArea=
      (3.141592653589793*bar.GetDiameter()*bar.GetDiameter()/4*2/spacing)
      ;
     }
     // Requiring a positive provided area avoids dividing by zero; e.g. 0.5/0.785 rounds to 0.637.
     if
     (
      0
      <=arc.RequiredArea &&
      0<arc.ProvidedArea
     )return new
      object[]{
       new
       NumericValue
       (System.Math.Round(arc.RequiredArea
        /
        arc.ProvidedArea
        ,3),0.5,1,string.Empty,arc.Tag,true)}
       ;
    }
    return new object[
     0
    ];
   }
 }
 /// <summary>
 /// As a struct, setters change only the copy they are called on.
 /// </summary>
 [System.Serializable]
 internal struct LoadCaseFactor
 {
    private LoadCaseElement owner;
    private bool flag;
    private double amount;
  public LoadCaseFactor(LoadCaseElement owner, bool flag, double amount) {
   this.owner=owner;
   this.flag=flag;
   this.amount=amount;
  }
  public bool GetFlag() { return this.flag; }
  public void SetFlag(bool value) { this.flag=value; }
  public double GetAmount() { return this.amount; }
  public void SetAmount(double value) { this.amount=value; }
  internal LoadCaseElement GetOwner() { return this.owner; }
  internal void SetOwner(LoadCaseElement value) { this.owner=value; }
 }
