// Stands for belriVex's LinkInCellRenderer (used by ReportSharp.CotizacionA4, missing from the repository): an iText cell renderer
// that turns the whole area of a table cell into a link to a URL (the product page of a quotation line).
using iText.Kernel.Pdf.Action;
using iText.Layout.Element;
using iText.Layout.Renderer;

namespace belriVex.Services.ITextReport
{
    public class LinkInCellRenderer : CellRenderer
    {
        public LinkInCellRenderer(Cell modelElement, string url) : base(modelElement)
        {
            // A line without a URL is drawn as a plain cell.
            if (!string.IsNullOrEmpty(url))
            {
                modelElement.SetAction(PdfAction.CreateURI(url));
            }
        }
    }
}
