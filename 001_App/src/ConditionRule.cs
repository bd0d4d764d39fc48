/*
 * A rule bound to a scene object whose evaluation reads the host's value under
 * AnnotationToolCommand.Value and succeeds only when that value is non-null.
 */
using Dialogs;

[global::System.Serializable]
internal sealed class ConditionRule : RuleBase
{
	private SceneObject sceneObject;
	internal ConditionRule(
		CalcerDatabase database,
		CalcerKey key,
		SceneObject sceneObject)
		: base(database, key, false, StringDecoder.GetString(994725065))
	{
		this.sceneObject = sceneObject;
	}
	internal override bool TryEvaluate(ICalcerHost host, out object result)
	{
		result = null;
		ValuePair pair = host as ValuePair;
		if (pair != null)
			pair.First();
		else
			new EmptyDataSource();
		host.TryGetValue2(AnnotationToolCommand.Value, out dynamic value);
		// A missing value leaves result null and reports failure.
		if (value == null)
			return false;
		result = value;
		return true;
	}

}
