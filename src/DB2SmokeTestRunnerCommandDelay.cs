/*
 * Holds one static integer that any code can read or change.
 */
namespace Quest.Compare.Schema.Common.Pl
{
    public static class DB2SmokeTestRunnerCommandDelay
    {
        public static int Value { get; set;}
    }
}
