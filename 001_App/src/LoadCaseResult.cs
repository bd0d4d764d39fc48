/// <summary>
/// Holds one load combination's result row as five strings: combination, average stress, maximum
/// stress, uplift and review. Each is a plain get/set property with no validation or conversion.
/// The constructor sets them through the properties, so any value, null included, is kept as given.
/// </summary>
internal sealed class LoadCaseResult
{
	private string loadCombination;

	private string stressAve;

	private string stressMax;

	private string uplift;

	private string review;

	public LoadCaseResult(string loadCombination, string StressAve, string StressMax, string Uplift, string Review)
	{
		LoadCombination = loadCombination;
		this.StressAve = StressAve;
		this.Uplift = Uplift;
		this.StressMax = StressMax;
		this.Review = Review;
	}

	public string LoadCombination
	{
		get
		{
			return loadCombination;
		}
		set
		{
			loadCombination = value;
		}
	}

	public string StressAve
	{
		get
		{
			return stressAve;
		}
		set
		{
			stressAve = value;
		}
	}

	public string StressMax
	{
		get
		{
			return stressMax;
		}
		set
		{
			stressMax = value;
		}
	}

	public string Uplift
	{
		get
		{
			return uplift;
		}
		set
		{
			uplift = value;
		}
	}

	public string Review
	{
		get
		{
			return review;
		}
		set
		{
			review = value;
		}
	}
}
