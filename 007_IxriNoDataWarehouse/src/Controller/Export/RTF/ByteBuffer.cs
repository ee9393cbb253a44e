/*
 * Keeps a growable list of bytes: bytes are appended into an internal array that is enlarged on
 * demand, and only the first Count bytes are valid. Clear drops the array and starts again with 16
 * bytes, while Reset keeps the allocated array and only sets Count to zero. Contents are read back
 * through the indexer, ToArray or GetString.
 */
using System;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class ByteBuffer
    {
        /// <summary>
        /// This array is the backing store, so its length is the capacity and not the content size.
        /// </summary>
        protected byte[] bsBuffer = new byte[16];
        /// <summary>
        /// Holds the number of valid bytes, and the indexer, ToArray and GetString read only up to
        /// this count.
        /// </summary>
        protected int intCount;

        public virtual void Clear()
        {
            bsBuffer = new byte[16];
            intCount = 0;
        }
        public void Reset()
        {
            intCount = 0;
        }
        /// <summary>
        /// Only indexes below Count can be read or written, even when the array has spare capacity,
        /// and any other index throws.
        /// </summary>
        public byte this[int index]
        {
            get
            {
                if (index >= 0 && index < intCount)
                {
                    return (bsBuffer[index]);
                }
                else
                {
                    throw (new IndexOutOfRangeException("index"));
                }
            }
            set
            {

                if (index >= 0 && index < intCount)
                {
                    bsBuffer[index] = value;
                }
                else
                {
                    throw (new IndexOutOfRangeException("index"));
                }

            }
        }
        public virtual int Count
        {
            get
            {
                return (intCount);
            }
        }
        public void Add(byte b)
        {
            FixBuffer(intCount + 1);
            bsBuffer[intCount] = b;
            intCount++;
        }

        public void Add(byte[] bs)
        {
            if (bs != null)
            {
                Add(bs, 0, bs.Length);
            }
        }

        /// <summary>
        /// Ignores the call without error when bs is null, the start is negative, the length is
        /// zero or negative, or the range runs past the end of bs.
        /// </summary>
        public void Add(byte[] bs, int StartIndex, int Length)
        {
            if (bs != null)
            {
                if (((StartIndex >= 0) && ((StartIndex + Length) <= bs.Length) && (Length > 0)))
                {
                    FixBuffer(intCount + Length);
                    Array.Copy(bs, StartIndex, bsBuffer, intCount, Length);
                    intCount += Length;
                }
            }

        }

        /// <summary>
        /// Returns a copy trimmed to Count. An empty buffer returns null, not an empty array.
        /// </summary>
        public byte[] ToArray()
        {
            byte[] bs;

            if (intCount > 0)
            {
                bs = new byte[intCount];
                Array.Copy(bsBuffer, 0, bs, 0, intCount);
                return (bs);
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Returns an empty string when the buffer is empty or the encoding is null.
        /// </summary>
        public string GetString(Encoding encoding)
        {
            if (encoding != null)
            {
                if (intCount > 0)
                {
                    return (encoding.GetString(bsBuffer, 0, intCount));
                }
                else
                {
                    return ("");
                }
            }
            else
            {
                return ("");
            }
        }

        /// <summary>
        /// Grows the array to at least 1.5 times its current capacity. From 16, needing 17 gives
        /// 24, while needing 30 gives exactly 30. Bytes beyond Count are copied too but are never
        /// read.
        /// </summary>
        protected void FixBuffer(int NewSize)
        {

            if (NewSize > bsBuffer.Length)
            {
                if (NewSize < bsBuffer.Length * 1.5)
                {
                    NewSize = (int)(bsBuffer.Length * 1.5);
                }
                byte[] bs = new byte[NewSize];
                Buffer.BlockCopy(bsBuffer, 0, bs, 0, bsBuffer.Length);
                bsBuffer = bs;
            }
        }

    }
}
