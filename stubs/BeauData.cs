// Stand-in for the BeauData serialiser: Format.Binary is BSON through Newtonsoft.Json.Bson, written and
// read with the fields Unity serialises, object values keeping their types.
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;

namespace BeauData {
    public enum OutputOptions { None }

    static public class Serializer {
        public enum Format { Binary }

        /// <summary>False, leaving the object as it was, on a missing or unreadable file.</summary>
        static public Boolean ReadFile<T>(ref T ioObject, String path) {
            try {
                using FileStream stream = File.OpenRead(path);
                T read = JsonSerializer.Create(SerializedFields.k_Settings).Deserialize<T>(new BsonDataReader(stream));
                if (read == null)
                    return false;
                ioObject = read;
                return true;
            } catch (Exception) {
                return false;
            }
        }

        static public void WriteFile<T>(T obj, String path, OutputOptions options, Format format) {
            using FileStream stream = File.Create(path);
            JsonSerializer.Create(SerializedFields.k_Settings).Serialize(new BsonDataWriter(stream), obj);
        }
    }
}
