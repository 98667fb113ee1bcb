namespace belriVex.Service
{
    /// <summary>
    /// Accounting months. Registered in ServiceModule; no caller uses a member of it yet.
    /// </summary>
    public interface IMesContableService
    {
    }
}
