/*
 * Resolves and updates node positions, trims member profile ends to crossing plan lines, and runs
 * a sparse stiffness solve that sets this analysis's Angle and EndOffset. Node positions move
 * through three maps: UpdateNodeState fills CurrentStates from BaseStates, relying on
 * node.ComputeLayout to fill BaseStates first, and later reads go through GetNodeStates. Solved
 * heights and positions come from ValuePair evaluations over a list of calcer hosts plus a
 * KeyedValueStore holding the coordinates. Vertices for the solve are deduplicated by PointKey in
 * CreateVertex, which also registers each new vertex as a solver, so the vertex dictionary and
 * solver list must be passed together.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using devDept.Geometry;

internal sealed partial class FrameAnalysis : ChangeNotifyingCalcerWrapper
   {
   /// <summary>
   /// X and Y come from the first point the filter accepts within its radius, and Z from the first
   /// point it accepts at the same height; each part falls back to target when nothing matches. The
   /// two tests are independent, so the result can mix coordinates from two different points.
   /// </summary>
   private Point3D ResolvePoint(List < Point3D >   points,Point3D   target)
      {
      ProximityFilter filter = new ProximityFilter();

      filter.Center = target;

      IEnumerable < Point3D >   nearby = points.Where(filter.IsWithinRadius);

      IEnumerable < Point3D >   sameHeight = points.Where(filter.IsWithinHeight);

      double       x = filter.Center.X ;

      double       y = filter.Center.Y ;

      double       z = filter.Center.Z ;

      if (nearby.Any()) {
         x=nearby.First () .X;

         y=nearby.First () .Y;
         } 

      if (sameHeight.Any()) {
         z=sameHeight.First () .Z;
         } 

      return new Point3D   (x,y,z) ;
      }

   internal void ApplyContactIntersections(RegionBuilder2   builder,IEnumerable < FramePlanItem >   planItems,IEnumerable < SceneObject >   selection,bool   refreshAll)
      {
      // Works on a snapshot of the assembly nodes; when selection is given, only profiles whose
      // primary key it contains are processed. Each profile runs in its own try block, so a
      // failure is recorded in builder.Diagnostics and the loop goes on to the next profile.
      foreach (var   member in Elements.Where(DelegateCache.Instance.IsAssemblyNode).ToArray()) {
         SegmentProfile profile = (SegmentProfile   )member ;

         if ((selection!=null)&&!selection.Contains(profile.GetPrimaryKey()) ) {
            continue;
            } 

         try{
            int                   count = profile.Profile.Count () ;

            Point3D               start ;

            Point3D               end ;

            double       startRatio,      endRatio ;

            // -1e10 is a sentinel meaning no accepted crossing; an end point is only rewritten
            // when its best ratio has moved off this value.
            double       bestStart =-1e10,         bestEnd =-1e10 ;

            // firstSegment runs from profile point 0 to point 1, and lastSegment from the last
            // point back to the one before it. In both, ratio 0 is at the profile's end point and
            // positive ratios move inward. Both segments need at least two profile points.
            LineSegment   firstSegment = new LineSegment   (profile.Profile[ 0 ] .Item2.X,profile.Profile[ 0 ] .Item2.Y,profile.Profile[ 1 ] .Item2.X,profile.Profile[ 1 ] .Item2.Y) ;

            LineSegment   lastSegment = new LineSegment   (profile.Profile[count-1 ] .Item2.X,profile.Profile[count-1 ] .Item2.Y,profile.Profile[count-2 ] .Item2.X,profile.Profile[count-2 ] .Item2.Y) ;

            foreach (var   item in planItems) {
               start=item.GetStartPoint () ;

               end=item.GetEndPoint () ;

               // Only plan items that have length in plan and are level (equal start and end Z)
               // are tested, and each is tested only against a profile end whose segment Z exactly
               // equals the item's Z.
               if ((start.X != end.X)  || (start.Y != end.Y)) {
                  if (start.Z == end.Z) {
                     LineSegment     line = new LineSegment     (start.X,start.Y,end.X,end.Y) ;

                     if (start.Z == profile.GetSegments () .First () .GetZ ()) {
                        // startRatio is the 2D line-line intersection parameter along
                        // firstSegment, and lineRatio is the parameter along the plan item.
                        // Example: firstSegment (0,0)-(10,0) and item (-1,-5)-(-1,5) give a
                        // denominator of 100, startRatio -0.1 and lineRatio 0.5, so the start
                        // would move to x = -1.
                        startRatio=((firstSegment.GetStartX()-line.GetStartX()) *  (line.GetStartY()-line.GetEndY()) - (firstSegment.GetStartY()-line.GetStartY()) *  (line.GetStartX()-line.GetEndX())) /((firstSegment.GetStartX()-firstSegment.GetEndX()) *  (line.GetStartY()-line.GetEndY()) - (firstSegment.GetStartY()-firstSegment.GetEndY()) *  (line.GetStartX()-line.GetEndX())) ;

                        double                   lineRatio = -((firstSegment.GetStartX()-firstSegment.GetEndX()) *  (firstSegment.GetStartY()-line.GetStartY()) - (firstSegment.GetStartY()-firstSegment.GetEndY()) *  (firstSegment.GetStartX()-line.GetStartX())) /((firstSegment.GetStartX()-firstSegment.GetEndX()) *  (line.GetStartY()-line.GetEndY()) - (firstSegment.GetStartY()-firstSegment.GetEndY()) *  (line.GetStartX()-line.GetEndX())) ;

                        // A crossing is accepted only if both ratios are finite, it lies on the
                        // plan item (lineRatio between 0 and 1, with a 1e-8 tolerance), and it is
                        // within 30% of the segment length on either side of the end point.
                        // Rejecting ratios below bestStart keeps the largest accepted ratio over
                        // all items; a rejected ratio is replaced by bestStart, so the next line
                        // leaves bestStart unchanged.
                        if (double.IsNaN(startRatio) || double.IsInfinity(startRatio) || double.IsNaN(lineRatio) || double.IsInfinity(lineRatio) ||  (startRatio < bestStart) || (startRatio > 0.3) || (startRatio < -0.3) ||  (lineRatio <=  - 1e-8)  ||  (lineRatio >=  1.00000001) ) {
                           startRatio=bestStart;
                           } 

                        bestStart=startRatio;
                        } 

                     if (start.Z == profile.GetSegments () .Last () .GetZ ()) {
                        endRatio=((lastSegment.GetStartX()-line.GetStartX()) *  (line.GetStartY()-line.GetEndY()) - (lastSegment.GetStartY()-line.GetStartY()) *  (line.GetStartX()-line.GetEndX())) /((lastSegment.GetStartX()-lastSegment.GetEndX()) *  (line.GetStartY()-line.GetEndY()) - (lastSegment.GetStartY()-lastSegment.GetEndY()) *  (line.GetStartX()-line.GetEndX())) ;

                        double                   lineRatio = -((lastSegment.GetStartX()-lastSegment.GetEndX()) *  (lastSegment.GetStartY()-line.GetStartY()) - (lastSegment.GetStartY()-lastSegment.GetEndY()) *  (lastSegment.GetStartX()-line.GetStartX())) /((lastSegment.GetStartX()-lastSegment.GetEndX()) *  (line.GetStartY()-line.GetEndY()) - (lastSegment.GetStartY()-lastSegment.GetEndY()) *  (line.GetStartX()-line.GetEndX())) ;

                        // Uses the same acceptance test as the start; a rejected crossing skips to
                        // the next plan item and leaves bestEnd unchanged.
                        if (double.IsNaN(endRatio) || double.IsInfinity(endRatio) || double.IsNaN(lineRatio) || double.IsInfinity(lineRatio) || (endRatio < bestEnd) || (endRatio > 0.3) || (endRatio < -0.3) ||  (lineRatio <=  - 1e-8)  ||  (lineRatio >=  1.00000001) ) {
                           continue;
                           } 

                        bestEnd=endRatio;
                        } 
                     } 
                  } 
               } 

            if (bestStart !=-1e10) {
               // Moves profile point 0 along firstSegment by the chosen ratio. It takes the first
               // segment's Z and keeps the tuple's other two items.
               double     startX = firstSegment.GetStartX()+ (firstSegment.GetEndX()-firstSegment.GetStartX()) *bestStart ;

               double     startY = firstSegment.GetStartY()+ (firstSegment.GetEndY()-firstSegment.GetStartY()) *bestStart ;

               profile.Profile[ 0 ]  = (profile.Profile[ 0 ] .Item1,new Point3D   (startX,startY,profile.GetSegments () .First () .GetZ ()),profile.Profile[ 0 ] .Item3) ;
               } 

            if (bestEnd !=-1e10) {
               // Does the same for the last point, along lastSegment, which is measured from the
               // last point inward.
               double     endX = lastSegment.GetStartX()+ (lastSegment.GetEndX()-lastSegment.GetStartX()) *bestEnd ;

               double     endY = lastSegment.GetStartY()+ (lastSegment.GetEndY()-lastSegment.GetStartY()) *bestEnd ;

               profile.Profile[count -1 ]  = (profile.Profile[count -1 ] .Item1,new Point3D   (endX,endY,profile.GetSegments () .Last () .GetZ ()),profile.Profile[count -1 ] .Item3) ;
               } 

            // The rebuild runs after both end points are written, so regions, links, areas,
            // results and created objects are built from the trimmed profile.
            profile.BuildRegions () ;

            profile.Refresh(refreshAll) ;

            profile.ComputeLinks () ;

            profile.ComputeAreas () ;

            profile.DistributeResults () ;

            profile.CreateObjects () ;
            } 
         catch(Exception error) {
            // The failure is logged twice: once as a general error, and once against the profile
            // together with the exception message.
            builder.Diagnostics.GetErrors () .Add(StringDecoder.GetString(995006015)) ;

            builder.Diagnostics.AddItemMessage (profile,StringDecoder.GetString(995006015)) ;

            builder.Diagnostics.AddItemMessage (profile,error.Message ) ;
            } 
         } 
      } 

   internal double?EvaluateSolvedValue(BuildingLevel   level,int   offset,double   x,double   y)
      {
      // Returns null when there is no level at offset. Otherwise it evaluates ValueKey on level
      // with x and y supplied as keyed values, with GetFallback() and then the target level's
      // detail calcer ahead of them in the host list.
      FrameAnalysis     target = GetLevelAt(offset) ;

      if (target is null   ) {
         return null ;
         } 

      KeyedValueStore     values = new KeyedValueStore   (new (ParameterKey, object)[] {((ParameterKey     )BuildingLevel.XKey,x),((ParameterKey     )BuildingLevel.YKey,y)}) ;

      ValuePair   pair = new ValuePair   (new EmptyDataSource   (new CalcerInterop.ICalcerHost[] {GetFallback(),target.GetSpec () .GetDetailCalcer(),values}),level) ;

      return pair.Evaluate(BuildingLevel.ValueKey) ;
      } 

   internal(double,double,double)SolveStressState(BuildingLevel   level,double   x,double   y,double   z)
      {
      // Returns the input coordinates unchanged when level is null, there are no element models,
      // or the model for level is null. Otherwise it evaluates the model's PositionKey with x, y,
      // z, this analysis's elevation and this instance as owner.
      if ((level is  not   null   )&&(ElementModels is  not   null   )) {
         ElementModel   model = ElementModels[level] ;

         if (model is  not   null   ) {
            KeyedValueStore     values = new KeyedValueStore   (new (ParameterKey, object)[] {((ParameterKey     )BuildingLevel.XKey,x),((ParameterKey     )BuildingLevel.YKey,y),((ParameterKey     )BuildingLevel.ElevationKey,GetElevation()),((ParameterKey     )BuildingLevel.ZKey,z),(BuildingLevel.OwnerKey,this)}) ;

            ValuePair     pair = new ValuePair     (new EmptyDataSource     (new CalcerInterop.ICalcerHost[] {Context,values}),model) ;

            return pair.Evaluate(ElementModel.PositionKey) ;
            } 
         } 

      return(  (x,y,z)) ;
      } 

   internal Point3D GetNodePosition(NodeReference   node,bool   current,int   offset = 0,BuildingLevel   level = null)
      {
      // Returns a new Point3D copied from CurrentStates when current is true, and from BaseStates
      // otherwise; both lookups expect node to be present.
      if (current) {
         return new Point3D   (CurrentStates[node] .X,CurrentStates[node] .Y,CurrentStates[node] .Z) ;
         } 

      return new Point3D   (BaseStates[node] .X,BaseStates[node] .Y,BaseStates[node] .Z) ;
      } 

   internal Point3D FindNodeOnPlane(NodeReference   node,bool   current,int   offset,BuildingLevel   level)
      {
      // Evaluates the solved value at the node's plan position on its level shifted by offset,
      // using the node state's Category when level is null. A null result gives null; otherwise
      // the value becomes the Z of the returned point.
      double?     value = EvaluateSolvedValue(level ?? GetNodeStates() [node] .Category,GetNodeStates() [node] .Level+offset,GetNodeStates() [node] .X,GetNodeStates() [node] .Y) ;

      if (value is null   ) {
         return null ;
         } 

      return new Point3D   (BaseStates[node] .X,GetNodeStates() [node] .Y,value.Value ) ;
      } 

   internal static(bool,double,double)ComputeSegmentIntersection(Point3D   start,Point3D   end,Point3D   first,Point3D   second)
      {
      double       firstRatio,      secondRatio ;

      // Both points are projected onto the line through start and end along one axis only: X when
      // the segment spans more than 1e-5 in X, otherwise Y. The ratio is the projection parameter,
      // 0 at start and 1 at end.
      if (Math.Abs(start.X-end.X )  >  1e-5) {
         firstRatio=-(start.X-first.X ) *  (end.X-start.X ) / Math.Pow(end.X-start.X,2) ;

         secondRatio=-(start.X-second.X ) *  (end.X-start.X ) / Math.Pow(end.X-start.X,2) ;
         } 
      else {
         firstRatio=-(start.Y-first.Y ) *  (end.Y-start.Y ) / Math.Pow(end.Y-start.Y,2) ;

         secondRatio=-(start.Y-second.Y ) *  (end.Y-start.Y ) / Math.Pow(end.Y-start.Y,2) ;
         } 

      // This is the plan distance from each point to the line at its ratio; if either distance is
      // above 1e-5, the points are not collinear with the segment.
      double       firstDistance = Math.Sqrt(Math.Pow((start.X-first.X ) + (end.X-start.X ) *firstRatio,2) + Math.Pow((start.Y-first.Y ) + (end.Y-start.Y ) *firstRatio,2)) ;

      double       secondDistance = Math.Sqrt(Math.Pow((start.X-second.X ) + (end.X-start.X ) *secondRatio,2) + Math.Pow((start.Y-second.Y ) + (end.Y-start.Y ) *secondRatio,2)) ;

      if ((firstDistance >  1e-5) || (secondDistance >  1e-5)) {
         return(  (false,0,0)) ;
         } 

      // The pair is rejected when both points lie at or before start, or both lie at or beyond
      // end. Example: start (0,0), end (10,0), first (2,0) and second (12,0) give ratios 0.2 and
      // 1.2 with zero distances, so the result is (true, 0.2, 1.2).
      if ((firstRatio <  1e-5) &&  (secondRatio <  1e-5)) {
         return(  (false,0,0)) ;
         } 

      if ((firstRatio >  0.99999) &&  (secondRatio >  0.99999)) {
         return(  (false,0,0)) ;
         } 

      return(  (true,firstRatio,secondRatio)) ;
      } 

   private(Vector2D,double,double)GetEndTangent(OffsetState   state,bool   atEnd)
      {
      Vector2D     tangent ;

      (DynamicValue Value, bool Flipped)     last, first ;

      double       upper,      lower ;

      // At the end, the tangent is reversed and the last candidate is used; at the start, the
      // tangent is kept and the first candidate is used. Bounds are MaxBound plus and minus half
      // the width, with MaxBound negated at the start unless flipped, and at the end when flipped.
      // Example: MaxBound 3, width 2, not flipped, gives (4, 2) at the end and (-2, -4) at the
      // start.
      if (atEnd) {
         tangent=state.segment.Tan () ;

         tangent.Reverse () ;

         last= state.candidates.Last () ;

         if (last.Flipped) {
            upper= -last.Value.MaxBound +last.Value.GetWidth () /2 ;

            lower= -last.Value.MaxBound -last.Value.GetWidth () /2 ;
            } 
         else {
            upper= last.Value.MaxBound +last.Value.GetWidth () /2 ;

            lower= last.Value.MaxBound -last.Value.GetWidth () /2 ;
            } 
         } 
      else {
         tangent=state.segment.Tan () ;

         first= state.candidates.First () ;

         if (first.Flipped) {
            upper=first.Value.MaxBound +first.Value.GetWidth () /2 ;

            lower=first.Value.MaxBound -first.Value.GetWidth () /2 ;
            } 
         else {
            upper= -first.Value.MaxBound +first.Value.GetWidth () /2 ;

            lower= -  (first.Value.MaxBound +first.Value.GetWidth () /2) ;
            } 
         } 

      return(  (tangent,upper,lower)) ;
      } 

   internal(double,double,double)UpdateNodeState(NodeReference   node)
      {
      SpatialPoint     baseState ;

      (FrameAnalysis Level, double Offset)     target ;

      SpatialPoint     updated, existing ;

      // Returns the cached state when GetNodeStates already holds the node, so the layout is
      // computed only while the node is missing there.
      if (GetNodeStates() .TryGetValue(node ,out existing) ) {
         return(  (existing.GetX (),existing.GetY (),existing.GetZ ())) ;
         } 

      BuildingLevel     level ;

      int     levelIndex = node.GetLevelIndex () ;

      // OffsetToLevel maps the node's level index to a level and an offset. ComputeLayout is
      // relied on to store the node in BaseStates, which is read next.
      target=OffsetToLevel(levelIndex) ;

      node.ComputeLayout(this,target.Level,target.Level.Context,target.Offset) ;

      baseState=BaseStates[node] ;

      level=node.GetBuildingLevel () ;

      // CurrentStates receives the base position passed through SolveStressState on the base
      // state's End analysis, keeping the owner, start and end from the base state.
      CurrentStates[node] =new SpatialPoint   (baseState.Owner,baseState.End.SolveStressState(level,baseState.X,baseState.Y,baseState.Z),level,node.GetLevelIndex (),node.GetHost () ,baseState.Start,baseState.End) ;

      // The returned coordinates are read back through GetNodeStates rather than taken from the
      // new SpatialPoint.
      updated=GetNodeStates() [node] ;

      return(  (updated.GetX (),updated.GetY (),updated.GetZ ())) ;
      } 

   internal Node2 GetOrCreateVertex(Dictionary < PointKey,Node2 >   vertices,List < SolverBase >   solvers,Point3D   point,int   index,double   topElevation,double[]   values)
      {
      KeyMatchFilter     filter = new KeyMatchFilter   () ;

      filter.Point = new PointKey   (point) ;

      (bool First, bool Second, bool Middle, bool Third, bool Fourth, bool Fifth)     links = (false,false,false,false,false,false) ;

      ConnectionNode     connection ;

      // Link flags come from the exact key in Model.entityByKey; failing that, from the first
      // entry filter.MatchesKey accepts; failing both, they stay all false.
      if (Model.entityByKey.TryGetValue(filter.Point,out connection) ) {
         links=(  (connection.HasFirstLink,connection.HasSecondLink,connection.HasMiddleLink,connection.HasThirdLink,connection.HasFourthLink,connection.HasFifthLink)) ;
         } 
      else {
         KeyValuePair < PointKey,ConnectionNode >   match = Model.entityByKey.Where(filter.MatchesKey) .FirstOrDefault () ;

         if (match.Key != null) {
            links=(  (match.Value.HasFirstLink,match.Value.HasSecondLink,match.Value.HasMiddleLink,match.Value.HasThirdLink,match.Value.HasFourthLink,match.Value.HasFifthLink)) ;
            } 
         } 

      // Points within 0.1 of topElevation get all six links. Example: topElevation 12 and point Z
      // 11.95 differ by 0.05, so every flag becomes true.
      if (Math.Abs(topElevation-point.Z )  <  1e-1) {
         links=(  (true,true,true,true,true,true)) ;
         } 

      return CreateVertex(vertices,solvers,point,index,links.First,links.Second,links.Middle,links.Third,links.Fourth,links.Fifth,values) ;
      } 

   internal Node2 CreateVertex(Dictionary < PointKey,Node2 >   vertices,List < SolverBase >   solvers,Point3D   point,int   index,bool   first,bool   second,bool   middle,bool   third,bool   fourth,bool   fifth,double[]   values)
      {
      PointKey     key = new PointKey   (point.X,point.Y,point.Z) ;

      Node2     existing ;

      // An existing vertex at the same key is returned as is, ignoring the new flags, index and
      // values; only a new vertex is added to both vertices and solvers.
      if (vertices.TryGetValue(key,out existing) ) {
         return existing ;
         } 

      Node2     vertex = new Node2   (key,first,second,middle,third,fourth,fifth,index,values) ;

      vertices[key]=vertex ;

      solvers.Add(vertex) ;

      return vertex ;
      } 

   internal void ApplyLoadCase(Dictionary < string,double >   loads,double   factor,IDictionary < PointKey,double >   results)
      {
      // Every element from GetAllElements receives the same loads, factor and shared results
      // dictionary.
      foreach (var   member in GetAllElements().ToArray()) {
         member.ApplyResults(loads,factor,results) ;
         } 
      } 

   internal void SolveDeflection()
      {
      Dictionary < PointKey,Node2 >     vertices = new Dictionary < PointKey,Node2 >   () ;

      List < SolverBase >     solvers = new List < SolverBase >   () ;

      // When no distinct item is a FramePlanItem or DynamicValue, nothing is solved and Angle,
      // EndOffset and IsSealed keep their values.
      if ( !GetDistinctItems() .Any(b =>b is   FramePlanItem   ||b is   DynamicValue   )) {
         return ;
         } 

      Node2     anchor ;

      List < WeightedNode >     dofs ;

      MathNet.Numerics.LinearAlgebra.Matrix < double >     solution ;

      int     loadCount = 3 ;

      // The elevation range spans the sample points of all distinct items. minElevation is passed
      // to ApplyDesignLoads, and maxElevation selects the top vertices by exact Z equality.
      double     minElevation = GetDistinctItems() .SelectMany(b =>b.GetSamplePoints() .Select(DelegateCache.Instance.PointZOf)) .Distinct () .Min () ;

      double     maxElevation = GetDistinctItems() .SelectMany(b =>b.GetSamplePoints() .Select(DelegateCache.Instance.PointZOfAlt)) .Distinct () .Max () ;

      foreach (var   item in GetDistinctItems()) {
         // Each item adds its vertices and solvers to the shared dictionary and list, sized for
         // the three load cases.
         item.ApplyDesignLoads(vertices,solvers,minElevation,loadCount,Model.sampleValues,false,false) ;
         } 

      {
         // The top vertices form one group that is tied together; the group's first element
         // becomes the loaded anchor, so at least one vertex must lie exactly at maxElevation.
         ElementGroup2     group = new ElementGroup2   (this,vertices.Where(b =>b.Key.GetZ () ==maxElevation) .Select(DelegateCache.Instance.ItemValue) .ToArray ()) ;

         group.ApplyTieConstraints(0.1) ;

         dofs=new List < WeightedNode >   () ;

         {
            {
               List < WeightedNode >               fixedDofs = new List < WeightedNode >   () ;

               foreach (var   solver in solvers) {
                  // Each solver sorts its degrees of freedom into dofs and fixedDofs. dofs.Count
                  // sizes the stiffness matrix and the rows of the load matrix, so this must run
                  // before assembly.
                  solver.SplitDofs(dofs,fixedDofs) ;
                  } 

               var     stiffness = (MathNet.Numerics.LinearAlgebra.Double.SparseMatrix   )MathNet.Numerics.LinearAlgebra.Matrix < double > .Build.Sparse (dofs.Count,dofs.Count) ;

               foreach (var   solver in solvers) {
                  solver.Assemble(stiffness) ;
                  } 

               var     loads = (MathNet.Numerics.LinearAlgebra.Double.SparseMatrix   )MathNet.Numerics.LinearAlgebra.Matrix < double > .Build.Sparse (dofs.Count,loadCount) ;

               anchor=group.Elements[ 0 ] ;

               double     axialLoad = 1e5 ;

               // Sets up three load cases, one per column of loads, each putting 1e5 on a
               // different degree of freedom of the anchor. Reduce then folds the solvers'
               // contributions into the load matrix.
               anchor.SetLoad(0,5,axialLoad) ;

               double     lateralLoad = 1e5 ;

               anchor.SetLoad(1,0,lateralLoad) ;

               double     rotationLoad = 1e5 ;

               anchor.SetLoad(2,1,rotationLoad) ;

               foreach (var   solver in solvers) {
                  solver.Reduce(loads) ;
                  } 

               // Solves all three load columns at once with the Pardiso sparse solver.
               solution=PardisoSolver.SolvePardisoSparse (stiffness,loads) ;

               // scale is the axial load divided by the anchor's response in case 0; the rotation
               // and lateral responses are multiplied by it and divided by their own loads.
               // Example: responses of 2, 0.4 and 0.6 in cases 0, 2 and 1 give scale 5e4, an angle
               // change of 0.2 and an offset change of 0.3.
               var                   scale = axialLoad / anchor.Weights.Evaluate(solution,0) ;

               {
                  double                     angleDelta = scale *anchor.Weights.Evaluate(solution,2) /rotationLoad ;

                  Angle=anchor.BaseAngle -angleDelta ;

                  {
                     double                        offsetDelta = scale *anchor.Weights.Evaluate(solution,1) /lateralLoad ;

                     EndOffset=anchor.BaseOffset +offsetDelta ;

                     // IsSealed is set only after both Angle and EndOffset have been updated.
                     IsSealed=true ;
                     } 
                  } 
               } 
            } 
         } 
      } 
   } 
