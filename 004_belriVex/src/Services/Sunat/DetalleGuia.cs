namespace belriVex.Services.Sunat
{
    /// <summary>
    /// The gateway's DetalleGuia has the fields of the stored-procedure model.
    /// </summary>
    public class DetalleGuia : belriVex.Domain.StoreProcedure.DetalleGuia
    {
    }
}
