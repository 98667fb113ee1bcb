/*
 * Settings holder for primary and secondary domains and ports, login credentials, and from, to and
 * cc addresses; PrimaryPort is an int but SecondaryPort is a string.
 */
namespace belriVex.Services.Mappers
{
    public class Appsettings
    {
        public string PrimaryDomain { get; set; }
        public int PrimaryPort { get; set; }
        public string SecondayDomain { get; set; }
        public string SecondaryPort { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FromEmail { get; set; }
        public string ToEmail { get; set; }
        public string CcEmail { get; set; }
    }
}
