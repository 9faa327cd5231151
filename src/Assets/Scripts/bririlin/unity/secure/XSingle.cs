/*
 * Keeps numbers and strings in memory only in masked form and checks them on every read, and packs
 * such values into a serializable record. XShort and XString store each value XOR-ed with a random
 * mask that is drawn again on every assignment, plus a plain copy. Each read decodes the value,
 * compares it with that copy, and on a mismatch increments XConfig.hacking_ and takes the decoded
 * value as the new copy. XProperty holds arrays of masked ints, longs and strings, raw byte arrays
 * and nested XProperty children. It converts to and from a plain Property and writes to and reads
 * from a type-tagged binary layout through StreamUtil, with Load reading back what ToByteArray
 * writes.
 */
using System;
using System.Collections;
using System.Text;
using java.io;
using bririlin.unity.secure;
using bririlin.unity.util;

namespace bririlin.unity.secure
{
    /// <summary>
    /// Holds five groups of data, each identified by a type id in the binary layout: 0 for nested
    /// children (pros), 1 for ints, 2 for lngs, 3 for strs and 4 for raw blobs (bins, which is not
    /// declared here and so comes from PropertyBase). Any group may be null, which serializes as an
    /// empty block.
    /// </summary>
    public class XProperty : PropertyBase
    {
        public XProperty[] pros;
        public XInt[] ints;
        public XLong[] lngs;
        public XString[] strs;
        public XProperty() {}
        /// <summary>
        /// Each SetData call replaces its own field, so a null argument leaves that group null. The
        /// children are converted last, one new XProperty per element.
        /// </summary>
        public XProperty(Property[] pros, int[] ints, long[] lngs, string[] strs, byte[][] bins)
        {
            SetData(ints);
            SetData(lngs);
            SetData(strs);
            SetData(bins);
            SetData(pros);
        }
        public XProperty(XProperty[] pros, XInt[] ints, XLong[] lngs, XString[] strs, byte[][] bins)
        {
            SetData(ints);
            SetData(lngs);
            SetData(strs);
            SetData(bins);
            SetData(pros);
        }
        /// <summary>
        /// A null source leaves every group null. Read and Read_iOS_OLD rely on this to build a
        /// fresh child when there is no existing entry at that index. Children of the source are
        /// copied recursively through SetData(XProperty[]).
        /// </summary>
        public XProperty(XProperty property)
        {
            if (property == null)
            {
                return;
            }
            SetData(property.ints);
            SetData(property.lngs);
            SetData(property.strs);
            SetData(property.bins);
            SetData(property.pros);
        }
        /// <summary>
        /// Same as the copy constructor, but wraps the groups of a plain Property. A null Property
        /// leaves every group null.
        /// </summary>
        public XProperty(Property property)
        {
            if (property == null)
            {
                return;
            }
            SetData(property.ints);
            SetData(property.lngs);
            SetData(property.strs);
            SetData(property.bins);
            SetData(property.pros);
        }
        /// <summary>
        /// Replaces the group and does not merge into it: a null argument clears it, and otherwise
        /// a new XInt array of the same length is filled through JSystem.Arraycopy.
        /// </summary>
        public void SetData(int[] data)
        {
            this.ints = null;
            if (data != null)
            {
                this.ints = new XInt[data.Length];
                java.lang.JSystem.Arraycopy(data, 0, this.ints, 0, this.ints.Length);
            }
        }
        public void SetData(XInt[] data)
        {
            this.ints = null;
            if (data != null)
            {
                this.ints = new XInt[data.Length];
                java.lang.JSystem.Arraycopy(data, 0, this.ints, 0, this.ints.Length);
            }
        }
        public void SetData(long[] data)
        {
            this.lngs = null;
            if (data != null)
            {
                this.lngs = new XLong[data.Length];
                java.lang.JSystem.Arraycopy(data, 0, this.lngs, 0, this.lngs.Length);
            }
        }
        public void SetData(XLong[] data)
        {
            this.lngs = null;
            if (data != null)
            {
                this.lngs = new XLong[data.Length];
                java.lang.JSystem.Arraycopy(data, 0, this.lngs, 0, this.lngs.Length);
            }
        }
        public void SetData(string[] data)
        {
            this.strs = null;
            if (data != null)
            {
                this.strs = new XString[data.Length];
                java.lang.JSystem.Arraycopy(data, 0, this.strs, 0, this.strs.Length);
            }
        }
        public void SetData(XString[] data)
        {
            this.strs = null;
            if (data != null)
            {
                this.strs = new XString[data.Length];
                java.lang.JSystem.Arraycopy(data, 0, this.strs, 0, this.strs.Length);
            }
        }
        /// <summary>
        /// Copies each inner array into a freshly allocated one, so later writes to the caller's
        /// buffers do not reach this object.
        /// </summary>
        public void SetData(byte[][] data)
        {
            this.bins = null;
            if (data != null)
            {
                this.bins = new byte[data.Length][];
                for (int i = 0; i < this.bins.Length; ++i)
                {
                    this.bins[i] = new byte[data[i].Length];
                    java.lang.JSystem.Arraycopy(data[i], 0, this.bins[i], 0, this.bins[i].Length);
                }
            }
        }
        /// <summary>
        /// Each element gets its own new XProperty. A null element becomes an XProperty whose
        /// groups are all null, not a null entry.
        /// </summary>
        public void SetData(Property[] data)
        {
            this.pros = null;
            if (data != null)
            {
                this.pros = new XProperty[data.Length];
                for (int i = 0; i < this.pros.Length; ++i)
                {
                    this.pros[i] = new XProperty(data[i]);
                }
            }
        }
        /// <summary>
        /// Same as the Property[] overload. A null child becomes an empty XProperty through the
        /// copy constructor's early return.
        /// </summary>
        public void SetData(XProperty[] data)
        {
            this.pros = null;
            if (data != null)
            {
                this.pros = new XProperty[data.Length];
                for (int i = 0; i < this.pros.Length; ++i)
                {
                    this.pros[i] = new XProperty(data[i]);
                }
            }
        }
        /// <summary>
        /// Wraps the bytes in a stream and closes it in the finally block, even when parsing
        /// throws.
        /// </summary>
        public void Load(byte[] data)
        {
            ByteArrayInputStream bis = null;
            try
            {
                bis = new ByteArrayInputStream(data);
                Load(bis);
            }
            finally
            {
                if (bis != null)
                {
                    bis.Close();
                }
                bis = null;
            }
        }
        /// <summary>
        /// Expects the layout that ToByteArray writes: a block count, then per block a type id, an
        /// entry count and the entries. The blocks are merged into whatever groups this object
        /// already holds (see Read), so loading into a non-empty object keeps entries the stream
        /// does not cover.
        /// </summary>
        public void Load(InputStream stream)
        {
            int typeNum = StreamUtil.ReadInt(stream);
            for (int j = 0; j < typeNum; ++j)
            {
                int type = StreamUtil.ReadInt(stream);
                int size = StreamUtil.ReadInt(stream);
                byte[] ids = null;
                Read(stream, type, size, ids);
            }
        }
        /// <summary>
        /// Byte-array entry point for the older parser. The stream is closed in finally, as in
        /// Load(byte[]).
        /// </summary>
        public void Load_iOS_OLD(byte[] data)
        {
            ByteArrayInputStream bis = null;
            try
            {
                bis = new ByteArrayInputStream(data);
                Load_iOS_OLD(bis);
            }
            finally
            {
                if (bis != null)
                {
                    bis.Close();
                }
                bis = null;
            }
        }
        /// <summary>
        /// Differs from Load in one way: before each block header it checks Available() and stops
        /// when nothing is left. A stream carrying fewer blocks than its count therefore ends
        /// quietly instead of reading past its end.
        /// </summary>
        public void Load_iOS_OLD(InputStream stream)
        {
            int typeNum = StreamUtil.ReadInt(stream);
            for (int j = 0; j < typeNum; ++j)
            {
                if (stream.Available() <= 0)
                {
                    break;
                }
                int type = StreamUtil.ReadInt(stream);
                int size = StreamUtil.ReadInt(stream);
                byte[] ids = null;
                Read_iOS_OLD(stream, type, size, ids);
            }
        }
        /// <summary>
        /// Matches Read for types 1 to 4. Only the handling of child entries past the end of an
        /// existing pros array differs.
        /// </summary>
        protected void Read_iOS_OLD(InputStream stream, int type, int size, byte[] ids)
        {
            if (type == 0)
            {
                if (this.pros == null)
                {
                    this.pros = new XProperty[size];
                }
                for (int j = 0; j < size; ++j)
                {
                    // An entry beyond the existing array is still parsed into a throwaway object,
                    // which consumes its bytes and keeps the stream aligned for the next entry.
                    if (j >= this.pros.Length)
                    {
                        XProperty dat = new XProperty();
                        dat.Load(StreamUtil.Read(stream, true));
                    }
                    else
                    {
                        // An existing child is loaded onto a copy of itself, so fields the blob
                        // does not carry keep their previous values. The copy then replaces the
                        // slot.
                        XProperty readDat = new XProperty(this.pros[j]);
                        readDat.Load(StreamUtil.Read(stream, true));
                        if (j >= 0 && j < this.pros.Length)
                        {
                            this.pros[j] = readDat;
                        }
                    }
                }
            }
            else if (type == 1)
            {
                if (this.ints == null)
                {
                    this.ints = new XInt[size];
                }
                for (int j = 0; j < size; ++j)
                {
                    int readDat = StreamUtil.ReadInt(stream);
                    if (j >= 0 && j < this.ints.Length)
                    {
                        this.ints[j] = (XInt)readDat;
                    }
                }
            }
            else if (type == 2)
            {
                if (this.lngs == null)
                {
                    this.lngs = new XLong[size];
                }
                for (int j = 0; j < size; ++j)
                {
                    long readDat = StreamUtil.ReadLong(stream);
                    if (j >= 0 && j < this.lngs.Length)
                    {
                        this.lngs[j] = (XLong)readDat;
                    }
                }
            }
            else if (type == 3)
            {
                if (this.strs == null)
                {
                    this.strs = new XString[size];
                }
                for (int j = 0; j < size; ++j)
                {
                    byte[] buf = StreamUtil.Read(stream, true);
                    if (j >= 0 && j < this.strs.Length)
                    {
                        this.strs[j] = StringUtil.GetString(buf);
                    }
                }
            }
            else if (type == 4)
            {
                if (this.bins == null)
                {
                    this.bins = new byte[size][];
                }
                for (int j = 0; j < size; ++j)
                {
                    byte[] readDat = StreamUtil.Read(stream, true);
                    if (j >= 0 && j < this.bins.Length)
                    {
                        this.bins[j] = readDat;
                    }
                }
            }
        }
        /// <summary>
        /// Serializes into an in-memory buffer through the stream overload. The buffer is closed in
        /// finally, and the result is taken before closing.
        /// </summary>
        public override byte[] ToByteArray()
        {
            ByteArrayOutputStream bos = null;
            byte[] result;
            try
            {
                bos = new ByteArrayOutputStream();
                ToByteArray(bos);
                result = bos.ToByteArray();
            }
            finally
            {
                if (bos != null)
                {
                    bos.Close();
                }
                bos = null;
            }
            return result;
        }
        /// <summary>
        /// Writes one block for each type id from 0 to GetTypeNum()-1, using the loop index as the
        /// id and Size(i) as the entry count. A null group therefore writes a count of 0 with no
        /// entries. For example, ints {7, 9} give a type-1 block of four ints: 1, 2, 7, 9.
        /// </summary>
        public void ToByteArray(OutputStream os)
        {
            int typeNum = GetTypeNum();
            StreamUtil.WriteInt(os, typeNum);
            for (int i = 0; i < typeNum; ++i)
            {
                StreamUtil.WriteInt(os, i);
                StreamUtil.WriteInt(os, this.Size(i));
                this.Write(os, i);
            }
        }
        /// <summary>
        /// When a group is null, it is allocated at the size read from the stream. When it already
        /// exists, its length is kept: extra stream entries are read and dropped, and trailing
        /// array entries stay unchanged. For example, with ints of length 2 and a block of size 3,
        /// ints[0] and ints[1] are replaced and the third value is read and discarded.
        /// </summary>
        protected void Read(InputStream stream, int type, int size, byte[] ids)
        {
            if (type == 0)
            {
                if (this.pros == null)
                {
                    this.pros = new XProperty[size];
                }
                for (int j = 0; j < size; ++j)
                {
                    // The child starts as a copy of the existing entry, or as an empty object when
                    // the index is past the end. Load then merges the blob onto it.
                    XProperty readDat = new XProperty(j < this.pros.Length ? this.pros[j] : null);
                    // Reads one blob in the form that Write emits through StreamUtil.Write(os,
                    // ..., true). For a child, the blob is its complete ToByteArray output.
                    readDat.Load(StreamUtil.Read(stream, true));
                    if (j >= 0 && j < this.pros.Length)
                    {
                        this.pros[j] = readDat;
                    }
                }
            }
            else if (type == 1)
            {
                if (this.ints == null)
                {
                    this.ints = new XInt[size];
                }
                for (int j = 0; j < size; ++j)
                {
                    int readDat = StreamUtil.ReadInt(stream);
                    if (j >= 0 && j < this.ints.Length)
                    {
                        this.ints[j] = (XInt)readDat;
                    }
                }
            }
            else if (type == 2)
            {
                if (this.lngs == null)
                {
                    this.lngs = new XLong[size];
                }
                for (int j = 0; j < size; ++j)
                {
                    long readDat = StreamUtil.ReadLong(stream);
                    if (j >= 0 && j < this.lngs.Length)
                    {
                        this.lngs[j] = (XLong)readDat;
                    }
                }
            }
            else if (type == 3)
            {
                if (this.strs == null)
                {
                    this.strs = new XString[size];
                }
                for (int j = 0; j < size; ++j)
                {
                    // Strings arrive as encoded bytes and are decoded with StringUtil.GetString.
                    // The implicit conversion then wraps each one in a new masked XString.
                    byte[] buf = StreamUtil.Read(stream, true);
                    if (j >= 0 && j < this.strs.Length)
                    {
                        this.strs[j] = StringUtil.GetString(buf);
                    }
                }
            }
            else if (type == 4)
            {
                if (this.bins == null)
                {
                    this.bins = new byte[size][];
                }
                for (int j = 0; j < size; ++j)
                {
                    // The blob returned by StreamUtil is stored as it is, with no extra copy.
                    byte[] readDat = StreamUtil.Read(stream, true);
                    if (j >= 0 && j < this.bins.Length)
                    {
                        this.bins[j] = readDat;
                    }
                }
            }
        }
        /// <summary>
        /// The type ids here must match those in Read. A null group writes nothing, which agrees
        /// with Size returning 0 for it, and an id outside 0 to 4 also writes nothing.
        /// </summary>
        protected void Write(OutputStream os, int type)
        {
            if (type == 0)
            {
                if (this.pros == null)
                {
                    return;
                }
                for (int j = 0; j < this.pros.Length; ++j)
                {
                    // Each child is written as a single blob holding its own full serialization,
                    // so Read can hand that blob straight to the child's Load(byte[]).
                    StreamUtil.Write(os, this.pros[j].ToByteArray(), true);
                }
            }
            else if (type == 1)
            {
                if (this.ints == null)
                {
                    return;
                }
                for (int j = 0; j < this.ints.Length; ++j)
                {
                    StreamUtil.WriteInt(os, (int)this.ints[j]);
                }
            }
            else if (type == 2)
            {
                if (this.lngs == null)
                {
                    return;
                }
                for (int j = 0; j < this.lngs.Length; ++j)
                {
                    StreamUtil.WriteLong(os, (long)this.lngs[j]);
                }
            }
            else if (type == 3)
            {
                if (this.strs == null)
                {
                    return;
                }
                for (int j = 0; j < this.strs.Length; ++j)
                {
                    // Strings are written as the UTF-8 bytes of the decoded value, each as one
                    // blob.
                    StreamUtil.Write(os, this.strs[j].GetBytes(), true);
                }
            }
            else if (type == 4)
            {
                if (this.bins == null)
                {
                    return;
                }
                for (int j = 0; j < this.bins.Length; ++j)
                {
                    StreamUtil.Write(os, this.bins[j], true);
                }
            }
        }
        /// <summary>
        /// Returns the entry count that ToByteArray puts in a block header. It returns 0 for a null
        /// group and for any id outside 0 to 4.
        /// </summary>
        public int Size(int type)
        {
            if (type == 0 && this.pros != null)
            {
                return this.pros.Length;
            }
            if (type == 1 && this.ints != null)
            {
                return this.ints.Length;
            }
            if (type == 2 && this.lngs != null)
            {
                return this.lngs.Length;
            }
            if (type == 3 && this.strs != null)
            {
                return this.strs.Length;
            }
            if (type == 4 && this.bins != null)
            {
                return this.bins.Length;
            }
            return 0;
        }
        /// <summary>
        /// Replaces every blob with an empty array but keeps the array length. Size(4) stays the
        /// same, and serialization still writes that many empty blobs.
        /// </summary>
        public void DisposeBin()
        {
            if (this.bins != null)
            {
                for (int i = 0; i < this.bins.Length; ++i)
                {
                    this.bins[i] = new byte[0];
                }
            }
        }
        /// <summary>
        /// Builds a plain Property. Ints and longs are unmasked through explicit casts and strings
        /// through the implicit XString-to-string conversion. Blob arrays are assigned by
        /// reference, so the Property shares them with this object. Children are converted
        /// recursively, and null children or blobs stay null.
        /// </summary>
        public Property Get()
        {
            Property property = new Property();
            property.ints = (this.ints != null) ? new int[this.ints.Length] : null;
            if (property.ints != null)
            {
                for (int i = 0; i < property.ints.Length; ++i)
                {
                    property.ints[i] = (int)this.ints[i];
                }
            }
            property.lngs = (this.lngs != null) ? new long[this.lngs.Length] : null;
            if (property.lngs != null)
            {
                for (int i = 0; i < property.lngs.Length; ++i)
                {
                    property.lngs[i] = (long)this.lngs[i];
                }
            }
            property.strs = (this.strs != null) ? new string[this.strs.Length] : null;
            if (property.strs != null)
            {
                for (int i = 0; i < property.strs.Length; ++i)
                {
                    property.strs[i] = this.strs[i];
                }
            }
            property.bins = (this.bins != null) ? new byte[this.bins.Length][] : null;
            if (property.bins != null)
            {
                for (int i = 0; i < property.bins.Length; ++i)
                {
                    if (this.bins[i] != null)
                    {
                        property.bins[i] = this.bins[i];
                    }
                }
            }
            property.pros = ((this.pros != null) ? new Property[this.pros.Length] : null);
            if (property.pros != null)
            {
                for (int i = 0; i < property.pros.Length; ++i)
                {
                    if (this.pros[i] != null)
                    {
                        property.pros[i] = this.pros[i].Get();
                    }
                }
            }
            return property;
        }
        public override Property ToProperty()
        {
            return Get();
        }
        /// <summary>
        /// A null XProperty converts to null. Any other value becomes a fresh Property built by
        /// Get.
        /// </summary>
        public static implicit operator Property(XProperty s)
        {
            if (object.ReferenceEquals(s, null))
            {
                return null;
            }
            return s.Get();
        }
        /// <summary>
        /// A null Property converts to null. Any other value becomes a new XProperty wrapping its
        /// groups.
        /// </summary>
        public static implicit operator XProperty(Property s)
        {
            if (object.ReferenceEquals(s, null))
            {
                return null;
            }
            return new XProperty(s);
        }
    }
    /// <summary>
    /// A 16-bit integer stored masked. Reading Value decodes it and checks it against a plain copy,
    /// and every assignment draws a new mask.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    public struct XShort : IComparable, IComparable<short>, IEquatable<short>
    {
        /// <summary>
        /// value_ holds the value XOR bitmask_ and original_ holds the plain value used for the
        /// check. lock_ stays null until the first assignment, which marks a struct that was never
        /// set.
        /// </summary>
        private int bitmask_;
        private short original_;
        private short value_;
        private object lock_;
        /// <summary>
        /// The fields are cleared first because a struct constructor must assign them all. The real
        /// store then goes through the Value setter, so a mask is drawn.
        /// </summary>
        public XShort(short value)
        {
            this.bitmask_ = 0;
            this.original_ = 0;
            this.value_ = 0;
            this.lock_ = null;
            this.Value = value;
        }
        public XShort(XShort src)
        {
            this.bitmask_ = 0;
            this.original_ = 0;
            this.value_ = 0;
            this.lock_ = null;
            this.Value = src.Value;
        }
        internal short Value
        {
            get
            {
                // A default or never-assigned struct reads as 0 and leaves the counter alone.
                if(lock_ == null)
                {
                   return 0;
                }
                lock(lock_)
                {
                    // The expression reduces to value_ XOR bitmask_. For example, with a mask of 6
                    // the stored 3 decodes to 5.
                    short ret = (short)(~(this.value_ | ~this.bitmask_) | (this.value_ & ~this.bitmask_));
                    // On a mismatch the counter is incremented and the copy is resynced to the
                    // decoded value. A single change is therefore counted once, not on every later
                    // read.
                    if(ret != this.original_)
                    {
                        XConfig.hacking_++;
                        this.original_ = ret;
                    }
                    return ret;
                }
            }
            // The existing lock object is reused when present, and otherwise a new one is created
            // and kept after the store.
            set
            {
                object local_lock;
                if(lock_ != null)
                {
                    local_lock = lock_;
                }
                else
                {
                    local_lock = new object();
                }
                lock(local_lock)
                {
                    // A fresh mask on every assignment means the same number is held as different
                    // bits each time it is set.
                    this.bitmask_ = 0x00000022 | XConfig.NextInt();
                    this.original_ = value;
                    // Encodes with the same XOR used for decoding. For example, 5 with a mask of 6
                    // is stored as 3.
                    this.value_ = (short)(~(value | ~this.bitmask_) | (value & ~this.bitmask_));
                    lock_ = local_lock;
                }
            }
        }
        /// <summary>
        /// XShort and XLong operands are compared by their decoded values. Anything else goes to
        /// short.Equals(object), which is true only for a boxed short with the same value.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is XShort) return (Value).Equals(((XShort)obj).Value);
            if (obj is XLong) return (Value).Equals(((XLong)obj).Value);
            return Value.Equals(obj);
        }
        public bool Equals(short obj)
        {
            return (Value).Equals(obj);
        }
        public override string ToString()
        {
            return Value.ToString();
        }
        public string ToString(IFormatProvider provider)
        {
            return (Value).ToString(provider);
        }
        public string ToString(string format)
        {
            return (Value).ToString(format);
        }
        public string ToString(string format, IFormatProvider provider)
        {
            return (Value).ToString(format, provider);
        }
        public int CompareTo(short value)
        {
            return (Value).CompareTo(value);
        }
        /// <summary>
        /// Comparisons against XInt and XLong widen this value to long first. Any other non-null
        /// object that is not a boxed short makes short.CompareTo(object) throw ArgumentException.
        /// </summary>
        public int CompareTo(object value)
        {
            if (value is XShort) return (Value).CompareTo(((XShort)value).Value);
            if (value is XInt) return ((long)Value).CompareTo(((XInt)value).Value);
            if (value is XLong) return ((long)Value).CompareTo(((XLong)value).Value);
            return Value.CompareTo(value);
        }
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
        public static implicit operator short(XShort s)
        {
            return s.Value;
        }
        public static implicit operator XShort(short s)
        {
            return new XShort(s);
        }
        /// <summary>
        /// The result is a new XShort with a new mask. The short cast wraps, so 32767 incremented
        /// becomes -32768, and -32768 decremented becomes 32767.
        /// </summary>
        public static XShort operator ++(XShort z)
        {
            return new XShort((short)(z.Value + 1));
        }
        public static XShort operator --(XShort z)
        {
            return new XShort((short)(z.Value - 1));
        }
    }
    /// <summary>
    /// A string kept in memory as masked chars. Most members decode it through Value, run the
    /// matching System.String operation, and wrap any string result in a new XString.
    /// </summary>
    public sealed class XString : IComparable, IEnumerable, ICloneable, IComparable<string>, IEquatable<string>
    {
        /// <summary>
        /// bitmask_ is the mask for the current assignment, original_ the plain text used for the
        /// check, value_ the masked chars, and buffer_ a decode buffer reused across reads.
        /// hashCode_ is the plain string's hash, stored when the value is set.
        /// </summary>
        private int bitmask_;
        private string original_;
        private char[] value_;
        private char[] buffer_;
        private int hashCode_;

        public XString(string value)
        {
            this.Value = value;
        }

        /// <summary>
        /// The char-based constructors build a System.String first and then pass it to the string
        /// constructor, which stores it through the Value setter.
        /// </summary>
        public XString(char[] value) : this(new string(value))
        {
        }

        public XString(char c, int count) : this(new string(c, count))
        {
        }

        public XString(char[] value, int startIndex, int length) : this(new string(value, startIndex, length))
        {
        }
        internal string Value
        {
            get
            {
                // The decode buffer is reallocated only when its length no longer matches the
                // masked array.
                if (this.buffer_ == null || this.buffer_.Length != this.value_.Length)
                {
                    this.buffer_ = new char[this.value_.Length];
                }
                this.Generate(this.value_, this.buffer_);
                bool equal = false;
                if (this.buffer_.Length == this.original_.Length)
                {
                    for (int n = 0; n < this.buffer_.Length; n++)
                    {
                        if (this.buffer_[n] != this.original_[n])
                        {
                            equal = false;
                            break;
                        }
                    }
                }
                if (equal)
                {
                    return this.original_;
                }
                // The decoded text is rebuilt as a string. When it differs from original_, the
                // counter is incremented and original_ is resynced, so one change is counted only
                // once.
                string ret = new string(this.buffer_);
                if (!ret.Equals(this.original_))
                {
                    XConfig.hacking_++;
                    this.original_ = ret;
                }
                return ret;
            }
            set
            {
                // Every assignment draws a new mask and caches the plain string's hash.
                this.bitmask_ = 0x00000022 | XConfig.NextInt();
                this.original_ = value;
                this.value_ = this.original_.ToCharArray();
                // Masking in place on the same array works because each output char depends only
                // on the char at the same index.
                this.Generate(value_, value_);
                this.hashCode_ = this.original_.GetHashCode();
            }
        }

        private void Generate(char[] from, char[] to)
        {
            for (int n = 0; n < from.Length; n++)
            {
                to[n] = this.Generate(from[n]);
            }
        }

        /// <summary>
        /// XOR with the mask, truncated to 16 bits by the char cast, so the same call both encodes
        /// and decodes. For example, with a mask of 3, 'A' (65) becomes 'B' (66), and 66 becomes 65
        /// again.
        /// </summary>
        private char Generate(char value)
        {
            return (char)(~(value | ~this.bitmask_) | (value & ~this.bitmask_));
        }

        public char this[int index]
        {
            get
            {
                return this.CharAt(index);
            }
        }

        /// <summary>
        /// The masked array is as long as the plain text, so the length is returned without
        /// decoding or checking.
        /// </summary>
        public int Length
        {
            get
            {
                return this.value_.Length;
            }
        }

        /// <summary>
        /// The clone gets its own new mask, drawn when the decoded text is assigned to it.
        /// </summary>
        public object Clone()
        {
            return new XString(this.Value);
        }
        /// <summary>
        /// An XString operand is compared by decoded text. Other objects go to
        /// string.CompareTo(object), which throws ArgumentException for a non-null object that is
        /// not a string.
        /// </summary>
        public int CompareTo(object value)
        {
            if (value is XString) return this.Value.CompareTo(((XString)value).Value);
            return this.Value.CompareTo(value);
        }
        public int CompareTo(string strB)
        {
            return this.Value.CompareTo(strB);
        }
        public bool Contains(string value)
        {
            return this.Value.Contains(value);
        }
        public void CopyTo(int sourceIndex, char[] destination, int destinationIndex, int count)
        {
            this.Value.CopyTo(sourceIndex, destination, destinationIndex, count);
        }
        public bool EndsWith(string value)
        {
            return this.Value.EndsWith(value);
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        public bool EndsWith(string value, StringComparison comparisonType)
        {
            return this.Value.EndsWith(value, comparisonType);
        }
        public bool EndsWith(string value, bool ignoreCase, System.Globalization.CultureInfo culture)
        {
            return this.Value.EndsWith(value, ignoreCase, culture);
        }
        [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.MayFail)]
        public override bool Equals(object obj)
        {
            // An XString or string operand is compared by ordinal text equality. Other objects go
            // to string.Equals(object).
            if (obj is XString) return this.Value.Equals(((XString)obj).Value);
            if (obj is string) return this.Value.Equals((string)obj);
            return Value.Equals(obj);
        }
        [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.MayFail)]
        public bool Equals(string value)
        {
            return this.Value.Equals(value);
        }
        public bool Equals(string value, StringComparison comparisonType)
        {
            return this.Value.Equals(value, comparisonType);
        }
        public IEnumerator GetEnumerator()
        {
            return this.Value.GetEnumerator();
        }
        [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.MayFail)]
        public override int GetHashCode()
        {
            return this.hashCode_;
        }
        public TypeCode GetTypeCode()
        {
            return TypeCode.String;
        }
        public int IndexOf(char value)
        {
            return this.Value.IndexOf(value);
        }
        public int IndexOf(string value)
        {
            return this.Value.IndexOf(value);
        }
        public int IndexOf(char value, int startIndex)
        {
            return this.Value.IndexOf(value, startIndex);
        }
        public int IndexOf(string value, int startIndex)
        {
            return this.Value.IndexOf(value, startIndex);
        }
        public int IndexOf(string value, StringComparison comparisonType)
        {
            return this.Value.IndexOf(value, comparisonType);
        }
        public int IndexOf(char value, int startIndex, int count)
        {
            return this.Value.IndexOf(value, startIndex, count);
        }
        public int IndexOf(string value, int startIndex, int count)
        {
            return this.Value.IndexOf(value, startIndex, count);
        }
        public int IndexOf(string value, int startIndex, StringComparison comparisonType)
        {
            return this.Value.IndexOf(value, startIndex, comparisonType);
        }
        public int IndexOf(string value, int startIndex, int count, StringComparison comparisonType)
        {
            return this.Value.IndexOf(value, startIndex, count, comparisonType);
        }
        public int IndexOfAny(char[] anyOf)
        {
            return this.Value.IndexOfAny(anyOf);
        }
        public int IndexOfAny(char[] anyOf, int startIndex)
        {
            return this.Value.IndexOfAny(anyOf, startIndex);
        }
        public int IndexOfAny(char[] anyOf, int startIndex, int count)
        {
            return this.Value.IndexOfAny(anyOf, startIndex, count);
        }
        public XString Insert(int startIndex, string value)
        {
            return new XString(this.Value.Insert(startIndex, value));
        }
        public bool IsNormalized()
        {
            return this.Value.IsNormalized();
        }
        public bool IsNormalized(NormalizationForm normalizationForm)
        {
            return this.Value.IsNormalized(normalizationForm);
        }
        public int LastIndexOf(char value)
        {
            return this.Value.LastIndexOf(value);
        }
        public int LastIndexOf(string value)
        {
            return this.Value.LastIndexOf(value);
        }
        public int LastIndexOf(char value, int startIndex)
        {
            return this.Value.LastIndexOf(value, startIndex);
        }
        public int LastIndexOf(string value, int startIndex)
        {
            return this.Value.LastIndexOf(value, startIndex);
        }
        public int LastIndexOf(string value, StringComparison comparisonType)
        {
            return this.Value.LastIndexOf(value, comparisonType);
        }
        public int LastIndexOf(char value, int startIndex, int count)
        {
            return this.Value.LastIndexOf(value, startIndex, count);
        }
        public int LastIndexOf(string value, int startIndex, int count)
        {
            return this.Value.LastIndexOf(value, startIndex, count);
        }
        public int LastIndexOf(string value, int startIndex, StringComparison comparisonType)
        {
            return this.Value.LastIndexOf(value, startIndex, comparisonType);
        }
        public int LastIndexOf(string value, int startIndex, int count, StringComparison comparisonType)
        {
            return this.Value.LastIndexOf(value, startIndex, count, comparisonType);
        }
        public int LastIndexOfAny(char[] anyOf)
        {
            return this.Value.LastIndexOfAny(anyOf);
        }
        public int LastIndexOfAny(char[] anyOf, int startIndex)
        {
            return this.Value.LastIndexOfAny(anyOf, startIndex);
        }
        public int LastIndexOfAny(char[] anyOf, int startIndex, int count)
        {
            return this.Value.LastIndexOfAny(anyOf, startIndex, count);
        }
        /// <summary>
        /// These wrap the System.String result in a new masked XString through the implicit
        /// conversion.
        /// </summary>
        public XString Normalize()
        {
            return (XString)this.Value.Normalize();
        }
        public XString Normalize(NormalizationForm normalizationForm)
        {
            return (XString)this.Value.Normalize(normalizationForm);
        }
        public XString PadLeft(int totalWidth)
        {
            return (XString)this.Value.PadLeft(totalWidth);
        }
        public XString PadLeft(int totalWidth, char paddingChar)
        {
            return (XString)this.Value.PadLeft(totalWidth, paddingChar);
        }
        public XString PadRight(int totalWidth)
        {
            return (XString)this.Value.PadRight(totalWidth);
        }
        public XString PadRight(int totalWidth, char paddingChar)
        {
            return (XString)this.Value.PadRight(totalWidth, paddingChar);
        }
        public XString Remove(int startIndex)
        {
            return (XString)this.Value.Remove(startIndex);
        }
        public XString Remove(int startIndex, int count)
        {
            return (XString)this.Value.Remove(startIndex, count);
        }
        public XString Replace(char oldChar, char newChar)
        {
            return (XString)this.Value.Replace(oldChar, newChar);
        }
        public XString Replace(string oldValue, string newValue)
        {
            return (XString)this.Value.Replace(oldValue, newValue);
        }
        /// <summary>
        /// Every piece of the split is wrapped in its own XString, each with its own mask.
        /// </summary>
        public XString[] Split(params char[] separator)
        {
            string[] strs = this.Value.Split(separator);
            var ret = new XString[strs.Length];
            for (int n = 0; n < ret.Length; n++)
            {
                ret[n] = (XString)strs[n];
            }
            return ret;
        }
        public XString[] Split(char[] separator, int count)
        {
            string[] strs = this.Value.Split(separator, count);
            XString[] ret = new XString[strs.Length];
            for (int n = 0; n < ret.Length; n++)
            {
                ret[n] = (XString)strs[n];
            }
            return ret;
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        public XString[] Split(char[] separator, StringSplitOptions options)
        {
            string[] strs = this.Value.Split(separator, options);
            XString[] ret = new XString[strs.Length];
            for (int n = 0; n < ret.Length; n++)
            {
                ret[n] = (XString)strs[n];
            }
            return ret;
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        public XString[] Split(string[] separator, StringSplitOptions options)
        {
            string[] strs = this.Value.Split(separator, options);
            XString[] ret = new XString[strs.Length];
            for (int n = 0; n < ret.Length; n++)
            {
                ret[n] = (XString)strs[n];
            }
            return ret;
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        public XString[] Split(char[] separator, int count, StringSplitOptions options)
        {
            string[] strs = this.Value.Split(separator, count, options);
            XString[] ret = new XString[strs.Length];
            for (int n = 0; n < ret.Length; n++)
            {
                ret[n] = (XString)strs[n];
            }
            return ret;
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        public XString[] Split(string[] separator, int count, StringSplitOptions options)
        {
            string[] strs = this.Value.Split(separator, count, options);
            XString[] ret = new XString[strs.Length];
            for (int n = 0; n < ret.Length; n++)
            {
                ret[n] = (XString)strs[n];
            }
            return ret;
        }
        public bool StartsWith(string value)
        {
            return this.Value.StartsWith(value);
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        public bool StartsWith(string value, StringComparison comparisonType)
        {
            return this.Value.StartsWith(value, comparisonType);
        }
        public bool StartsWith(string value, bool ignoreCase, System.Globalization.CultureInfo culture)
        {
            return this.Value.StartsWith(value, ignoreCase, culture);
        }
        public XString Substring(int startIndex)
        {
            return (XString)this.Value.Substring(startIndex);
        }
        public XString Substring(int startIndex, int length)
        {
            return (XString)this.Value.Substring(startIndex, length);
        }
        public char[] ToCharArray()
        {
            // The result is a plain char array of the decoded text and is not masked.
            return (char[])this.Value.ToCharArray();
        }
        public char[] ToCharArray(int startIndex, int length)
        {
            return (char[])this.Value.ToCharArray(startIndex, length);
        }
        public XString ToLower()
        {
            return (XString)this.Value.ToLower();
        }
        public XString ToLower(System.Globalization.CultureInfo culture)
        {
            return (XString)this.Value.ToLower(culture);
        }
        public XString ToLowerInvariant()
        {
            return (XString)this.Value.ToLowerInvariant();
        }
        public override string ToString()
        {
            return this.Value.ToString();
        }
        public XString ToString(IFormatProvider provider)
        {
            return (XString)this.Value.ToString(provider);
        }
        public XString ToUpper()
        {
            return (XString)this.Value.ToUpper();
        }
        public XString ToUpper(System.Globalization.CultureInfo culture)
        {
            return (XString)this.Value.ToUpper(culture);
        }
        public XString ToUpperInvariant()
        {
            return (XString)this.Value.ToUpperInvariant();
        }
        public XString Trim()
        {
            return (XString)this.Value.Trim();
        }
        public XString Trim(params char[] trimChars)
        {
            return (XString)this.Value.Trim(trimChars);
        }
        public XString TrimEnd(params char[] trimChars)
        {
            return (XString)this.Value.TrimEnd(trimChars);
        }
        public XString TrimStart(params char[] trimChars)
        {
            return (XString)this.Value.TrimStart(trimChars);
        }
        /// <summary>
        /// Decodes a single char straight from the masked array, without building a string or
        /// running the check. An index out of range throws IndexOutOfRangeException.
        /// </summary>
        public char CharAt(int index)
        {
            return Generate(value_[index]);
        }
        public bool EqualsIgnoreCase(string anotherString)
        {
            return java.lang.StringEx.EqualsIgnoreCase(this.Value, anotherString);
        }
        /// <summary>
        /// Encodes the decoded text as UTF-8. XProperty.Write relies on this overload to serialize
        /// strings.
        /// </summary>
        public byte[] GetBytes()
        {
            return Encoding.UTF8.GetBytes(this.Value);
        }
        /// <summary>
        /// The encoding is looked up by name, so an unknown name makes Encoding.GetEncoding throw.
        /// </summary>
        public byte[] GetBytes(string enc)
        {
            return Encoding.GetEncoding(enc).GetBytes(this.Value);
        }
        /// <summary>
        /// The int is cast to char, so only its low 16 bits are searched for. For example, 0x10041
        /// searches for 'A'.
        /// </summary>
        public int IndexOf(int ch)
        {
            return this.Value.IndexOf((char)ch);
        }
        public int IndexOf(int ch, int fromIndex)
        {
            return this.Value.IndexOf((char)ch, fromIndex);
        }
        public int LastIndexOf(int ch)
        {
            return this.Value.LastIndexOf((char)ch);
        }
        public int LastIndexOf(int ch, int fromIndex)
        {
            return this.Value.LastIndexOf((char)ch, fromIndex);
        }
        /// <summary>
        /// Checks that prefix appears at position toffset. "hello" with prefix "ll" at offset 2
        /// returns true, and any prefix reaching past the end returns false. An empty prefix
        /// returns true because the loop never runs.
        /// </summary>
        public bool StartsWith(string prefix, int toffset)
        {
            for (int cnt = 0; cnt < prefix.Length; cnt++)
            {
                if (cnt + toffset >= this.Value.Length)
                {
                    return false;
                }
                if (this.Value[cnt + toffset] != prefix[cnt])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// ToLower and ToUpper without arguments follow the current culture.
        /// </summary>
        public XString ToLowerCase()
        {
            return new XString(this.Value.ToLower());
        }
        public XString ToUpperCase()
        {
            return new XString(this.Value.ToUpper());
        }
        /// <summary>
        /// Takes an exclusive end index and turns it into a length. For example, "hello" with 1 and
        /// 3 gives Substring(1, 2), which is "el".
        /// </summary>
        public XString SubstringJ(int beginIndex, int endIndex)
        {
            return new XString(this.Value.Substring(beginIndex, endIndex - beginIndex));
        }
        public XString SubstringJ(int beginIndex)
        {
            return new XString(this.Value.Substring(beginIndex));
        }
        public static XString ValueOf(object obj)
        {
            return new XString(java.lang.JString.ValueOf(obj));
        }
        public static XString ValueOf(char[] data)
        {
            return new XString(java.lang.JString.ValueOf(data));
        }
        public static XString ValueOf(char[] data, int offset, int count)
        {
            return new XString(java.lang.JString.ValueOf(data, offset, count));
        }
        public static XString ValueOf(bool b)
        {
            return new XString(java.lang.JString.ValueOf(b));
        }
        public static XString ValueOf(char c)
        {
            return new XString(java.lang.JString.ValueOf(c));
        }
        public static XString ValueOf(int i)
        {
            return new XString(java.lang.JString.ValueOf(i));
        }
        public static XString ValueOf(long l)
        {
            return new XString(java.lang.JString.ValueOf(l));
        }
        /// <summary>
        /// A null string gives null rather than an XString.
        /// </summary>
        public static XString ValueOf(string str)
        {
            return str == null ? null : new XString(str);
        }
        /// <summary>
        /// The bytes are decoded as UTF-8. A null array gives null.
        /// </summary>
        public static XString ValueOf(byte[] bytes)
        {
            return bytes == null ? null : new XString(System.Text.Encoding.UTF8.GetString(bytes));
        }
        /// <summary>
        /// A null XString converts to null. Any other value converts to its decoded text.
        /// </summary>
        public static implicit operator string(XString s)
        {
            if (object.ReferenceEquals(s, null))
            {
                return null;
            }
            return s.ToString();
        }
        /// <summary>
        /// A null string converts to null. Any other value becomes a new XString with a fresh mask.
        /// </summary>
        public static implicit operator XString(string s)
        {
            if (object.ReferenceEquals(s, null))
            {
                return null;
            }
            return new XString(s);
        }
        /// <summary>
        /// A null XString operand converts to a null string, which C# concatenation treats as
        /// empty. For example, null + "ab" gives an XString holding "ab".
        /// </summary>
        public static XString operator +(XString z, string w)
        {
            return new XString((string)z + w);
        }
        public static XString operator +(string z, XString w)
        {
            return new XString(z + (string)w);
        }
        public static XString operator +(XString z, XString w)
        {
            return new XString((string)z + (string)w);
        }
    }
}
