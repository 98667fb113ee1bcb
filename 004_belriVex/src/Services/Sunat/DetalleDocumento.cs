namespace belriVex.Services.Sunat
{
    /// <summary>
    /// The gateway's DetalleDocumento has the fields of the stored-procedure model.
    /// </summary>
    public class DetalleDocumento : belriVex.Domain.StoreProcedure.DetalleDocumentoStore
    {
    }
}
