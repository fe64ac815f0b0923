/*
 * Empty internal class with only a parameterless constructor; no state.
 */
namespace ScansTable.Views
{
    internal class stritg
    {
        public stritg()
        {
        }
    }
}
