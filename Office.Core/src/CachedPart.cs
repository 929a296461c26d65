/*
 * Plain holder that pairs a part's raw bytes with its URI, relationship type and content type;
 * every property can be set freely and none is validated.
 */
using System;

namespace Office.Core
{
  public class CachedPart
  {
    public CachedPart()
    {
    }

    /// <summary>
    /// Hands out the stored array itself, so later changes to it show through.
    /// </summary>
    public byte[] Data
    {
      get { return _data; }
      set { _data = value; }
    }
    public Uri Uri
    {
      get { return _uri; }
      set { _uri = value; }
    }
    public string RelationshipType
    {
      get { return _relationshipType; }
      set { _relationshipType = value; }
    }
    public string ContentType
    {
      get { return _contentType; }
      set { _contentType = value; }
    }

    private byte[] _data;
    private Uri    _uri;
    private string _relationshipType;
    private string _contentType;
  }
}
