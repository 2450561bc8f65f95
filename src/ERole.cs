/*
 * Enumerates user roles; with default numbering, Super is 0 and Unknow is 4.
 */
namespace TorvaNor
{
    public enum ERole
    {
        Super,
        Admin,
        Engineer,
        Operator,
        Unknow,
    }
}
