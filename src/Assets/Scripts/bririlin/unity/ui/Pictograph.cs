/*
 * Holds a read-only key and settable drawing values for one pictograph: a Seb, frame, wait, x, y,
 * margin and a Matrix transform. The internal constructor raises any Wait below 1 to 1 and gives
 * each instance a new Matrix.
 */
using java.lang;
using bririlin.unity.ui;

namespace bririlin.unity.ui
{
	public class Pictograph
	{
		private string key_;

		internal Pictograph(string key, Seb seb, int frame=-1, int wait=1, int x=0, int y=0, int margin=0)
		{
			key_ = key;
			this.Seb = seb;
			Frame = frame;
			Wait = wait;
			X = x;
			Y = y;
			Margin = margin;
			if(Wait < 1)
			{
				Wait = 1;
			}
			Transform = new Matrix();
		}

		public string Key {
			get {
				return key_;
			}
		}

		public Seb Seb {
			get;
			set;
		}

		public int Frame {
			get;
			set;
		}

		public int Wait {
			get;
			set;
		}

		public int X {
			get;
			set;
		}

		public int Y {
			get;
			set;
		}

		public int Margin {
			get;
			set;
		}

		public Matrix Transform {
			get;
			set;
		}
	}
}
