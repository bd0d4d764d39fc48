// Stand-in for Aspose.Words (a paid library, not to be used): the document tree the program builds
// through DocumentBuilder, kept in memory and written out by Document.Save. Only the members that
// 001_App calls, written from its callers.
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Words
{
    /// <summary>A part of the document tree.</summary>
    public abstract class Node
    {
        internal CompositeNode ParentNode { get; set; }

        public abstract Node Clone(bool isCloneChildren);

        /// <summary>The plain text of this node, in order.</summary>
        internal virtual string GetText() => string.Empty;
    }

    /// <summary>A node that holds other nodes.</summary>
    public abstract class CompositeNode : Node
    {
        internal readonly List<Node> Children = new List<Node>();

        /// <summary>A snapshot of the child nodes.</summary>
        public IReadOnlyList<Node> ChildNodes => Children.ToList();

        public Node AppendChild(Node node)
        {
            node.ParentNode?.Children.Remove(node);
            node.ParentNode = this;
            Children.Add(node);
            return node;
        }

        internal T CloneChildrenInto<T>(T copy, bool isCloneChildren) where T : CompositeNode
        {
            if (isCloneChildren)
            {
                foreach (Node child in Children)
                {
                    copy.AppendChild(child.Clone(true));
                }
            }
            return copy;
        }

        internal override string GetText() => string.Concat(Children.Select(c => c.GetText()));
    }

    /// <summary>A run of text with one font.</summary>
    internal sealed class Run : Node
    {
        internal Run(string text, Font font)
        {
            Text = text;
            Font = font;
        }

        internal string Text { get; }

        internal Font Font { get; }

        public override Node Clone(bool isCloneChildren) => new Run(Text, Font.Clone());

        internal override string GetText() => Text;
    }

    /// <summary>A paragraph: runs, fields and inline shapes.</summary>
    public sealed class Paragraph : CompositeNode
    {
        internal Paragraph(ParagraphFormat format)
        {
            ParagraphFormat = format;
        }

        public ParagraphFormat ParagraphFormat { get; }

        /// <summary>True for the last paragraph of a table cell.</summary>
        public bool IsEndOfCell => ParentNode is Tables.Cell cell && cell.Children.OfType<Paragraph>().LastOrDefault() == this;

        public override Node Clone(bool isCloneChildren) => CloneChildrenInto(new Paragraph(ParagraphFormat.Clone()), isCloneChildren);
    }

    /// <summary>The main text, or one header or footer, of a section.</summary>
    internal sealed class Story : CompositeNode
    {
        internal Story(HeaderFooterType? headerFooterType)
        {
            HeaderFooterType = headerFooterType;
        }

        /// <summary>Null for the body.</summary>
        internal HeaderFooterType? HeaderFooterType { get; }

        public override Node Clone(bool isCloneChildren) => CloneChildrenInto(new Story(HeaderFooterType), isCloneChildren);
    }

    /// <summary>A section: page setup, body, headers and footers.</summary>
    internal sealed class Section : CompositeNode
    {
        internal Section()
        {
            AppendChild(new Story(null));
        }

        internal PageSetup PageSetup { get; private set; } = new PageSetup();

        internal Story Body => Children.OfType<Story>().First(s => s.HeaderFooterType == null);

        internal IEnumerable<Story> HeadersFooters => Children.OfType<Story>().Where(s => s.HeaderFooterType != null);

        /// <summary>The header or footer of that type, made on first use.</summary>
        internal Story GetHeaderFooter(HeaderFooterType type)
        {
            Story story = HeadersFooters.FirstOrDefault(s => s.HeaderFooterType == type);
            if (story == null)
            {
                story = new Story(type);
                AppendChild(story);
            }
            return story;
        }

        public override Node Clone(bool isCloneChildren)
        {
            var copy = new Section { PageSetup = PageSetup.Clone() };
            if (isCloneChildren)
            {
                copy.Children.Clear();
                CloneChildrenInto(copy, true);
            }
            return copy;
        }
    }
}
