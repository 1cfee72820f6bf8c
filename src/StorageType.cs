/*
 * Storage location choice; Undefined is 0, so it is the default value of the enum.
 */
namespace Quest.Compare.Schema.Common.Pl
{
  public enum StorageType
  {
    Undefined = 0,
    Memory = 1,
    HDD = 2,
  }
}
