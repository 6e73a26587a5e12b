/*
 * Pairs an int POSTURALCONDITIONID with a NAME string and has no logic.
 */
namespace obdavio.entity.products
{
    public class GAITPOSTURALCONDITIONTYPE
    {
        public int POSTURALCONDITIONID { get; set; }
        public string NAME { get; set; }
    }
}
