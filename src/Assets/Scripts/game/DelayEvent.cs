/*
 * Stores one delayed event as five ints, a string and an optional int array, and writes or reads
 * them in a fixed order. Serialize and Deserialize must keep the same sequence: five ints, the
 * string, then the array length followed by its elements.
 */
using java.io;
using java.lang;
using bririlin.unity.util;

namespace game
{
    public class DelayEvent
    {
        public DelayEvent()
        {
            // The parameterless constructor uses -1 for the id, hour and ride character, and
            // leaves argi_ null.
            this.delayId_ = -1;
            this.line_ = 0;
            this.wait_ = 0;
            this.hour_ = -1;
            this.rideChara_ = -1;
            this.args_ = string.Empty;
        }

        public DelayEvent(int delayId, int line, int wait, int hour, int rideChara, string args, int[] argi)
        {
            this.delayId_ = delayId;
            this.line_ = line;
            this.wait_ = wait;
            this.hour_ = hour;
            this.rideChara_ = rideChara;
            this.args_ = args;
            this.argi_ = null;
            if (argi != null)
            {
                // A new array of the same length is allocated and filled from argi, so this event
                // does not share the caller's array.
                this.argi_ = new int[argi.Length];
                JSystem.Arraycopy(argi, 0, this.argi_, 0, this.argi_.Length);
            }
        }

        public void Serialize(OutputStream os)
        {
            StreamUtil.WriteInt(os, this.delayId_);
            StreamUtil.WriteInt(os, this.line_);
            StreamUtil.WriteInt(os, this.wait_);
            StreamUtil.WriteInt(os, this.hour_);
            StreamUtil.WriteInt(os, this.rideChara_);
            // A null args_ is written as an empty string.
            StreamUtil.WriteString(os, (this.args_ == null) ? string.Empty : this.args_);
            if (this.argi_ == null)
            {
                // A null array is written as length zero, so reading it back gives an empty array,
                // not null.
                StreamUtil.WriteInt(os, 0);
            }
            else
            {
                StreamUtil.WriteInt(os, this.argi_.Length);
                for (int i = 0; i < this.argi_.Length; i++)
                {
                    StreamUtil.WriteInt(os, this.argi_[i]);
                }
            }
        }

        public void Deserialize(InputStream stream)
        {
            this.delayId_ = StreamUtil.ReadInt(stream);
            this.line_ = StreamUtil.ReadInt(stream);
            this.wait_ = StreamUtil.ReadInt(stream);
            this.hour_ = StreamUtil.ReadInt(stream);
            this.rideChara_ = StreamUtil.ReadInt(stream);
            this.args_ = StreamUtil.ReadString(stream);
            // The stored length sizes the array; for example, a length of 3 reads three more ints.
            int[] array = new int[StreamUtil.ReadInt(stream)];
            this.argi_ = array;
            for (int i = 0; i < this.argi_.Length; i++)
            {
                this.argi_[i] = StreamUtil.ReadInt(stream);
            }
        }

        public int delayId_;

        public int line_;

        public int wait_;

        public int hour_;

        public int rideChara_;

        public string args_;

        public int[] argi_;
    }
}
