/*
 * An ArgumentOutOfRangeException subtype with only a parameterless constructor and no members.
 */
using System;

namespace Office.Spreadsheet
{
  internal class DimensionOutOfRangeException : ArgumentOutOfRangeException
  {
    #region Constructors

    public DimensionOutOfRangeException()
      : base()
    {
    }

    #endregion
  }
}
