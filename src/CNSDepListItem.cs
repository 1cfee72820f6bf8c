/*
 * Holds one pair node, assigned after construction through its public property.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Concurrent;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
    public class CNSDepListItem
    {
        public CNSDepListItem()
        {
        }
        
        public ICNSPair PairNode { get; set; }
    }   
}
