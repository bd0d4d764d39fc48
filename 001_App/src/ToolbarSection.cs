/*
 * Puts a list property into a command's design members, with three item commands that each create
 * a new element (beam, column or brace) attached to the owner command's first load case. Each
 * creator returns null when the owner has no columns. The handlers set a status text and refresh
 * the context only when an element was produced. Every creator passes the same records collection
 * that BuildQuery gives the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

[Serializable]
internal sealed class ToolbarSection : CommandBase
{
    internal ToolbarSection(CommandOwner owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts)
        : base(owner, command, name, hosts)
    {
    }

    /// <summary>
    /// Base members are added first, then the list from BuildQuery is added as one more property.
    /// </summary>
    protected override void AddDesignMembers(Dictionary<object, IDesignMember> members)
    {
        base.AddDesignMembers(members);
        AddProperty(BuildQuery());
    }

    /// <summary>
    /// The three ItemCommand entries add, in order, a beam, a column and a brace. The column action
    /// is written inline, while the beam and brace use named handlers; all three follow the same
    /// create, status, refresh pattern.
    /// </summary>
    internal override SortedObservableList<ChildItem2> BuildQuery() =>
        SortedObservableList<ChildItem2>.GetOrCreate(
            new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994641672)), StringDecoder.GetString(994745018), StringDecoder.GetString(994745018), StringDecoder.GetString(994818859), null),
            records,
            true,
            CaseTextSource,
            false,
            true,
            ViewMode.Default,
            new ItemCommand[]
            {
                new ItemCommand(
                    new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994641725)), StringDecoder.GetString(994651313), string.Empty, string.Empty, null),
                    OnAddBeam,
                    StringDecoder.GetString(994774351),
                    null,
                    string.Empty),
                new ItemCommand(
                    new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994641878)), StringDecoder.GetString(994641803), string.Empty, string.Empty, null),
                    items =>
                    {
                        // The created column is not kept here; only whether it is non-null decides
                        // if status and refresh run.
                        if (CreateColumn(string.Empty) != null)
                        {
                            GetContext().SetStatus(StringDecoder.GetString(994740445));
                            GetContext().Refresh();
                        }
                    },
                    StringDecoder.GetString(994774351),
                    null,
                    string.Empty),
                new ItemCommand(
                    new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994641811)), StringDecoder.GetString(994652136), string.Empty, string.Empty, null),
                    OnAddBrace,
                    StringDecoder.GetString(994774351),
                    null,
                    string.Empty)
            },
            null,
            null,
            null,
            false);

    private void OnAddBeam(IEnumerable items)
    {
        // When the owner command has no columns, nothing is created and the context is left
        // untouched.
        if (CreateBeam(string.Empty) != null)
        {
            GetContext().SetStatus(StringDecoder.GetString(994740445));
            GetContext().Refresh();
        }
    }

    private void OnAddBrace(IEnumerable items)
    {
        if (CreateBrace(string.Empty) != null)
        {
            GetContext().SetStatus(StringDecoder.GetString(994740445));
            GetContext().Refresh();
        }
    }

    internal BeamElement CreateBeam(string name)
    {
        // Only the first entry of Columns is used: with three load cases, the new beam attaches to
        // the first one.
        LoadCaseElement column = GetOwnerCommand().Columns.FirstOrDefault();
        if (column != null)
        {
            return new BeamElement(records, GetOwnerCommand(), name, column, ElementKind.Frame, Array.Empty<ICalcerHost>());
        }
        return null;
    }

    internal ColumnElement CreateColumn(string name)
    {
        LoadCaseElement column = GetOwnerCommand().Columns.FirstOrDefault();
        if (column != null)
        {
            // Mirrors CreateBeam but builds a ColumnElement of kind Frame; an empty Columns list
            // yields null.
            return new ColumnElement(records, GetOwnerCommand(), name, column, ElementKind.Frame, Array.Empty<ICalcerHost>());
        }
        return null;
    }

    internal BraceElement CreateBrace(string name)
    {
        LoadCaseElement column = GetOwnerCommand().Columns.FirstOrDefault();
        if (column != null)
        {
            // Unlike beams and columns, a brace is built without an element kind argument.
            return new BraceElement(records, GetOwnerCommand(), name, column, Array.Empty<ICalcerHost>());
        }
        return null;
    }
}
