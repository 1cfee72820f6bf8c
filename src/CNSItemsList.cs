/*
 * An ArrayList that adds no members, exposed through ICNSItemsList.
 */
using System.Collections;
using System.Windows.Forms;

namespace Quest.Compare.Schema.Common.Pl
{
    using Quest.Compare.Schema.Common.PlInterfaces;

    public class CNSItemsList : ArrayList, ICNSItemsList
    {
    }
}
