namespace Quest.Toad
{
  /// <summary>
  /// Values that are used in multiple Toad projects.
  /// </summary>
  internal static class ToadWideConstants
  {
    /// <summary>
    /// Are we a beta product?
    /// </summary>
    internal const bool IsBeta = false;

    /// <summary>
    /// Expiration date of this beta, if we are a beta.
    /// </summary>
    internal const long BetaDate = 0;

    /// <summary>
    /// The build of this codebase.
    /// </summary>
    internal const string BranchBuild = "360";

    /// <summary>
    /// The version of the devexpress dll in use.
    /// </summary>
    internal const string DevExpressVersion = "v18.2";

  } // static class ToadWideConstants

}
