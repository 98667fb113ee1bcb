// Replacement of iText 7.1's iText.Layout (Document, Table, Cell, Paragraph, Image, LineSeparator, borders, alignments,
// CellRenderer) for belriVex's ReportSharp reports. Elements keep iText 7's properties and defaults (Helvetica 12, cell
// padding 2 with 0.5pt black borders, paragraph margins 4, font/colour/alignment inherited from cell to paragraph) and are
// laid out with iTextSharp.LGPLv2.Core when added to the Document: tables break across pages, row/column spans, links.
using System;
using System.Collections.Generic;
using System.Linq;
using iText.IO.Image;
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Action;
using iText.Kernel.Pdf.Canvas.Draw;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using iText.Layout.Renderer;
using Its = iTextSharp.text;
using ItsPdf = iTextSharp.text.pdf;

namespace iText.Layout
{
    public class Document
    {
        private readonly Its.Document documento;
        private readonly ItsPdf.PdfWriter escritor;
        private readonly PdfWriter destino;

        public Document(PdfDocument pdfDoc, PageSize pageSize)
        {
            destino = pdfDoc.Writer;
            documento = new Its.Document(new Its.Rectangle(pageSize.Width, pageSize.Height), 36, 36, 36, 36);
            escritor = ItsPdf.PdfWriter.GetInstance(documento, destino.Stream);
            escritor.CloseStream = false; // closed (or not) by Close, as SetCloseStream asked
        }

        public void SetMargins(float topMargin, float rightMargin, float bottomMargin, float leftMargin)
        {
            documento.SetMargins(leftMargin, rightMargin, topMargin, bottomMargin);
        }

        public Document Add(IBlockElement element) { return Agregar((AbstractElement)element); }

        public Document Add(Image image) { return Agregar(image); }

        /// <summary>Finishes the PDF (an empty document gets one blank page) and closes the stream unless SetCloseStream(false).</summary>
        public void Close()
        {
            if (!documento.IsOpen()) documento.Open();
            escritor.PageEmpty = false;
            documento.Close();
            if (destino.CloseStream) destino.Stream.Dispose();
        }

        private Document Agregar(AbstractElement elemento)
        {
            if (!documento.IsOpen()) documento.Open();
            documento.Add(elemento.ToPdf(Style.Default(documento.PageSize.Width - documento.LeftMargin - documento.RightMargin)));
            return this;
        }
    }
}

namespace iText.Layout.Borders
{
    /// <summary>Only the default cell border (solid, 0.5pt, black) and NO_BORDER (null, as in iText) exist here.</summary>
    public class Border
    {
        public static readonly Border NO_BORDER = null;
        internal static readonly Border Solid = new Border();
        private Border() { }
    }
}

namespace iText.Layout.Properties
{
    public enum TextAlignment { LEFT, CENTER, RIGHT }

    public enum HorizontalAlignment { LEFT, CENTER, RIGHT }

    public enum VerticalAlignment { TOP, MIDDLE, BOTTOM }

    public class UnitValue
    {
        public const int POINT = 1;
        public const int PERCENT = 2;
        internal readonly int Type;
        internal readonly float Value;

        public UnitValue(int unitType, float value)
        {
            Type = unitType;
            Value = value;
        }

        public static UnitValue CreatePercentValue(float value) { return new UnitValue(PERCENT, value); }

        /// <summary>Relative widths turned into percentages that add up to 100.</summary>
        public static UnitValue[] CreatePercentArray(float[] values)
        {
            float total = values.Sum();
            return values.Select(v => CreatePercentValue(v * 100 / total)).ToArray();
        }
    }
}

namespace iText.Layout.Renderer
{
    public interface IRenderer
    {
    }

    /// <summary>
    /// Base for custom cell renderers. Cells are drawn by this replacement's table layout; a subclass acts through the
    /// properties of its cell (e.g. the cell's action makes the drawn area a link).
    /// </summary>
    public class CellRenderer : IRenderer
    {
        protected readonly Cell modelElement;
        public CellRenderer(Cell modelElement) { this.modelElement = modelElement; }
    }
}

namespace iText.Layout.Element
{
    public interface IElement
    {
    }

    public interface IBlockElement : IElement
    {
    }

    /// <summary>Inherited text properties resolved from the document down to a paragraph.</summary>
    internal sealed class Style
    {
        internal PdfFont Font;
        internal float Size;
        internal Color Color;
        internal TextAlignment Alignment;
        internal float Width;

        internal static Style Default(float width)
        {
            return new Style { Font = PdfFontFactory.CreateFont("Helvetica"), Size = 12, Color = ColorConstants.BLACK, Alignment = TextAlignment.LEFT, Width = width };
        }

        internal Style For(AbstractElement e)
        {
            return new Style { Font = e.font ?? Font, Size = e.fontSize ?? Size, Color = e.fontColor ?? Color, Alignment = e.textAlignment ?? Alignment, Width = Width };
        }

        internal Its.Font ToFont() { return new Its.Font(Font.Base, Size, Its.Font.NORMAL, Color.Base); }

        internal static int ToPdf(TextAlignment a)
        {
            return a == TextAlignment.CENTER ? Its.Element.ALIGN_CENTER : a == TextAlignment.RIGHT ? Its.Element.ALIGN_RIGHT : Its.Element.ALIGN_LEFT;
        }
    }

    public abstract class AbstractElement : IElement
    {
        internal PdfFont font;
        internal float? fontSize;
        internal Color fontColor;
        internal TextAlignment? textAlignment;
        internal HorizontalAlignment? horizontalAlignment;
        internal float marginTop, marginRight, marginBottom, marginLeft;

        internal abstract Its.IElement ToPdf(Style parent);
    }

    public abstract class AbstractElement<T> : AbstractElement where T : AbstractElement<T>
    {
        public T SetFont(PdfFont font) { this.font = font; return (T)this; }
        public T SetFontSize(float fontSize) { this.fontSize = fontSize; return (T)this; }
        public T SetFontColor(Color fontColor) { this.fontColor = fontColor; return (T)this; }
        public T SetTextAlignment(TextAlignment alignment) { textAlignment = alignment; return (T)this; }

        /// <summary>Places the element itself (an image or a table) inside its container; it does not align text.</summary>
        public T SetHorizontalAlignment(HorizontalAlignment alignment) { horizontalAlignment = alignment; return (T)this; }

        public T SetMarginTop(float value) { marginTop = value; return (T)this; }
        public T SetMarginRight(float value) { marginRight = value; return (T)this; }
        public T SetMarginBottom(float value) { marginBottom = value; return (T)this; }
        public T SetMarginLeft(float value) { marginLeft = value; return (T)this; }

        internal int PdfHorizontalAlignment()
        {
            return horizontalAlignment == HorizontalAlignment.CENTER ? Its.Element.ALIGN_CENTER
                : horizontalAlignment == HorizontalAlignment.RIGHT ? Its.Element.ALIGN_RIGHT : Its.Element.ALIGN_LEFT;
        }
    }

    public class Paragraph : AbstractElement<Paragraph>, IBlockElement
    {
        private readonly string text;

        public Paragraph(string text)
        {
            this.text = text ?? "";
            marginTop = marginBottom = 4;
        }

        internal override Its.IElement ToPdf(Style parent)
        {
            var estilo = parent.For(this);
            var p = new Its.Paragraph(text, estilo.ToFont())
            {
                Alignment = Style.ToPdf(estilo.Alignment),
                SpacingBefore = marginTop,
                SpacingAfter = marginBottom,
                IndentationLeft = marginLeft,
                IndentationRight = marginRight
            };
            p.SetLeading(0, 1.35f);
            return p;
        }
    }

    public class Image : AbstractElement<Image>
    {
        private readonly ImageData data;
        private float? width, height;

        public Image(ImageData img) { data = img; }

        public Image SetWidth(float width) { this.width = width; return this; }

        public Image SetHeight(float height) { this.height = height; return this; }

        /// <summary>Scales the image, keeping its aspect ratio, to the largest size inside the box.</summary>
        public Image ScaleToFit(float fitWidth, float fitHeight)
        {
            float escala = Math.Min(fitWidth / data.Image.Width, fitHeight / data.Image.Height);
            width = data.Image.Width * escala;
            height = data.Image.Height * escala;
            return this;
        }

        /// <summary>Width of the image plus its side margins.</summary>
        internal float OuterWidth() { return Size()[0] + marginLeft + marginRight; }

        private float[] Size()
        {
            float w0 = data.Image.Width, h0 = data.Image.Height;
            return new[] { width ?? (height.HasValue ? w0 * height.Value / h0 : w0), height ?? (width.HasValue ? h0 * width.Value / w0 : h0) };
        }

        internal override Its.IElement ToPdf(Style parent)
        {
            var img = Its.Image.GetInstance(data.Image);
            var tamano = Size();
            img.ScaleAbsolute(tamano[0], tamano[1]);
            // A line holding only the image, so that margins and alignment place it as iText does.
            var p = new Its.Paragraph(new Its.Chunk(img, 0, 0, true))
            {
                Alignment = PdfHorizontalAlignment(),
                IndentationLeft = marginLeft,
                IndentationRight = marginRight,
                SpacingBefore = marginTop,
                SpacingAfter = marginBottom
            };
            return p;
        }
    }

    public class LineSeparator : AbstractElement<LineSeparator>, IBlockElement
    {
        private readonly DottedLine linea;

        /// <summary>A full-width line drawn by the given drawer (DottedLine is the only drawer here).</summary>
        public LineSeparator(ILineDrawer lineDrawer) { linea = (DottedLine)lineDrawer; }

        internal override Its.IElement ToPdf(Style parent)
        {
            var separador = new ItsPdf.draw.DottedLineSeparator { LineWidth = linea.LineWidth, Gap = linea.Gap, Percentage = 100 };
            var p = new Its.Paragraph(new Its.Chunk(separador)) { SpacingBefore = marginTop, SpacingAfter = marginBottom };
            p.SetLeading(linea.LineWidth + 2, 0);
            return p;
        }
    }

    public class Table : AbstractElement<Table>, IBlockElement
    {
        private readonly float[] columnas;
        private readonly List<Cell> celdas = new List<Cell>();
        private UnitValue ancho;

        public Table(UnitValue[] columnWidths) { columnas = columnWidths.Select(u => u.Value).ToArray(); }

        public Table SetWidth(UnitValue width) { ancho = width; return this; }

        public Table AddCell(Cell cell) { celdas.Add(cell); return this; }

        internal override Its.IElement ToPdf(Style parent)
        {
            var estilo = parent.For(this);
            float anchoTabla = ancho == null ? estilo.Width : ancho.Type == UnitValue.PERCENT ? estilo.Width * ancho.Value / 100 : ancho.Value;
            var tabla = new ItsPdf.PdfPTable(AnchosColumnas(anchoTabla))
            {
                TotalWidth = anchoTabla,
                LockedWidth = true,
                SpacingBefore = marginTop,
                SpacingAfter = marginBottom,
                HorizontalAlignment = PdfHorizontalAlignment()
            };
            foreach (var celda in celdas) tabla.AddCell(celda.ToPdfCell(estilo));
            // An unfinished last row is closed with empty, borderless cells, as iText does.
            tabla.DefaultCell.Border = Its.Rectangle.NO_BORDER;
            tabla.CompleteRow();
            return tabla;
        }

        /// <summary>
        /// Column widths in points from the relative widths; as in iText's automatic table layout, a column whose
        /// images need more room is widened and the room is taken from the other columns.
        /// </summary>
        private float[] AnchosColumnas(float anchoTabla)
        {
            int n = columnas.Length, col = 0;
            float total = columnas.Sum();
            var anchos = columnas.Select(c => c / total * anchoTabla).ToArray();
            var minimos = new float[n];
            var filasOcupadas = new int[n];
            foreach (var celda in celdas)
            {
                // Next free position, row by row, skipping columns taken by row spans from above.
                while (col == n || filasOcupadas[col] > 0)
                {
                    if (col == n)
                    {
                        col = 0;
                        for (int i = 0; i < n; i++) if (filasOcupadas[i] > 0) filasOcupadas[i]--;
                    }
                    else col++;
                }
                if (celda.columnas == 1) minimos[col] = Math.Max(minimos[col], celda.AnchoMinimo());
                for (int j = col; j < Math.Min(n, col + celda.columnas); j++) filasOcupadas[j] = celda.filas;
                col = Math.Min(n, col + celda.columnas);
            }
            float falta = 0, holgura = 0;
            for (int j = 0; j < n; j++)
            {
                falta += Math.Max(0, minimos[j] - anchos[j]);
                holgura += Math.Max(0, anchos[j] - minimos[j]);
            }
            if (falta == 0 || holgura < falta) return anchos;
            for (int j = 0; j < n; j++)
                anchos[j] = anchos[j] < minimos[j] ? minimos[j] : anchos[j] - (anchos[j] - minimos[j]) / holgura * falta;
            return anchos;
        }
    }

    public class Cell : AbstractElement<Cell>
    {
        internal readonly int filas, columnas;
        private readonly List<AbstractElement> hijos = new List<AbstractElement>();
        private Border arriba = Border.Solid, derecha = Border.Solid, abajo = Border.Solid, izquierda = Border.Solid;
        private Color fondo;
        private VerticalAlignment alineacionVertical = VerticalAlignment.TOP;
        private PdfAction accion;

        public Cell() : this(1, 1) { }

        /// <summary>A cell spanning rowspan rows and colspan columns (values below 1 count as 1).</summary>
        public Cell(int rowspan, int colspan)
        {
            filas = Math.Max(rowspan, 1);
            columnas = Math.Max(colspan, 1);
        }

        public Cell Add(IBlockElement element) { hijos.Add((AbstractElement)element); return this; }

        public Cell Add(Image element) { hijos.Add(element); return this; }

        public Cell SetBorderTop(Border border) { arriba = border; return this; }
        public Cell SetBorderRight(Border border) { derecha = border; return this; }
        public Cell SetBorderBottom(Border border) { abajo = border; return this; }
        public Cell SetBorderLeft(Border border) { izquierda = border; return this; }
        public Cell SetBackgroundColor(Color backgroundColor) { fondo = backgroundColor; return this; }
        public Cell SetVerticalAlignment(VerticalAlignment alignment) { alineacionVertical = alignment; return this; }

        /// <summary>Makes the whole cell area a link that runs the action (a URI).</summary>
        public Cell SetAction(PdfAction action) { accion = action; return this; }

        /// <summary>Accepts a custom renderer; the cell is still drawn by the table layout (see CellRenderer).</summary>
        public void SetNextRenderer(IRenderer renderer) { }

        internal override Its.IElement ToPdf(Style parent) { return ToPdfCell(parent); }

        /// <summary>Room the cell's images need: the widest image with its margins, plus padding and borders.</summary>
        internal float AnchoMinimo()
        {
            return hijos.OfType<Image>().Select(i => i.OuterWidth() + 5).DefaultIfEmpty(0).Max();
        }

        internal ItsPdf.PdfPCell ToPdfCell(Style parent)
        {
            var estilo = parent.For(this);
            var celda = new ItsPdf.PdfPCell
            {
                Rowspan = filas,
                Colspan = columnas,
                Padding = 2,
                BorderWidth = 0.5f,
                BorderColor = Its.BaseColor.Black,
                UseAscender = true,
                Border = (arriba != null ? Its.Rectangle.TOP_BORDER : 0) | (derecha != null ? Its.Rectangle.RIGHT_BORDER : 0)
                    | (abajo != null ? Its.Rectangle.BOTTOM_BORDER : 0) | (izquierda != null ? Its.Rectangle.LEFT_BORDER : 0),
                VerticalAlignment = alineacionVertical == VerticalAlignment.MIDDLE ? Its.Element.ALIGN_MIDDLE
                    : alineacionVertical == VerticalAlignment.BOTTOM ? Its.Element.ALIGN_BOTTOM : Its.Element.ALIGN_TOP
            };
            if (fondo != null) celda.BackgroundColor = fondo.Base;
            foreach (var hijo in hijos) celda.AddElement(hijo.ToPdf(estilo));
            if (accion != null) celda.CellEvent = new Enlace(accion.Uri);
            return celda;
        }

        private sealed class Enlace : ItsPdf.IPdfPCellEvent
        {
            private readonly string uri;
            internal Enlace(string uri) { this.uri = uri; }

            public void CellLayout(ItsPdf.PdfPCell cell, Its.Rectangle position, ItsPdf.PdfContentByte[] canvases)
            {
                canvases[ItsPdf.PdfPTable.TEXTCANVAS].SetAction(new ItsPdf.PdfAction(uri), position.Left, position.Bottom, position.Right, position.Top);
            }
        }
    }
}
