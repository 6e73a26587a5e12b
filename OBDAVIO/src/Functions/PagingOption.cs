/*
 * Declares four paging choices; as enum defaults, First through Next hold values zero to three.
 */
namespace OBDAVIO.Functions
{
    public enum PagingOption
    {
        First,
        Last,
        Previous,
        Next
    }
}
