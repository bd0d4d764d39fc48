using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// Base of the dialog rows and option records: raises change notifications and checks the
/// record against its validation rules. A rule names the properties it depends on; when one of
/// them changes (autoUpdate) the rule runs again and its message is listed under each of those
/// properties while the rule holds. With autoCategory the messages are listed for the whole
/// record as well (GetErrors with a null or empty name).
/// </summary>
internal abstract class ItemBase : INotifyPropertyChanged, INotifyDataErrorInfo
{
    /// <summary>
    /// A check of the record; it returns true when its condition holds, which marks the record as
    /// failing the rule.
    /// </summary>
    internal delegate bool ValidationRule();

    private sealed class RuleEntry
    {
        internal string Message;
        internal ValidationRule Rule;
        internal string[] Properties;
    }

    private readonly bool autoUpdate;
    private readonly bool autoCategory;
    private readonly List<RuleEntry> rules = new List<RuleEntry>();
    private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

    protected ItemBase(bool autoUpdate, bool autoCategory)
    {
        this.autoUpdate = autoUpdate;
        this.autoCategory = autoCategory;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    public bool HasErrors => errors.Count > 0;

    public IEnumerable GetErrors(string propertyName)
    {
        if (string.IsNullOrEmpty(propertyName))
        {
            return autoCategory ? errors.Values.SelectMany(list => list).Distinct().ToList() : new List<string>();
        }
        return errors.TryGetValue(propertyName, out List<string> list) ? list.ToList() : new List<string>();
    }

    /// <summary>
    /// Adds a rule and runs it at once, so a record that starts out failing shows it.
    /// </summary>
    protected void AddValidationRule(string message, ValidationRule rule, params string[] properties)
    {
        RuleEntry entry = new RuleEntry { Message = message, Rule = rule, Properties = properties ?? new string[0] };
        rules.Add(entry);
        Check(entry);
    }

    /// <summary>
    /// Runs every rule again.
    /// </summary>
    internal void Validate()
    {
        foreach (RuleEntry entry in rules)
        {
            Check(entry);
        }
    }

    private void Check(RuleEntry entry)
    {
        bool fails = entry.Rule();
        foreach (string property in entry.Properties)
        {
            errors.TryGetValue(property, out List<string> list);
            bool listed = list != null && list.Contains(entry.Message);
            if (fails == listed)
            {
                continue;
            }
            if (fails)
            {
                if (list == null)
                {
                    errors[property] = list = new List<string>();
                }
                list.Add(entry.Message);
            }
            else
            {
                list.Remove(entry.Message);
                if (list.Count == 0)
                {
                    errors.Remove(property);
                }
            }
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(property));
        }
    }

    protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        if (autoUpdate)
        {
            foreach (RuleEntry entry in rules.Where(r => r.Properties.Contains(propertyName)).ToList())
            {
                Check(entry);
            }
        }
    }

    protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) => OnPropertyChanged(propertyName);

    protected void RaisePropertyChangedEvent([CallerMemberName] string propertyName = null) => OnPropertyChanged(propertyName);

    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null) => OnPropertyChanged(propertyName);
}
