/*
 * Builds the settings for a data generator by setting default values for its options when the
 * object is constructed. It also overrides the base class hook that maps its own option indices
 * onto shared option identifiers.
 */
namespace Quest.Compare.Schema.Common.Pl.DataGenerator
{
  using System;
  using PlInterfaces;
  using PlInterfaces.DataGenerator;

  [Serializable]
  public class DataGeneratorPlSettings : ExternalPlSettingsBase<DataGeneratorOptionInd>, IDataGeneratorPlSettings
  {
    public DataGeneratorPlSettings()
    {
      // Defaults are applied in the constructor, so a new instance already holds a value for each
      // option that Init sets.
      Init();
    }

    private void Init()
    {
      SetOption(DataGeneratorOptionInd.GenerateIdentityValues, true);
      SetOption(DataGeneratorOptionInd.NullValueChar, "?");
      SetOption(DataGeneratorOptionInd.MapTablesByContent, false);
      SetOption(DataGeneratorOptionInd.RandomGeneratingPercentage, 0);
      SetOption(DataGeneratorOptionInd.SampleDependantObjectsLimit, 100);
      // These are .NET custom format patterns: the date renders as four-digit year, month and day
      // joined by hyphens, and the time as 24-hour hours, minutes and seconds.
      SetOption(DataGeneratorOptionInd.SampleDateFormat, "yyyy-MM-dd");
      SetOption(DataGeneratorOptionInd.SampleTimeFormat, "HH:mm:ss");
      SetOption(DataGeneratorOptionInd.SampleDateMin, new DateTime(1950, 1, 1));
      SetOption(DataGeneratorOptionInd.SampleDateMax, new DateTime(2050, 1, 1));
      SetOption(DataGeneratorOptionInd.SampleDateMax, new DateTime(2050, 1, 1));
      SetOption(DataGeneratorOptionInd.CommitFrequency, 0);
    }

    protected override PlOptionIdx SwitchOption(DataGeneratorOptionInd indOption)
    {
      // Only NullValueChar, GenerateIdentityValues and SampleTableName map to a specific
      // identifier; every other option, including CommitFrequency and the other options set in
      // Init, returns Unknown.
      switch (indOption)
      {
        case DataGeneratorOptionInd.NullValueChar: return PlOptionIdx.DataGenerator_NullValueChar;
        case DataGeneratorOptionInd.GenerateIdentityValues: return PlOptionIdx.DataGenerator_GenerateIdentityValues;
        case DataGeneratorOptionInd.SampleTableName: return PlOptionIdx.DataGenerator_SampleTableName;
        default: return PlOptionIdx.Unknown;
      }
    }
  }
}
