// Replacement of iText 7.1: namespaces that ReportSharp imports but takes no type from. Each holds one internal marker
// so that the namespace exists for the importing assembly.
namespace iText.IO.Source { internal static class Marcador { } }
namespace iText.Kernel.Crypto { internal static class Marcador { } }
namespace iText.Kernel.Events { internal static class Marcador { } }
namespace iText.Kernel.Pdf.Extgstate { internal static class Marcador { } }
namespace iText.Kernel.Pdf.Tagutils { internal static class Marcador { } }
namespace iText.Kernel.Pdf.Xobject { internal static class Marcador { } }
namespace iText.Kernel.Utils { internal static class Marcador { } }
namespace iText.Layout.Font { internal static class Marcador { } }
