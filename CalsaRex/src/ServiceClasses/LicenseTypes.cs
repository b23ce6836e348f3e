/*
 * License kinds with explicit values 0 to 3, which stay fixed if members are reordered.
 */
namespace CalsaRex.ServiceClasses
{
   public enum LicenseTypes
    {
        FREE = 0,
        DEVELOPER = 1,
        BETA = 2,
        PAID=3
    }
}
