using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using System.Collections;

using System.Data;
using System.Runtime.Remoting.Lifetime;

using System.Windows;
using System.Windows.Controls;



using GongSolutions.Wpf.DragDrop;
using GongSolutions.Wpf.DragDrop.Utilities;

internal sealed class DuplicateCommandHandler : ToolBase
{
    internal DuplicateCommandHandler(ToolContext Commanded) : base(Commanded, Commanded.GetScenarioManager())
    {
    }
    public override string ToString() { return StringDecoder.GetString(994774186); }

    // The items the command copies are the model's calculation items (CalcerBase): Duplicate is
    // their hook, and the scenarios, sections and materials the duplicate buttons list override it.
    // An item can be duplicated when its class makes copies, i.e. overrides that hook.
    private static bool CanDuplicate(CalcerBase item)
    {
        System.Reflection.MethodInfo hook;
        try
        {
            hook = item.GetType().GetMethod("Duplicate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        }
        catch (System.Reflection.AmbiguousMatchException)
        {
            // Two copy hooks on the way down (a class hiding CalcerBase's with its own) mean the
            // class does make copies.
            return true;
        }
        return hook != null && hook.DeclaringType != typeof(CalcerBase);
    }

    internal override IEnumerable<ICommand> GetCommands() { return new ICommand[] { BuildingDB.Commands.Scenarios.ComDuplicate.Duplicate }; }

    internal override bool CanExecuteCommand(CommandState IDProperty)
    {
        if (IDProperty.GetCommand() == BuildingDB.Commands.Scenarios.ComDuplicate.Duplicate)
        {
            if (IDProperty.GetCommandParameter() is CalcerBase c)
            {
                return CanDuplicate(c);
            }
            else
            {
                if (IDProperty.GetCommandParameter() is IEnumerable<object> objects)
                {
                    // A list parameter can duplicate only when it holds exactly one entity that
                    // allows it.
                    if (objects.Count() == 1 && objects.First() is CalcerBase pc)
                    {
                        return CanDuplicate(pc);
                    }
                }
            }
        }
        return false;
    }

    internal override void UpdateCommandState(CommandState IDProperty)
    {
        if (IDProperty.GetCommand() == BuildingDB.Commands.Scenarios.ComDuplicate.Duplicate)
        {
            IDProperty.SetEnabled(true);
            IDProperty.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState IDProperty)
    {
        if (IDProperty.GetCommand() == BuildingDB.Commands.Scenarios.ComDuplicate.Duplicate)
        {
            // A single entity parameter is duplicated without a fresh CanDuplicate check here.
            if (IDProperty.GetCommandParameter() is CalcerBase c)
            {
                c.Duplicate();
            }
            else
            {
                if (IDProperty.GetCommandParameter() is IEnumerable<object> objects)
                {
                    // Lists of any other length are ignored; the entity check is repeated before
                    // duplicating.
                    if (objects.Count() == 1)
                    {
                        foreach (var item in objects.Where(b => b is CalcerBase pc && CanDuplicate(pc)).ToArray())
                        {
                            (item as CalcerBase)?.Duplicate();
                        }
                    }
                }
            }
            ResetState();
            IDProperty.SetEnabled(true);
            // The tool always ends after one duplicate, even when nothing was duplicated.
            return CommandResult.Cancel;
        }
        return CommandResult.Cancel;
    }
}
