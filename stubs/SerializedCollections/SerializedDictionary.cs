// Stand-in for AYellowpaper's inspector dictionary (AYellowpaper.SerializedCollections.SerializedDictionary): a plain Dictionary.
using System.Collections.Generic;

namespace AYellowpaper.SerializedCollections
{
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
