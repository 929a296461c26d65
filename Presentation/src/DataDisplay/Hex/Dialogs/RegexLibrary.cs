using System;
using System.Collections.Generic;

namespace Presentation.DataDisplay.Hex.Dialogs
{
  /// <summary>
  /// Set of classes for serializing the regex library xml
  /// </summary>
  public class RegexSerialization
  {
    [Serializable]
    public class RegexLibrary
    {
      public RegexLibrary()
      {
        Entries = new List<RegexEntry>();
      }

      public List<RegexEntry> Entries { get; set; }
    }
   
    [Serializable]
    public class RegexEntry
    {
      public String Description;
      public String Regex;
    }
  }
}
