/*
 * Holds a label, a description, an enabled flag and a level, each behind a getter and a setter
 * that raises a change notification only when the value really changes. The constructor registers
 * five validation rules with ItemBase. Each rule pairs a predicate on these values with the same
 * key or keys that the matching setters pass to NotifyPropertyChanged.
 */
using System.Runtime.CompilerServices;
using System.Text;

namespace Auto_ETABS_5
{
    internal sealed class ValidatedOptions : ItemBase
    {
        private bool enabled;
        private string label = string.Empty;
        private string description = string.Empty;
        /// <summary>
        /// The field is internal and writable from outside the class; assigning it directly skips
        /// the notification that SetLevel raises.
        /// </summary>
        internal int level;

        internal ValidatedOptions()
            : base(true, true)
        {
            this.AddValidationRule(StringDecoder.GetString(994996622), new ItemBase.ValidationRule(IsLevelNegative), StringDecoder.GetString(994996634));
            this.AddValidationRule(StringDecoder.GetString(994996652), new ItemBase.ValidationRule(IsLabelEmpty), StringDecoder.GetString(994996300));
            this.AddValidationRule(StringDecoder.GetString(994996316), new ItemBase.ValidationRule(IsDescriptionInvalid), StringDecoder.GetString(994996322));
            this.AddValidationRule(StringDecoder.GetString(994996339), new ItemBase.ValidationRule(IsDisabled), StringDecoder.GetString(994996268));
            // This rule reads both level and label, so it lists the notification keys of both.
            this.AddValidationRule(StringDecoder.GetString(994996281), new ItemBase.ValidationRule(IsLevelAndLabelConflict), StringDecoder.GetString(994996634), StringDecoder.GetString(994996300));
        }

        internal string GetLabel()
        {
            return this.label;
        }

        internal void SetLabel(string b)
        {
            // Strings are compared by value, so setting an equal string raises no notification.
            if (this.label != b)
            {
                this.label = b;
                this.NotifyPropertyChanged(StringDecoder.GetString(994996300));
            }
        }

        internal string GetDescription()
        {
            return this.description;
        }

        internal void SetDescription(string b)
        {
            if (this.description != b)
            {
                this.description = b;
                this.NotifyPropertyChanged(StringDecoder.GetString(994996322));
            }
        }

        internal bool GetEnabled()
        {
            return this.enabled;
        }

        internal void SetEnabled(bool b)
        {
            if (this.enabled != b)
            {
                this.enabled = b;
                this.NotifyPropertyChanged(StringDecoder.GetString(994996268));
            }
        }
        internal int GetLevel()
        {
            return this.level;
        }

        internal void SetLevel(int b)
        {
            if (this.level != b)
            {
                this.level = b;
                this.NotifyPropertyChanged(StringDecoder.GetString(994996634));
            }
        }

        private bool IsLevelNegative()
        {
            return this.GetLevel() < 0;
        }

        private bool IsLabelEmpty()
        {
            // A null label does not equal string.Empty, so this returns false for null.
            return this.GetLabel() == string.Empty;
        }

        private bool IsDescriptionInvalid()
        {
            // Compares against a fixed string from StringDecoder rather than testing for empty
            // text as IsLabelEmpty does.
            return this.GetDescription() == StringDecoder.GetString(994996438);
        }

        private bool IsDisabled()
        {
            return !this.GetEnabled();
        }

        private bool IsLevelAndLabelConflict()
        {
            // Both conditions must hold, a level of exactly 55 and a label equal to a fixed string
            // from StringDecoder; neither one alone satisfies the rule.
            return this.GetLevel() == 55 && this.GetLabel() == StringDecoder.GetString(994996459);
        }
    }
}
