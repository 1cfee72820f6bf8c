namespace Quest.Compare.Schema.Common.Pl
{
  /// <summary>
  /// Represents a pair of values that describes some object in comparison:
  /// both source and target values. Used as a type to encapsulate these two
  /// values and process them with generic code providing them as {source, target}
  /// or {target, source} by semantics
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public struct CNSValuesPair<T>
  {
    public CNSValuesPair(T InitialValue)
    {
      m_ValueFirst = InitialValue;
      m_ValueSecond = InitialValue;
    }

    /// <summary>
    /// With bDirection true, the source is the first slot; with false, it is the second. The target
    /// always uses the other slot, so the same pair serves both comparison directions.
    /// </summary>
    public void SetSourceValue(bool bDirection, T value)
    {
      if (bDirection)
      {
        m_ValueFirst = value;
      }
      else
      {
        m_ValueSecond = value;
      }
    }

    /// <summary>
    /// Writes the slot that GetSourceValue would read under the opposite direction.
    /// </summary>
    public void SetTargetValue(bool bDirection, T value)
    {
      SetSourceValue(! bDirection, value);
    }

    public T GetSourceValue(bool bDirection)
    {
      if (bDirection)
      {
        return m_ValueFirst;
      }
      else
      {
        return m_ValueSecond;
      }
    }

    /// <summary>
    /// Reads the slot opposite to the source for the same direction.
    /// </summary>
    public T GetTargetValue(bool bDirection)
    {
      return GetSourceValue(! bDirection);
    }

	private T m_ValueFirst;
	private T m_ValueSecond;
  }
}
