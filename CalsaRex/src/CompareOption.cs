/*
 * Three-choice enum whose members take the implicit values 0, 1 and 2.
 */
namespace CalsaRex
{
   public enum CompareOption
    {
        Newer,
        Older,
        Both
    }
}
