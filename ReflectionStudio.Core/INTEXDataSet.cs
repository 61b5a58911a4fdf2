/*
 * A DataSet subclass that adds no members.
 */
using System.Data;

namespace ReflectionStudio.Core.Database
{
    public class INTEXDataSet : DataSet
    {
    }
}
