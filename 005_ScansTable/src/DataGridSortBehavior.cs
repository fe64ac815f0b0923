/*
 * Declares an empty class with a no-op constructor and no state.
 */
using System.Windows.Controls;
using System.Windows;

namespace ScansTable
{
    public class DataGridSortBehavior
    {
        public DataGridSortBehavior()
        {
           
        }
    }
}
