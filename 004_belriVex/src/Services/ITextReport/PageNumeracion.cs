// Stands for belriVex's namespace belriVex.Services.ITextReport.PageNumeracion (missing from the repository), which
// ReportSharp.FacturaA4 imports with a using directive but takes nothing from; declaring it lets that file compile.
namespace belriVex.Services.ITextReport.PageNumeracion
{
}
