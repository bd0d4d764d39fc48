/*
 * Holds six independent boolean flags in a serializable value type, each with its own getter and
 * setter, plus three queries over them. OnlyLastThreeSet is built from NoneSet and
 * AnyOfFirstThreeSet rather than reading the fields directly.
 */
using System;

[Serializable]
internal partial struct StatusFlags {
    private bool first;
    private bool second;
    private bool third;
    private bool fourth;
    private bool fifth;
    private bool sixth;

    /// <summary>
    /// A default instance has all six flags false, so NoneSet returns true for it.
    /// </summary>
    public StatusFlags ( bool firstValue, bool secondValue, bool thirdValue, bool fourthValue, bool fifthValue, bool sixthValue ) {
        first = firstValue;
        second = secondValue;
        third = thirdValue;
        fourth = fourthValue;
        fifth = fifthValue;
        sixth = sixthValue;
    }

    internal bool GetFirst ( ) {
        return first;
    }

    internal void SetFirst ( bool value ) {
        first = value;
    }

    internal bool GetSecond ( ) {
        return second;
    }

    internal void SetSecond ( bool value ) {
        second = value;
    }

    internal bool GetThird ( ) {
        return third;
    }

    internal void SetThird ( bool value ) {
        third = value;
    }

    internal bool GetFourth ( ) {
        return fourth;
    }

    internal void SetFourth ( bool value ) {
        fourth = value;
    }

    internal bool GetFifth ( ) {
        return fifth;
    }

    internal void SetFifth ( bool value ) {
        fifth = value;
    }

    internal bool GetSixth ( ) {
        return sixth;
    }

    internal void SetSixth ( bool value ) {
        sixth = value;
    }

    internal bool NoneSet ( ) {
        return ( !GetFirst ( ) && !GetSecond ( ) && !GetThird ( ) && !GetFourth ( ) && !GetFifth ( ) && !GetSixth ( ) );
    }

    internal bool AnyOfFirstThreeSet ( ) {
        return ( GetFirst ( ) || GetSecond ( ) || GetThird ( ) );
    }

    /// <summary>
    /// For example, with only the fifth flag set, AnyOfFirstThreeSet and NoneSet are both false, so
    /// this returns true; with nothing set it returns false.
    /// </summary>
    internal bool OnlyLastThreeSet ( ) {
        return ( !AnyOfFirstThreeSet ( ) && !NoneSet ( ) );
    }
}
