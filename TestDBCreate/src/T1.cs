/*
 * Row shape mapped to the T1 table, holding a string Id and three data columns.
 */
using System;

namespace TestDBCreate
{
    public class T1
    {
        public string Id { get; set; }
        public string A { get; set; }
        public string B { get; set; }
        public DateTime C { get; set; }
    }
}
