/*
 * Pairs a host with an argument array as a key whose equality and hash come only from those two
 * fields, so equal keys hash alike.
 */
using System;
using System.Collections.Generic;

internal sealed class ArgsKey : IEquatable<ArgsKey>
{
    private CalcerInterop.ICalcerHost _host;
    private CalcerArg[] _args;

    public ArgsKey(CalcerInterop.ICalcerHost host, CalcerArg[] args)
    {
        _host = host;
        _args = args;
    }

    public override bool Equals(object obj) => Equals(obj as ArgsKey);
    public bool Equals(ArgsKey other)
    {
        // Arrays use reference equality, so two distinct arrays with equal elements give unequal
        // keys.
        return (object)other != null &&
               EqualityComparer<CalcerInterop.ICalcerHost>.Default.Equals(_host, other._host) &&
               EqualityComparer<CalcerArg[]>.Default.Equals(_args, other._args);
    }

    public override int GetHashCode()
    {
        int hashCode = -2127731509;
        hashCode += EqualityComparer<CalcerInterop.ICalcerHost>.Default.GetHashCode(_host);
        // Each field's hash is folded in by multiply-and-add; a null field contributes zero.
        hashCode = hashCode * -1521134295 + EqualityComparer<CalcerArg[]>.Default.GetHashCode(_args);
        return hashCode;
    }

    public static bool operator ==(ArgsKey left, ArgsKey right)
    {
        // The default comparer checks for null first, so two null keys compare equal.
        return EqualityComparer<ArgsKey>.Default.Equals(left, right);
    }

    public static bool operator !=(ArgsKey left, ArgsKey right)
    {
        return !(left == right);
    }
}
