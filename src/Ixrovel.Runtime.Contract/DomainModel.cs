/*
 * A constant giving the Messaging domain model its number.
 */
namespace Ixrovel.Runtime.Contract
{
    public static class DomainModel
    {
        public const int Messaging = 1;
    }
}
