/*
 * Holds a growable bit mask as a list of 64-bit words, with bit n in word n/64 at position n%64.
 * Segment reads any word beyond Segments.Count or SegmentCount as zero, so the operators can
 * combine, compare and hash masks of different lengths as if the shorter one were padded with
 * zeros. The operators build new masks; among the methods, only SetBit changes a mask in place.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZaltaTo.Captin.Infrastructure.Data
{
    /// <summary>
    /// A bit mask of any length, kept in 64-bit segments: bit n is the permission at index n of <see cref="CaptinConstants.CaptinPermissions"/>.
    /// </summary>
    public class BitString
    {
        private const int SegmentSize = 64;

        public BitString(int capacity)
        {
            // Rounds the capacity up to whole words: 0 gives no words, 64 gives one, 65 gives two,
            // and Capacity then reports 128.
            Segments = new List<ulong>(new ulong[(capacity + SegmentSize - 1) / SegmentSize]);
            SegmentCount = Segments.Count;
        }

        /// <summary>
        /// The bits, lowest first, 64 to a segment
        /// </summary>
        public List<ulong> Segments { get; set; }

        /// <summary>
        /// The number of segments in use
        /// </summary>
        public int SegmentCount { get; set; }

        /// <summary>
        /// The number of bits the mask holds
        /// </summary>
        public int Capacity => SegmentCount * SegmentSize;

        public static BitString Create(int capacity)
        {
            return new BitString(capacity);
        }

        public void SetBit(int index)
        {
            // Adds zeroed words until the index's word exists: SetBit(130) on a one-word mask adds
            // words 1 and 2, then sets bit 2 of word 2, and Capacity becomes 192.
            while (index / SegmentSize >= Segments.Count)
            {
                Segments.Add(0);
            }
            SegmentCount = Math.Max(SegmentCount, Segments.Count);
            Segments[index / SegmentSize] |= 1UL << (index % SegmentSize);
        }

        public bool IsBitSet(int index)
        {
            return index >= 0 && index < Capacity && index / SegmentSize < Segments.Count
                && (Segments[index / SegmentSize] & (1UL << (index % SegmentSize))) != 0;
        }

        private ulong Segment(int i) => i < Segments.Count && i < SegmentCount ? Segments[i] : 0;

        private static BitString Combine(BitString a, BitString b, Func<ulong, ulong, ulong> op)
        {
            // The result is as long as the longer operand; the shorter one's missing words read as
            // zero, so & clears the longer one's upper bits and | copies them.
            var result = new BitString(Math.Max(a.Capacity, b.Capacity));
            for (int i = 0; i < result.SegmentCount; i++)
            {
                result.Segments[i] = op(a.Segment(i), b.Segment(i));
            }
            return result;
        }

        public static BitString operator &(BitString a, BitString b) => Combine(a, b, (x, y) => x & y);

        public static BitString operator |(BitString a, BitString b) => Combine(a, b, (x, y) => x | y);

        public static BitString operator ~(BitString a)
        {
            // Every word flips all 64 bits, including those above the capacity asked for: a mask
            // made for 10 bits has one word, and its complement also sets bits 10 to 63.
            var result = new BitString(a.Capacity);
            for (int i = 0; i < result.SegmentCount; i++)
            {
                result.Segments[i] = ~a.Segment(i);
            }
            return result;
        }

        /// <summary>
        /// Shifts every bit up by <paramref name="count"/>; bits past the capacity are lost
        /// </summary>
        public static BitString operator <<(BitString a, int count)
        {
            var result = new BitString(a.Capacity);
            // With count 70, whole is 1 and part is 6, so word 1 gets word 0 shifted up by 6 and
            // bit 0 lands at bit 70; words below whole stay zero.
            int whole = count / SegmentSize, part = count % SegmentSize;
            for (int i = result.SegmentCount - 1; i >= whole; i--)
            {
                ulong value = a.Segment(i - whole) << part;
                // C# masks a 64-bit shift count to its low six bits, so without the part > 0
                // guard, >> 64 would act as >> 0 and OR in the whole lower word.
                if (part > 0 && i - whole - 1 >= 0)
                {
                    value |= a.Segment(i - whole - 1) >> (SegmentSize - part);
                }
                result.Segments[i] = value;
            }
            return result;
        }

        public static bool operator ==(BitString a, BitString b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            // A 64-bit mask and a 128-bit mask that hold only bit 3 compare equal.
            for (int i = Math.Max(a.SegmentCount, b.SegmentCount) - 1; i >= 0; i--)
            {
                if (a.Segment(i) != b.Segment(i)) return false;
            }
            return true;
        }

        public static bool operator !=(BitString a, BitString b) => !(a == b);

        public override bool Equals(object obj) => obj is BitString other && this == other;

        public override int GetHashCode()
        {
            // Zero words add nothing to the XOR, so masks that == finds equal despite different
            // lengths also hash alike.
            ulong hash = 0;
            for (int i = 0; i < SegmentCount; i++) hash ^= Segment(i) * (ulong)(i + 1);
            return hash.GetHashCode();
        }

        /// <summary>
        /// The bits as 0 and 1, highest first
        /// </summary>
        public override string ToString()
        {
            // Prints Capacity digits, not just the bits asked for: a mask made for 3 bits prints
            // 64 digits.
            var sb = new StringBuilder(Capacity);
            for (int i = Capacity - 1; i >= 0; i--)
            {
                sb.Append(IsBitSet(i) ? '1' : '0');
            }
            return sb.ToString();
        }
    }
}
