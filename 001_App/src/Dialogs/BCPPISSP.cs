namespace Dialogs
{
    /// <summary>
    /// The settings of a block to insert: the item it draws, six numbers (insertion point, sizes
    /// and angles) and a count. The member names are the ones its implementers and callers use.
    /// </summary>
    internal interface BCPPISSP
    {
        NamedItem3 __n1a2a05249e450fc213d6c9fa();

        double __n1cd34302c89d0024dfef5baa();

        double __nad5320345e3e2dec1e441d91();

        double __nab44319c57285c8505a18a76();

        double __n832b27c77d846df95990b2ec();

        double __nb485ad8c7def5cdd052154c7();

        double __nf78e4b53afedcafc44c58e5f();

        int __nd1d312c8fbe07b36565ecba0();
    }
}
