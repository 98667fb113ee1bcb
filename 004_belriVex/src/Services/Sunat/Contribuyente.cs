namespace belriVex.Services.Sunat
{
    /// <summary>
    /// The gateway's Contribuyente has the fields of the stored-procedure model.
    /// </summary>
    public class Contribuyente : belriVex.Domain.StoreProcedure.Contribuyente
    {
    }
}
