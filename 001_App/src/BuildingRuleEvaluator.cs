/*
 * Computes a three-part value from three level values and a story amount read from the host. Each
 * input is multiplied by 0.01 and bound to a variable in one of three symbolic formulas. The
 * formulas are parsed again only when the main window's building or its history index differs from
 * the cached pair, so repeated calls reuse the parsed expressions. The evaluated results are
 * multiplied by 100, the third is rounded, and the three are returned as a tuple. A missing input
 * or any exception makes the call return false with a null result.
 */
using MathNet.Symbolics;
using System.Collections.Generic;

[System.Serializable]
internal sealed class BuildingRuleEvaluator : ValueSourceBase
{
    /// <summary>
    /// The cache fields are not serialized, so a deserialized instance starts with empty cache
    /// fields.
    /// </summary>
    [System.NonSerialized]
    private RegionBuilder2 cachedBuilding;
    [System.NonSerialized]
    private int cachedBuildingStamp;
    [System.NonSerialized]
    private SymbolicExpression cachedFirstExpression;
    [System.NonSerialized]
    private SymbolicExpression cachedSecondExpression;
    [System.NonSerialized]
    private SymbolicExpression cachedThirdExpression;

    internal BuildingRuleEvaluator(CalcerNode owner, CalcerKey key) : base(owner, key, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {
        bool success = true;
        result = null;
        
        // When the host is not a ValuePair, the story amount is looked up against an empty data
        // source that holds no hosts.
        Dialogs.ICalcerHost source;
        if (host is ValuePair pair)
        {
            source = pair.First();
        }
        else
        {
            source = new EmptyDataSource(new Dialogs.ICalcerHost[0]);
        }
        
        try
        {
            // A failed lookup does not stop the method; the flag is checked only after all three
            // formulas have been evaluated.
            if (!host.TryGetValue2(BuildingLevel.FirstKey, out dynamic levelValue1))
            {
                success = false;
            }
            if (!host.TryGetValue2(BuildingLevel.SecondKey, out dynamic levelValue2))
            {
                success = false;
            }
            if (!host.TryGetValue2(BuildingLevel.ThirdKey, out dynamic levelValue3))
            {
                success = false;
            }
            if (!host.TryGetValue2(AnnotationToolCommand.KeyNode1, out dynamic annotationValue))
            {
                success = false;
            }

            if (!new ValuePair(source, annotationValue).TryGetValue2(StoryInfo.Amount, out dynamic storyValue))
            {
                success = false;
            }

            // For example, a level value of 50 is bound as 0.5.
            var variables = new Dictionary<string, FloatingPoint> {
                [StringDecoder.GetString(994823860)] = (FloatingPoint)(0.01 * (double)levelValue1),
                [StringDecoder.GetString(994781450)] = (FloatingPoint)(0.01 * (double)levelValue2),
                [StringDecoder.GetString(994781442)] = (FloatingPoint)(0.01 * (double)levelValue3),
                [StringDecoder.GetString(994833587)] = (FloatingPoint)(0.01 * (double)storyValue)
            };
            
            var firstExpression = cachedFirstExpression;
            var secondExpression = cachedSecondExpression;
            var thirdExpression = cachedThirdExpression;
            
            // The cache key is the building's reference identity plus its history index, so a
            // change to either one forces all three formulas to be read and parsed again.
            if ((object)PrilaFens.WinMain.MBuilding != cachedBuilding || PrilaFens.WinMain.Building.GetContext().GetHistoryIndex() != cachedBuildingStamp)
            {
                if (!host.TryGetValue2(ResetCaseCommand.FirstFormulaKey, out dynamic firstFormula))
                {
                    success = false;
                }
                if (!host.TryGetValue2(ResetCaseCommand.SecondFormulaKey, out dynamic secondFormula))
                {
                    success = false;
                }
                if (!host.TryGetValue2(ResetCaseCommand.ThirdFormulaKey, out dynamic thirdFormula))
                {
                    success = false;
                }
                
                // ParseOrThrow throws on text it cannot parse. The catch below then returns false,
                // and the caches keep their old expressions because they are assigned only after
                // all three parses succeed.
                var firstParsed = Infix.ParseOrThrow((string)firstFormula);
                var secondParsed = Infix.ParseOrThrow((string)secondFormula);
                var thirdParsed = Infix.ParseOrThrow((string)thirdFormula);
                
                firstExpression = new SymbolicExpression(firstParsed);
                secondExpression = new SymbolicExpression(secondParsed);
                thirdExpression = new SymbolicExpression(thirdParsed);
                cachedFirstExpression = firstExpression; cachedSecondExpression = secondExpression; cachedThirdExpression = thirdExpression;
                cachedBuilding = PrilaFens.WinMain.MBuilding;
                cachedBuildingStamp = PrilaFens.WinMain.Building.GetContext().GetHistoryIndex();
            }
            
            // For example, a formula result of 0.25 becomes 25 in the tuple.
            double firstValue = firstExpression.Evaluate(variables).RealValue;
            double secondValue = secondExpression.Evaluate(variables).RealValue;
            double thirdValue = thirdExpression.Evaluate(variables).RealValue;
            
            if (success)
            {
                result = (firstValue * 100d, secondValue * 100d, AnnotationToolCommand.RoundValue(thirdValue * 100d));
                return true;
            }
            
            result = null;
            return success;
        }
        catch
        {
            // Result is still null here, because it is assigned only after all three evaluations
            // succeed.
            success = false;
        }
        return success;
    }
}
