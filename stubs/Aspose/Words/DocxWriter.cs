// Part of the stand-in for Aspose.Words (a paid library, not to be used): writes the in-memory
// document as a Word (.docx) file through DocumentFormat.OpenXml.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using Aspose.Words.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace Aspose.Words
{
    internal static class DocxWriter
    {
        private const long EmuPerPoint = 12700;

        internal static void Write(Document doc, Stream stream)
        {
            using (WordprocessingDocument word = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = word.AddMainDocumentPart();
                var body = new W.Body();
                main.Document = new W.Document(body);
                if (!doc.PageColor.IsEmpty)
                {
                    main.Document.PrependChild(new W.DocumentBackground { Color = Hex(doc.PageColor) });
                    main.AddNewPart<DocumentSettingsPart>().Settings = new W.Settings(new W.DisplayBackgroundShape());
                }
                if (doc.Styles.Any())
                {
                    main.AddNewPart<StyleDefinitionsPart>().Styles = new W.Styles(doc.Styles.Select(s => new W.Style(
                        new W.StyleName { Val = s.Name },
                        new W.StyleParagraphProperties(new W.Justification { Val = Justify(s.ParagraphFormat.Alignment) }),
                        RunProperties(s.Font)) { Type = W.StyleValues.Paragraph, StyleId = StyleId(s) }));
                }
                Section[] sections = doc.Sections.ToArray();
                for (int i = 0; i < sections.Length; i++)
                {
                    Section section = sections[i];
                    foreach (Node node in section.Body.Children)
                    {
                        body.Append(Block(node, main));
                    }
                    W.SectionProperties properties = SectionProperties(section, main);
                    if (i == sections.Length - 1)
                    {
                        body.Append(properties);
                    }
                    else
                    {
                        body.Append(new W.Paragraph(new W.ParagraphProperties(properties)));
                    }
                }
                main.Document.Save();
            }
        }

        private static W.SectionProperties SectionProperties(Section section, MainDocumentPart main)
        {
            PageSetup setup = section.PageSetup;
            var properties = new W.SectionProperties();
            foreach (Story story in section.HeadersFooters)
            {
                HeaderFooterType type = story.HeaderFooterType.Value;
                var kind = type == HeaderFooterType.HeaderFirst || type == HeaderFooterType.FooterFirst ? W.HeaderFooterValues.First : W.HeaderFooterValues.Default;
                if (type == HeaderFooterType.HeaderFirst || type == HeaderFooterType.HeaderPrimary)
                {
                    HeaderPart part = main.AddNewPart<HeaderPart>();
                    part.Header = new W.Header(story.Children.Select(n => Block(n, part)));
                    part.Header.Save();
                    properties.Append(new W.HeaderReference { Type = kind, Id = main.GetIdOfPart(part) });
                }
                else
                {
                    FooterPart part = main.AddNewPart<FooterPart>();
                    part.Footer = new W.Footer(story.Children.Select(n => Block(n, part)));
                    part.Footer.Save();
                    properties.Append(new W.FooterReference { Type = kind, Id = main.GetIdOfPart(part) });
                }
            }
            properties.Append(new W.PageSize
            {
                Width = Twips(setup.PageWidth),
                Height = Twips(setup.PageHeight),
                Orient = setup.Orientation == Orientation.Landscape ? W.PageOrientationValues.Landscape : W.PageOrientationValues.Portrait,
            });
            properties.Append(new W.PageMargin
            {
                Top = (int)Twips(setup.TopMargin),
                Bottom = (int)Twips(setup.BottomMargin),
                Left = Twips(setup.LeftMargin),
                Right = Twips(setup.RightMargin),
                Header = Twips(setup.HeaderDistance),
                Footer = Twips(setup.HeaderDistance),
                Gutter = 0,
            });
            if (setup.DifferentFirstPageHeaderFooter)
            {
                properties.Append(new W.TitlePage());
            }
            return properties;
        }

        private static OpenXmlElement Block(Node node, OpenXmlPart part)
        {
            return node is Table table ? Table(table, part) : Paragraph((Paragraph)node, part, false);
        }

        private static W.Paragraph Paragraph(Paragraph paragraph, OpenXmlPart part, bool inCell)
        {
            ParagraphFormat format = paragraph.ParagraphFormat;
            var properties = new W.ParagraphProperties();
            if (format.Style != null)
            {
                properties.Append(new W.ParagraphStyleId { Val = StyleId(format.Style) });
            }
            if (format.KeepWithNext)
            {
                properties.Append(new W.KeepNext());
            }
            if (format.Bidi)
            {
                properties.Append(new W.BiDi());
            }
            properties.Append(new W.Justification { Val = Justify(format.Alignment) });
            var result = new W.Paragraph(properties);
            foreach (Node node in paragraph.Children)
            {
                switch (node)
                {
                    case Run run:
                        result.Append(Run(run, inCell));
                        break;
                    case Field field:
                        result.Append(new W.SimpleField(new W.Run(new W.Text(field.Result) { Space = SpaceProcessingModeValues.Preserve }))
                        {
                            Instruction = " " + field.FieldCode + " ",
                            Dirty = true,
                        });
                        break;
                    case Shape shape:
                        result.Append(new W.Run(Picture(shape, part)));
                        break;
                }
            }
            return result;
        }

        // A form feed is a page break, a vertical tab a line break; inside a table cell both are
        // written as a line break.
        private static W.Run Run(Run run, bool inCell)
        {
            var result = new W.Run(RunProperties(run.Font));
            string[] parts = run.Text.Split('\f', '\v');
            for (int i = 0, at = 0; i < parts.Length; at += parts[i].Length + 1, i++)
            {
                if (i > 0)
                {
                    result.Append(inCell || run.Text[at - 1] == '\v' ? new W.Break() : new W.Break { Type = W.BreakValues.Page });
                }
                if (parts[i].Length > 0)
                {
                    result.Append(new W.Text(parts[i]) { Space = SpaceProcessingModeValues.Preserve });
                }
            }
            return result;
        }

        private static W.RunProperties RunProperties(Font font)
        {
            var properties = new W.RunProperties(
                new W.RunFonts { Ascii = font.Name, HighAnsi = font.Name, EastAsia = font.NameFarEast, ComplexScript = font.NameBi });
            if (font.Bold)
            {
                properties.Append(new W.Bold());
            }
            if (font.BoldBi)
            {
                properties.Append(new W.BoldComplexScript());
            }
            if (!font.Color.IsEmpty)
            {
                properties.Append(new W.Color { Val = Hex(font.Color) });
            }
            properties.Append(new W.FontSize { Val = HalfPoints(font.Size) });
            properties.Append(new W.FontSizeComplexScript { Val = HalfPoints(font.SizeBi) });
            if (font.Bidi)
            {
                properties.Append(new W.RightToLeftText());
            }
            return properties;
        }

        private static W.Table Table(Table table, OpenXmlPart part)
        {
            var borderValue = table.BorderStyle == LineStyle.None ? W.BorderValues.None : W.BorderValues.Single;
            uint size = (uint)Math.Max(2, Math.Round(table.BorderWidth * 8));
            string color = Hex(table.BorderColor);
            var properties = new W.TableProperties(
                Width<W.TableWidth>(table.PreferredWidth),
                new W.TableBorders(
                    new W.TopBorder { Val = borderValue, Size = size, Color = color },
                    new W.LeftBorder { Val = borderValue, Size = size, Color = color },
                    new W.BottomBorder { Val = borderValue, Size = size, Color = color },
                    new W.RightBorder { Val = borderValue, Size = size, Color = color },
                    new W.InsideHorizontalBorder { Val = borderValue, Size = size, Color = color },
                    new W.InsideVerticalBorder { Val = borderValue, Size = size, Color = color }));
            if (table.FixedColumnWidths)
            {
                properties.Append(new W.TableLayout { Type = W.TableLayoutValues.Fixed });
            }
            if (table.AllowCellSpacing)
            {
                properties.Append(new W.TableCellSpacing { Width = Twips(table.CellSpacing).ToString(), Type = W.TableWidthUnitValues.Dxa });
            }
            properties.Append(new W.TableCellMarginDefault(
                new W.TopMargin { Width = Twips(table.TopPadding).ToString(), Type = W.TableWidthUnitValues.Dxa },
                new W.TableCellLeftMargin { Width = (short)Twips(table.LeftPadding), Type = W.TableWidthValues.Dxa },
                new W.BottomMargin { Width = Twips(table.BottomPadding).ToString(), Type = W.TableWidthUnitValues.Dxa },
                new W.TableCellRightMargin { Width = (short)Twips(table.RightPadding), Type = W.TableWidthValues.Dxa }));
            var result = new W.Table(properties);
            int columns = table.Rows.Select(r => r.Cells.Count).DefaultIfEmpty(0).Max();
            result.Append(new W.TableGrid(Enumerable.Range(0, columns).Select(i => new W.GridColumn())));
            foreach (Row row in table.Rows)
            {
                var rowProperties = new W.TableRowProperties();
                if (!row.RowFormat.AllowBreakAcrossPages)
                {
                    rowProperties.Append(new W.CantSplit());
                }
                if (row.RowFormat.HeadingFormat)
                {
                    rowProperties.Append(new W.TableHeader());
                }
                var resultRow = new W.TableRow(rowProperties);
                foreach (Cell cell in row.Cells)
                {
                    resultRow.Append(Cell(cell, part));
                }
                result.Append(resultRow);
            }
            return result;
        }

        private static W.TableCell Cell(Cell cell, OpenXmlPart part)
        {
            CellFormat format = cell.CellFormat;
            var properties = new W.TableCellProperties(Width<W.TableCellWidth>(format.PreferredWidth));
            if (format.HorizontalMerge != CellMerge.None)
            {
                properties.Append(new W.HorizontalMerge { Val = format.HorizontalMerge == CellMerge.First ? W.MergedCellValues.Restart : W.MergedCellValues.Continue });
            }
            if (format.VerticalMerge != CellMerge.None)
            {
                properties.Append(new W.VerticalMerge { Val = format.VerticalMerge == CellMerge.First ? W.MergedCellValues.Restart : W.MergedCellValues.Continue });
            }
            if (!format.Shading.BackgroundPatternColor.IsEmpty)
            {
                properties.Append(new W.Shading { Val = W.ShadingPatternValues.Clear, Color = "auto", Fill = Hex(format.Shading.BackgroundPatternColor) });
            }
            properties.Append(new W.TableCellMargin(
                new W.TopMargin { Width = Twips(format.TopPadding).ToString(), Type = W.TableWidthUnitValues.Dxa },
                new W.LeftMargin { Width = Twips(format.LeftPadding).ToString(), Type = W.TableWidthUnitValues.Dxa },
                new W.BottomMargin { Width = Twips(format.BottomPadding).ToString(), Type = W.TableWidthUnitValues.Dxa },
                new W.RightMargin { Width = Twips(format.RightPadding).ToString(), Type = W.TableWidthUnitValues.Dxa }));
            properties.Append(new W.TableCellVerticalAlignment { Val = format.VerticalAlignment == CellVerticalAlignment.Center ? W.TableVerticalAlignmentValues.Center : W.TableVerticalAlignmentValues.Top });
            var result = new W.TableCell(properties);
            foreach (Node node in cell.Children)
            {
                result.Append(node is Paragraph paragraph ? Paragraph(paragraph, part, true) : Block(node, part));
            }
            // Every cell ends with a paragraph.
            if (!(result.LastChild is W.Paragraph))
            {
                result.Append(new W.Paragraph());
            }
            return result;
        }

        private static T Width<T>(PreferredWidth width) where T : W.TableWidthType, new()
        {
            if (width.Value < 0)
            {
                return new T { Width = "0", Type = W.TableWidthUnitValues.Auto };
            }
            return width.IsPercent
                ? new T { Width = ((int)Math.Round(width.Value * 50)).ToString(), Type = W.TableWidthUnitValues.Pct }
                : new T { Width = Twips(width.Value).ToString(), Type = W.TableWidthUnitValues.Dxa };
        }

        // An inline picture: the PNG bytes go into an image part of the part that holds the run.
        private static W.Drawing Picture(Shape shape, OpenXmlPart part)
        {
            ImagePart imagePart = part is HeaderPart header ? header.AddImagePart(ImagePartType.Png)
                : part is FooterPart footer ? footer.AddImagePart(ImagePartType.Png)
                : ((MainDocumentPart)part).AddImagePart(ImagePartType.Png);
            using (var stream = new MemoryStream(shape.ImageBytes))
            {
                imagePart.FeedData(stream);
            }
            string id = part.GetIdOfPart(imagePart);
            long cx = (long)(shape.Width * EmuPerPoint);
            long cy = (long)(shape.Height * EmuPerPoint);
            uint number = (uint)Math.Abs(id.GetHashCode() % 100000) + 1;
            return new W.Drawing(new DW.Inline(
                new DW.Extent { Cx = cx, Cy = cy },
                new DW.DocProperties { Id = number, Name = "Picture " + number },
                new A.Graphic(new A.GraphicData(
                    new PIC.Picture(
                        new PIC.NonVisualPictureProperties(
                            new PIC.NonVisualDrawingProperties { Id = 0U, Name = "Picture " + number + ".png" },
                            new PIC.NonVisualPictureDrawingProperties()),
                        new PIC.BlipFill(new A.Blip { Embed = id }, new A.Stretch(new A.FillRectangle())),
                        new PIC.ShapeProperties(
                            new A.Transform2D(new A.Offset { X = 0L, Y = 0L }, new A.Extents { Cx = cx, Cy = cy }),
                            new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
            {
                DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U,
            });
        }

        private static W.JustificationValues Justify(ParagraphAlignment alignment)
        {
            switch (alignment)
            {
                case ParagraphAlignment.Center: return W.JustificationValues.Center;
                case ParagraphAlignment.Right: return W.JustificationValues.Right;
                case ParagraphAlignment.Justify: return W.JustificationValues.Both;
                default: return W.JustificationValues.Left;
            }
        }

        private static string StyleId(Style style) => new string(style.Name.Where(char.IsLetterOrDigit).ToArray()) is string id && id.Length > 0 ? id : "Style" + style.Name.GetHashCode();

        private static string Hex(Color color) => $"{color.R:X2}{color.G:X2}{color.B:X2}";

        private static string HalfPoints(double points) => ((int)Math.Round(points * 2)).ToString();

        private static uint Twips(double points) => (uint)Math.Max(0, Math.Round(points * 20));
    }
}
