/*
 * Defines three item usage states: Unable, Mine and Around.
 */
namespace WindowsApplication1.Code
{
    public enum ItemUsage
    {
        Unable, 
        Mine,
        Around
    }
}
