/*
 * Truncates a string to at most limit characters, e.g. "abcdef" with limit 3 gives "abc"; shorter
 * strings are returned unchanged.
 */
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
  public  class BaseStringService
    {
      public virtual string LimitStringLength(string source, int limit)
      {
          if (source.Length>limit)
          {
              return source.Substring(0, limit);
          }
          return source;
      }
    }
}
