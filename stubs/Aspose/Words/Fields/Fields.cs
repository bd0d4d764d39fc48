// Stand-in for Aspose.Words.Fields (a paid library, not to be used): fields inserted by
// DocumentBuilder.InsertField, kept with their code and shown result; written to Word files as
// simple fields.
namespace Aspose.Words.Fields
{
    public enum FieldType { FieldTOCEntry }

    /// <summary>A field: its code, and the text shown until Word updates it.</summary>
    public class Field : Node
    {
        internal Field(string code, string result)
        {
            FieldCode = code;
            Result = result ?? string.Empty;
        }

        /// <summary>The field code without the field braces.</summary>
        internal virtual string FieldCode { get; }

        internal string Result { get; set; }

        public override Node Clone(bool isCloneChildren) => (Field)MemberwiseClone();

        internal override string GetText() => Result;
    }

    /// <summary>A table-of-contents entry (TC field); it shows no text.</summary>
    public sealed class FieldTC : Field
    {
        internal FieldTC()
            : base("TC", string.Empty)
        {
        }

        public string Text { get; set; } = string.Empty;
        public string TypeIdentifier { get; set; } = string.Empty;
        public string EntryLevel { get; set; } = string.Empty;
        public bool OmitPageNumber { get; set; }

        internal override string FieldCode
        {
            get
            {
                string code = "TC \"" + Text.Replace("\"", "'") + "\"";
                if (TypeIdentifier.Length > 0) code += " \\f " + TypeIdentifier;
                if (EntryLevel.Length > 0) code += " \\l " + EntryLevel;
                if (OmitPageNumber) code += " \\n";
                return code;
            }
        }
    }
}
