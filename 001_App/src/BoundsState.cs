/// <summary>
/// Mutable value type that bundles four boolean flags and two arrays of doubles, each reachable
/// only through a matching Get/Set pair. Because it is a struct, assigning or passing it copies the
/// flags, so a setter called on a copy leaves the original unchanged. The arrays are references, so
/// both copies share and can change the same array contents.
/// </summary>
internal struct BoundsState {
    private bool firstFlag;
    private bool secondFlag;
    private double[] firstValues;
    private bool thirdFlag;
    private double[] secondValues;
    private bool fourthFlag;

    /// <summary>
    /// Parameter order differs from field order: the second flag comes first, then the first flag.
    /// </summary>
    internal BoundsState(bool secondFlag, bool firstFlag, double[] firstValues, bool thirdFlag, double[] secondValues, bool fourthFlag) {
        this.secondFlag = secondFlag;
        this.firstFlag = firstFlag;
        this.firstValues = firstValues;
        this.thirdFlag = thirdFlag;
        this.secondValues = secondValues;
        this.fourthFlag = fourthFlag;
    }

    internal bool GetSecondFlag() {
        return secondFlag;
    }

    internal void SetSecondFlag(bool value) {
        secondFlag = value;
    }

    internal bool GetFirstFlag() {
        return firstFlag;
    }

    internal void SetFirstFlag(bool value) {
        firstFlag = value;
    }

    internal double[] GetFirstValues() {
        return firstValues;
    }

    internal void SetFirstValues(double[] value) {
        firstValues = value;
    }

    internal bool GetThirdFlag() {
        return thirdFlag;
    }

    internal void SetThirdFlag(bool value) {
        thirdFlag = value;
    }

    internal double[] GetSecondValues() {
        return secondValues;
    }

    internal void SetSecondValues(double[] value) {
        secondValues = value;
    }

    internal bool GetFourthFlag() {
        return fourthFlag;
    }

    internal void SetFourthFlag(bool value) {
        fourthFlag = value;
    }
}
