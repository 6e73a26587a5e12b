namespace OBDAVIO.TCS30Services
{
    /// <summary>
    /// The JSON answer of the TCS30 account login: {"Token": "..."}.
    /// </summary>
    public class TokenClass
    {
        public string Token { get; set; }
    }
}
