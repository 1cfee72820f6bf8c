/*
 * Value type wrapping a single public int index; a default instance has index 0.
 */
namespace Quest.Compare.Schema.Common.Pl
{
  public struct RenamedColumns
  {
    public int index;
  }
}
