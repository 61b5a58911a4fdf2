/*
 * A WPF DataGrid subclass that adds no members.
 */
using System.Windows.Controls;

namespace Labs.Filtering
{
    public class FilteringDataGrid : DataGrid
    {
    }
}
