//Worker class for color balancer (at the moment, isn't any work here :) )
class ColorBalancer
{
    /// <summary>
    /// Empty class; nothing in it does any color work yet.
    /// </summary>
    public ColorBalancer()
    {
    }
}
