/*
 * Models an assignment block in one of three forms, chosen by the constructor. The reference form
 * holds a flag and a source equation. The linear form holds a result, a range, a target, a comment
 * and a named target. The scalar form holds the same values minus the comment. Each constructor
 * stores its values as calcer literals under Assignment keys and builds the term lists that its
 * form uses. RegisterDependencies declares, per form, the slots and term children the equation
 * depends on, and ApplyMatchingTerm reports an error when target links lead back to this equation
 * through MatchesTerm's guarded walk.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed partial class TermEquation : Assignment
{

    /// <summary>
    /// Leading term list, assigned only by the reference and linear constructors; in the scalar
    /// form it stays null, which is why RegisterDependencies and BuildDescription check the kind
    /// before touching it.
    /// </summary>
    internal BinderBase LeadingTerms;
    /// <summary>
    /// Trailing term list, assigned under the same rule as LeadingTerms.
    /// </summary>
    internal BinderBase TrailingTerms;
    /// <summary>
    /// Single term list of the scalar form, assigned only by the scalar constructor.
    /// </summary>
    internal BinderBase ScalarTerm;
    /// <summary>
    /// Returns the same object held in ScalarTerm, not a separate list.
    /// </summary>
    internal BinderBase Summaries => ScalarTerm;

    /// <summary>
    /// Reference form: keeps the flag and source equation as literals and builds both term lists,
    /// but unlike the other two forms it does not add itself to the command's source table.
    /// </summary>
    internal TermEquation(CalcerScope scope, AnnotationToolCommand command, string name, FlagKind flagKind, TermEquation source, params Dialogs.ICalcerHost[] hosts) : base(scope, command, name, BlockKind.Reference, hosts)
    {

        this.SetCalcerLiteral(Assignment.FlagKey, false, new FlagValue(flagKind));
        this.SetCalcerLiteral(Assignment.TargetKey, false, source);

        this.LeadingTerms = new VariadicCallNode(this, command, false, false, new CalcerDescriptor(new ResourceKey(7, StringDecoder.GetString(994591944)), StringDecoder.GetString(994605017), StringDecoder.GetString(994635017), StringDecoder.GetString(994602655), default));
        this.TrailingTerms = new BoundInvokeSite(this, command, false, false, new CalcerDescriptor(new ResourceKey(7, StringDecoder.GetString(994591997)), StringDecoder.GetString(994604975), StringDecoder.GetString(994604616), StringDecoder.GetString(994602655), default));
        new ReportRowBuilder(GetLiteral(Assignment.RowKey, true), Assignment.RowKey, this);

    }

    /// <summary>
    /// Linear form, the only constructor that stores a comment literal.
    /// </summary>
    internal TermEquation(CalcerScope scope, AnnotationToolCommand command, string name, DynamicResult30 result, RangeSpec range, Assignment target, Comment comment, NamedTarget namedTarget, params Dialogs.ICalcerHost[] hosts) : base(scope, command, name, BlockKind.Linear, hosts)
    {

        this.SetCalcerLiteral(Assignment.ResultKey, false, result);
        this.SetCalcerLiteral(Assignment.RangeKey, false, new RangeSpecValue(range));
        this.SetCalcerLiteral(Assignment.TargetKey, false, target);
        this.SetCalcerLiteral(Assignment.CommentKey, false, comment);
        this.SetCalcerLiteral(Assignment.NamedKey, false, new ExpectedNamed(namedTarget));

        this.LeadingTerms = new VariadicCallNode(this, command, false, false, new CalcerDescriptor(new ResourceKey(7, StringDecoder.GetString(994591944)), StringDecoder.GetString(994605017), StringDecoder.GetString(994635017), StringDecoder.GetString(994602655), default));
        this.TrailingTerms = new BoundInvokeSite(this, command, false, false, new CalcerDescriptor(new ResourceKey(7, StringDecoder.GetString(994591997)), StringDecoder.GetString(994604975), StringDecoder.GetString(994604616), StringDecoder.GetString(994602655), default));
        new ReportRowBuilder(GetLiteral(Assignment.RowKey, true), Assignment.RowKey, this);

        // Registration runs last, after every literal, both term lists and the row builder are in
        // place.
        this.GetCommand().GetSourceTable().DoAddValue(this);

    }

    /// <summary>
    /// Scalar form: the linear form's literals without the comment, with one scalar term list in
    /// place of the leading and trailing lists.
    /// </summary>
    internal TermEquation(CalcerScope scope, AnnotationToolCommand command, string name, DynamicResult30 result, RangeSpec range, Assignment target, NamedTarget namedTarget, params Dialogs.ICalcerHost[] hosts) : base(scope, command, name, BlockKind.Scalar, hosts)
    {

        this.SetCalcerLiteral(Assignment.ResultKey, false, result);
        this.SetCalcerLiteral(Assignment.RangeKey, false, new RangeSpecValue(range));
        this.SetCalcerLiteral(Assignment.TargetKey, false, target);
        this.SetCalcerLiteral(Assignment.NamedKey, false, new ExpectedNamed(namedTarget));

        this.ScalarTerm = new _245_Vert_sc(this, command, false, false, new CalcerDescriptor(new ResourceKey(7, StringDecoder.GetString(994591894)), StringDecoder.GetString(994592587), StringDecoder.GetString(994604616), StringDecoder.GetString(994602655), default));
        new ReportRowBuilder(GetLiteral(Assignment.RowKey, true), Assignment.RowKey, this);

        this.GetCommand().GetSourceTable().DoAddValue(this);

    }

    /// <summary>
    /// Detects a cycle of target links by asking the target whether its chain reaches this
    /// equation. Example: A targets B and B targets A; A's check calls B.MatchesTerm(A), B follows
    /// its target to A, and A.MatchesTerm(A) returns true, so an error is added and the options are
    /// marked as having errors. A null target adds nothing.
    /// </summary>
    internal override void ApplyMatchingTerm(BuildOptions options)
    {

        CalcerTerm target = GetLiteralValue(Assignment.TargetKey);
        if (target != null && target.MatchesTerm(this))
        {

            options.GetErrors().Add(StringDecoder.GetString(994592592));
            options.SetHasErrors(true);

        }

    }

    // Set while the walk below passes through this equation, so a cycle that does not reach the
    // term ends the walk instead of recursing forever.
    [NonSerialized]
    private bool matching;

    /// <summary>
    /// True when the term is this equation or is reached by following target links from it. A
    /// target that is this same object, or a walk that comes back to an equation it has passed,
    /// stops with false, so no cycle of target links recurses forever.
    /// </summary>
    internal override bool MatchesTerm(CalcerTerm term)
    {

        if (ReferenceEquals(this, term))
        {

            return true;

        }

        if (term == null || matching)
        {

            return false;

        }

        CalcerTerm target = GetLiteralValue(Assignment.TargetKey);
        // A self-target ends the walk here; the case of the term being this object was already
        // handled at the top.
        if (ReferenceEquals(this, target))
        {

            return false;

        }

        // Set before recursing and cleared in finally, so an exception thrown from the target
        // still leaves the flag reset for the next walk.
        matching = true;
        try
        {

            return (target != null && target.MatchesTerm(term));

        }
        finally
        {

            matching = false;

        }

    }

    // The slots (child nodes) of the equation's keys that RegisterDependencies depends on.
    private CalcerNode GetFlagSlot() => GetSlot(Assignment.FlagKey, false);
    private CalcerNode GetTargetSlot() => GetSlot(Assignment.TargetKey, false);
    private CalcerNode GetResultSlot() => GetSlot(Assignment.ResultKey, false);
    private CalcerNode GetRangeSlot() => GetSlot(Assignment.RangeKey, false);
    private CalcerNode GetNamedSlot() => GetSlot(Assignment.NamedKey, false);
    private CalcerNode GetCommentSlot() => GetSlot(Assignment.CommentKey, false);

    /// <summary>
    /// Every kind adds the owner slot, then only the slots and term lists its own form filled; a
    /// kind other than the three adds nothing beyond the base and the owner slot. The kind checks
    /// matter because lists a form does not build are never assigned.
    /// </summary>
    protected override void RegisterDependencies(Dictionary<object, Dialogs.IPropertyItem> dependencies)
    {

        base.RegisterDependencies(dependencies);

        this.AddDependency(this.GetOwnerSlot());

        if (this.GetKind() == BlockKind.Reference)
        {

            this.AddDependency(this.GetFlagSlot());
            this.AddDependency(this.GetTargetSlot());
            this.AddDependency(this.LeadingTerms.Children);
            this.AddDependency(this.TrailingTerms.Children);

        }
        else if (this.GetKind() == BlockKind.Linear)
        {

            this.AddDependency(this.GetResultSlot());
            this.AddDependency(this.GetRangeSlot());
            this.AddDependency(this.GetTargetSlot());
            this.AddDependency(this.LeadingTerms.Children);
            this.AddDependency(this.TrailingTerms.Children);
            this.AddDependency(this.GetNamedSlot());
            this.AddDependency(this.GetCommentSlot());

        }
        else if (this.GetKind() == BlockKind.Scalar)
        {

            this.AddDependency(this.GetResultSlot());
            this.AddDependency(this.GetRangeSlot());
            this.AddDependency(this.GetTargetSlot());
            this.AddDependency(this.ScalarTerm.Children);
            this.AddDependency(this.GetNamedSlot());

        }

    }

    internal override IEnumerable<ChildItem> BuildDescription(ReportBuilder report, RegionBuilder2 region, BuildContext context)
    {

        // The scalar form has no leading or trailing term lists, so it writes no lines.
        if (this.GetKind() == BlockKind.Scalar)
        {

            return new ChildItem[0];

        }

        // Each non-zero coefficient adds a sign string chosen by its sign, then its absolute value
        // unless that is 1, then the term's display text. Example: coefficients 2 and -1 give the
        // positive sign, 2, the first term, then the negative sign and the second term with no 1.
        // Nodes that are not Accessor and zero coefficients add nothing.
        string leadingText = string.Empty;
        foreach (BaseNode node in this.LeadingTerms.Children)
        {
            Accessor accessor = node as Accessor;
            if (accessor != null)
            {
                // The term and its coefficient are each read through the region's conversions for
                // the matching Accessor key.
                CalcerTerm term = region.ApplyConversions(accessor, new Conversion[] { Accessor.TermKey });
                double coefficient = region.ApplyConversions(accessor, new Conversion[] { Accessor.CoefficientKey });
                if (coefficient != 0)
                {

                    if (coefficient > 0)
                    {

                        leadingText += StringDecoder.GetString(994831836);

                    }
                    else
                    {

                        leadingText += StringDecoder.GetString(994836406);

                    }

                    coefficient = Math.Abs(coefficient);
                    if (coefficient != 1)
                    {

                        // Convert.ToString on a double uses the current culture, so the decimal
                        // separator may differ by locale.
                        leadingText += Convert.ToString(coefficient);

                    }

                    leadingText += term.GetDisplayText();

                }
            }
        }

        // A line is written only when at least one term contributed, and it starts with a fixed
        // prefix string.
        if (leadingText != string.Empty)
        {

            report.AddText(StringDecoder.GetString(994606057) + leadingText, context, true, false, 0);

        }

        string trailingText = string.Empty;
        // Same sign and coefficient rules as the leading loop, but over Axis2 nodes, using the
        // selected offset's ToString as the text.
        foreach (BaseNode node in this.TrailingTerms.Children)
        {
            Axis2 axis = node as Axis2;
            if (axis != null)
            {

                IOffsetItem offset = region.ApplyConversions(axis, new Conversion[] { Axis2.SelectedItem });
                double coefficient = region.ApplyConversions(axis, new Conversion[] { Axis2.Weight });
                if (coefficient != 0)
                {

                    if (coefficient > 0)
                    {

                        trailingText += StringDecoder.GetString(994831836);

                    }
                    else
                    {

                        trailingText += StringDecoder.GetString(994836406);

                    }

                    coefficient = Math.Abs(coefficient);
                    if (coefficient != 1)
                    {

                        trailingText += Convert.ToString(coefficient);

                    }

                    trailingText += offset.ToString();

                }
            }
        }

        if (trailingText != string.Empty)
        {

            report.AddText(StringDecoder.GetString(994606070) + trailingText, context, true, false, 0);

        }

        // Output reaches the report through AddText, and every path returns an empty child array.
        return new ChildItem[0];

    }

}
