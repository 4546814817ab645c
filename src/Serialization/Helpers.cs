/*
 * Writes and reads a plain binary layout. Serialize methods return lazy byte sequences for callers
 * to concatenate. Each Deserialize method reads from a byte array at a shared offset and advances
 * it past what it read, so reads must follow the order of the writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Serialization
{
    /// <summary>
    /// Little-endian ints and longs; a string is its UTF-8 length then its bytes; a set is its
    /// count then its items.
    /// </summary>
    public static class Helpers
    {
        public static IEnumerable<byte> Serialize(int value)
        {
            return BitConverter.GetBytes(value);
        }

        public static IEnumerable<byte> Serialize(long value)
        {
            return BitConverter.GetBytes(value);
        }

        public static IEnumerable<byte> Serialize(string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            // The prefix counts UTF-8 bytes, not characters, so a two-byte character adds 2. A
            // null string throws.
            return BitConverter.GetBytes(bytes.Length).Concat(bytes);
        }

        public static IEnumerable<byte> Serialize(HashSet<int> value)
        {
            // Items follow the set's enumeration order; {3, 7} takes 12 bytes: the count, then
            // each int.
            return Serialize(value.Count).Concat(value.SelectMany(item => BitConverter.GetBytes(item)));
        }

        public static int DeserializeInt(byte[] buffer, ref int offset)
        {
            // This throws when fewer than 4 bytes remain at offset.
            var value = BitConverter.ToInt32(buffer, offset);
            offset += sizeof(int);
            return value;
        }

        public static long DeserializeLong(byte[] buffer, ref int offset)
        {
            // This throws when fewer than 8 bytes remain at offset.
            var value = BitConverter.ToInt64(buffer, offset);
            offset += sizeof(long);
            return value;
        }

        public static string DeserializeString(byte[] buffer, ref int offset)
        {
            var length = DeserializeInt(buffer, ref offset);
            var value = Encoding.UTF8.GetString(buffer, offset, length);
            // The offset moves by the byte length read, not the character count.
            offset += length;
            return value;
        }

        public static HashSet<int> DeserializeHashSet(byte[] buffer, ref int offset)
        {
            var count = DeserializeInt(buffer, ref offset);
            var set = new HashSet<int>();
            for (var i = 0; i < count; ++i)
                set.Add(DeserializeInt(buffer, ref offset));
            return set;
        }
    }
}
