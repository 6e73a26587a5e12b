/*
 * Pairs an int EXAMINATIONCATEGORYID with a string VALUE and has no other behaviour.
 */
namespace obdavio.entity.products
{
    public class EXAMINATIONCATEGORy
    {
        public int EXAMINATIONCATEGORYID { get; set; }
        public string VALUE { get; set; }
    }
}
