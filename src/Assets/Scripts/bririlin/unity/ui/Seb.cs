/*
 * Decodes a binary layered sprite animation, stores each layer's keyframes as compact 8-byte
 * records, and turns any frame of any layer into a 12-int sprite array indexed by the SP_
 * constants. Loading parses every keyframe, joins all layers into flat arrays addressed through
 * layerHeads_, then resolves every frame to precompute per-frame and overall bounding boxes. A
 * frame lookup binary-searches the layer's keyframe numbers, decodes records through
 * ConvBufferToSprite (which applies the flip state set by Reverse) and interpolates the position
 * between the two surrounding keyframes. Draw maps a sprite to image, rectangle or line calls on
 * Graphics. Results live in reused scratch arrays or in the optional cache_, so a caller must copy
 * them before the next lookup.
 */
using System;
using System.Collections.Generic;

namespace bririlin.unity.ui {
	public class Seb {
		/// <summary>
		/// Scratch buffers held one per thread through threadLocalStatic_ and shared by every Seb
		/// instance on that thread, so any array handed out from here is overwritten by the next
		/// lookup on the same thread.
		/// </summary>
		private class WorkStaticValue {
			/// <summary>
			/// Indexed by layer count: works_[k] holds k sprite arrays. It starts with a single
			/// empty entry, and GetSpriteLocal rebuilds it to layerCount + 5 entries when a Seb
			/// with more layers asks.
			/// </summary>
			internal int[][][] works_ = new int[][][]{new int[0][]};
			/// <summary>
			/// result_[n] is a row array of length n reused by GetSpritesLocal for any Seb with n
			/// layers.
			/// </summary>
			internal int[][][] result_ = new int[0][][];
			internal int[] getBoundingRectI_result = new int[4];
			internal short[] getBoundingRect_result = new short[4];
			/// <summary>
			/// Hold the earlier and later bracketing keyframes while a frame is interpolated.
			/// </summary>
			internal int[] getSprite_sp1 = new int[SP_END];
			internal int[] getSprite_sp2 = new int[SP_END];
		}
		/// <summary>
		/// A ThreadStatic initializer runs only on the first thread that touches the type; every
		/// other thread sees null, so access goes through GetWorkStaticValue, which creates the
		/// instance lazily.
		/// </summary>
		[ThreadStatic]
		private static WorkStaticValue threadLocalStatic_ = new WorkStaticValue();

		private static WorkStaticValue GetWorkStaticValue() {
			WorkStaticValue work = threadLocalStatic_;
			if (work == null) {
				threadLocalStatic_ = work = new WorkStaticValue();
			}
			return work;
		}

		/// <summary>
		/// Scratch arrays for the public GetSprites and GetSprite path, kept apart from the static
		/// scratch used inside loading and drawing.
		/// </summary>
		private class WorkValue {
			internal int[][] works_;
			internal int[][] result_;
		}
		[ThreadStatic]
		private WorkValue threadLocal_ = new WorkValue();

		/// <summary>
		/// Returns the WorkValue, creating it on first use whenever the field reads null.
		/// </summary>
		private WorkValue GetWorkValue() {
			WorkValue work = threadLocal_;
			if (work == null) {
				threadLocal_ = work = new WorkValue();
			}
			return work;
		}
		/// <summary>
		/// Slots of the 12-int sprite array filled by ConvBufferToSprite, GetSprite and
		/// GetSpriteLocal and read by Draw and GetDepthInfo.
		/// </summary>
		public const int SP_FRAME_NO = 0;
		public const int SP_TEX_ID = 1;
		public const int SP_U = 2;
		public const int SP_V = 3;
		public const int SP_W = 4;
		public const int SP_H = 5;
		public const int SP_TRANS_X = 6;
		public const int SP_TRANS_Y = 7;
		public const int SP_REVERS_U = 8;
		public const int SP_REVERS_V = 9;
		public const int SP_BLEND = 10;
		public const int SP_COLOR = 11;
		public const int SP_END = 12;

		/// <summary>
		/// Non-negative texture ids index the Image array passed to Draw. FRECT, RECT and LINE are
		/// drawn as primitives. NONE, HIDELINE and HIDERECT draw nothing; GetDepthInfo uses the two
		/// HIDE ids as group separators, and the load-time bounding boxes skip all three.
		/// </summary>
		public const int TEXID_NONE = -1;
		public const int TEXID_FRECT = -2;
		public const int TEXID_RECT = -3;
		public const int TEXID_LINE = -4;
		public const int TEXID_HIDELINE = -8;
		public const int TEXID_HIDERECT = -9;

		/// <summary>
		/// Byte layout of one 8-byte record in spriteBuffer_; the loader writes the same order with
		/// literal offsets 0 to 7.
		/// </summary>
		private const int SPBUF_TEX = 0;
		private const int SPBUF_X = 1;
		private const int SPBUF_Y = 2;
		private const int SPBUF_U = 3;
		private const int SPBUF_V = 4;
		private const int SPBUF_W = 5;
		private const int SPBUF_H = 6;
		private const int SPBUF_FLAG = 7;
		private const int SPBUF_END = 8;

		/// <summary>
		/// Short layout of one 7-short overflow record in spritesBufferEx_.
		/// </summary>
		private const int SPBUFEX_TEX = 0;
		private const int SPBUFEX_X = 1;
		private const int SPBUFEX_Y = 2;
		private const int SPBUFEX_U = 3;
		private const int SPBUFEX_V = 4;
		private const int SPBUFEX_W = 5;
		private const int SPBUFEX_H = 6;
		private const int SPBUFEX_END = 7;

		private string name_ = string.Empty;
		private int currentFrame_;
		private int maxFrame_;

		/// <summary>
		/// layerHeads_[l] is the index of layer l's first keyframe in spriteFrames_ and of its
		/// record in spriteBuffer_ (at that index times 8). A layer ends just before the next head,
		/// or at the end of the buffer for the last layer.
		/// </summary>
		private int[] layerHeads_;
		/// <summary>
		/// Keyframe numbers; the binary search in GetSprite needs them to be ascending within each
		/// layer.
		/// </summary>
		private short[] spriteFrames_;
		/// <summary>
		/// Byte 0 holding -128 means the record's fields are in spritesBufferEx_, with bytes 1 and
		/// 6 giving the overflow index and bytes 2 to 5 holding ARGB color.
		/// </summary>
		private sbyte[] spriteBuffer_;
		private short[] spritesBufferEx_;
		//反転状態の記録(0bit目:上下反転,1bit目:左右反転)
		private sbyte flip_;

		/// <summary>
		/// cache_[slot][layer] is a sprite array, with slot 0 the most recently used; SP_FRAME_NO
		/// equal to -1 marks an empty slot. Null disables caching.
		/// </summary>
		private int[][][] cache_;

		/// <summary>
		/// Bounding box of all frames packed as four signed 16-bit values: x, y, width and height,
		/// from the high bits to the low bits.
		/// </summary>
		private long boundingRect_;
		/// <summary>
		/// Four bytes per frame (x, y, width, height). A first byte of -128 redirects to
		/// boundingRectsEx_ at index ((byte2 &lt;&lt; 8) | byte1) * 4.
		/// </summary>
		private sbyte[] boundingRects_;
		private short[] boundingRectsEx_;

		/// <summary>
		/// Added to each sprite's translation in Draw; the bounding rectangles do not include it.
		/// </summary>
		private float[] offset_=new float[2];

		/// <summary>
		/// mapping resource wrapper.
		/// </summary>
		internal ResourceManager manager_;

		/// <summary>
		/// Per-frame depth groups built lazily by GetDepthInfo, one slot per frame up to maxFrame_.
		/// </summary>
		private DepthInfo[][] depthInfoList_;

		public Seb(java.io.InputStream stream){ _load(stream);}
		public Seb(byte[] data){ _load(data);}
		/// <summary>
		/// The copy shares the decoded arrays and manager by reference. Its flip state, cache,
		/// offset, current frame and depth list start at their defaults.
		/// </summary>
		public Seb(Seb seb){
			name_ = seb.name_;
			maxFrame_ = seb.maxFrame_;
			layerHeads_ = seb.layerHeads_;
			spriteFrames_ = seb.spriteFrames_;
			spriteBuffer_ = seb.spriteBuffer_;
			spritesBufferEx_ = seb.spritesBufferEx_;
			boundingRect_ = seb.boundingRect_;
			boundingRects_ = seb.boundingRects_;
			boundingRectsEx_ = seb.boundingRectsEx_;
			manager_ = seb.manager_;
		}

		public static void SetClip(int x, int y, int w, int h){
		}

		public static int[] GetClip(){
			return null;
		}

		public static void ClearClip(){
		}

		/// <summary>
		/// Zeroes the frame counters and drops the decoded buffers and the cache. _load calls this
		/// first so parsing starts with cache_ null.
		/// </summary>
		public void Dispose(){
			currentFrame_ = maxFrame_ = 0;
			if (cache_ != null) {
				for (int i = cache_.Length - 1; i >= 0; i--) {
					cache_[i] = null;
				}
			}
			cache_ = null;
			layerHeads_ = null;
			spriteFrames_ = null;
			spriteBuffer_ = null;
			spritesBufferEx_ = null;
		}

		/// <summary>
		/// Wraps the bytes in a stream for the stream overload and closes it in finally, even when
		/// parsing throws.
		/// </summary>
		private void _load(byte[] data){
			java.io.ByteArrayInputStream byteStream = null;
			try {
				byteStream = new java.io.ByteArrayInputStream(data);
				_load((java.io.InputStream)byteStream);
			} finally {
				if (byteStream != null) {
					byteStream.Close();
				}
				byteStream = null;
			}
		}

		
		private void _load(java.io.InputStream stream){
			Dispose();
			java.io.DataInputStream s = null;
			try {
				s = new java.io.DataInputStream(stream);
				int version = 0;
				// A negative first byte -v selects format version v and is followed by a 16-bit
				// layer count. Otherwise the byte is the high half of a version 0 layer count:
				// bytes 0x00 0x03 give 3 layers, while a first byte of -1 means version 1.
				int b1 = s.ReadByte();//数が256個を超えるとshortの上位が返るため、是正が必要
				int layers;
				if (b1 < 0) {
					version = -b1;
					layers = s.ReadShort();
				} else {
					int b2 = s.ReadByte();
					layers = (short)(((b1 & 0xff) << 8) | (b2 & 0xff));
				}
				// Frame count used for the bounding-box pass, Frame wrapping and GetDepthInfo
				// range checks.
				maxFrame_ = s.ReadShort();//各レイヤーの中で最大のフレーム
				short[][] spriteframes_temp = new short[layers][];
				sbyte[][] spritebuffer_temp  = new sbyte[layers][];
				// One scratch array reused for every keyframe of every layer.
				int[] sbufworks = new int[SP_END];
				java.util.Vector spritesbufferEx_templist = null;
				int l, f;
				for(l=0; l<layers; l++){
					// Number of keyframes in this layer.
					f = s.ReadShort();
					if (version == 0) {
						s.ReadShort();//このレイヤーの最大値(なぜか3Dsに保存されている情報)
					}
					spriteframes_temp[l] = new short[f];
					spritebuffer_temp[l] = new sbyte[f*8];
					for(int _f=0;_f<f;_f++){
						if (version == 0) {
							// Version 0 stores ten shorts per keyframe. For primitives (negative
							// tex id), REVERS_U's high byte picks the blend mode and its low byte
							// is red, while REVERS_V holds green and blue. For example, REVERS_U
							// 0x40FF with REVERS_V 0x8000 gives blend 2, alpha 0x80 and color
							// 0x80FF8000.
							sbufworks[SP_FRAME_NO] = s.ReadShort();
							sbufworks[SP_TEX_ID] = s.ReadShort();
							sbufworks[SP_U] = s.ReadShort();
							sbufworks[SP_V] = s.ReadShort();
							sbufworks[SP_W] = s.ReadShort();
							sbufworks[SP_H] = s.ReadShort();
							sbufworks[SP_TRANS_X] = s.ReadShort();
							sbufworks[SP_TRANS_Y] = s.ReadShort();
							sbufworks[SP_REVERS_U] = s.ReadShort();
							sbufworks[SP_REVERS_V] = s.ReadShort();
							sbufworks[SP_BLEND] = 0;
							// All bits set, so the default color is opaque white.
							uint tmpBColor = unchecked((uint)(-1));//この辺の処理はよーわからんのでResManagerのパクリー　エフェクトの修正をするための機能挿入と思われる
							sbufworks[SP_COLOR] = unchecked((int)tmpBColor);
							if (sbufworks[SP_TEX_ID] < 0) {
								int flag = sbufworks[SP_REVERS_U];
								int alpha = 0xff;
								int red = sbufworks[SP_REVERS_U] & 0xff;
								int green = (sbufworks[SP_REVERS_V] & 0xff00) >> 8;
								int blue = sbufworks[SP_REVERS_V] & 0xff;
								switch (flag & 0xff00) {
								case 0x2000:
									sbufworks[SP_BLEND] = 1;
									break;
								case 0x4000:
									sbufworks[SP_BLEND] = 2;
									break;
								case 0x8000:
									sbufworks[SP_BLEND] = 3;
									break;
								}
								if (sbufworks[SP_BLEND] != 0) {
									alpha = 0x80;
								}
								sbufworks[SP_COLOR] = (alpha << 24) | (red << 16) | (green << 8) | blue;
							}
						} else if (version == 1) {
							// Version 1 records have variable length. Four color bytes follow only
							// for blended images or the listed primitive ids, U and V only for
							// images and id -8, and a flip byte (bit 0 for U, bit 1 for V) only
							// for images.
							sbufworks[SP_FRAME_NO] = s.ReadShort();
							sbufworks[SP_TEX_ID] = s.ReadShort();
							sbufworks[SP_TRANS_X] = s.ReadShort();
							sbufworks[SP_TRANS_Y] = s.ReadShort();
							sbufworks[SP_BLEND] = s.Read();//0/1/2/3
							sbufworks[SP_REVERS_U] = 0;
							sbufworks[SP_REVERS_V] = 0;
							if (sbufworks[SP_TEX_ID] >= 0 && sbufworks[SP_BLEND] != 0	|| sbufworks[SP_TEX_ID] == -2 || sbufworks[SP_TEX_ID] == -3
								|| sbufworks[SP_TEX_ID] == -4 || sbufworks[SP_TEX_ID] == -5 || sbufworks[SP_TEX_ID] == -6) {
								sbufworks[SP_COLOR] = (s.Read() << 24) | (s.Read() << 16) | (s.Read() << 8) | s.Read();
							}
							if (sbufworks[SP_TEX_ID] >= 0 || sbufworks[SP_TEX_ID] == -8) {
								sbufworks[SP_U] = s.ReadShort();
								sbufworks[SP_V] = s.ReadShort();
							}
							sbufworks[SP_W] = s.ReadShort();
							sbufworks[SP_H] = s.ReadShort();
							if (sbufworks[SP_TEX_ID] >= 0) {
								int revflag = s.ReadByte();
								if ((revflag & 0x01) != 0) {
									sbufworks[SP_REVERS_U] = 1;
								}
								if ((revflag & 0x02) != 0) {
									sbufworks[SP_REVERS_V] = 1;
								}
							}
						}
						// Blend mode 1 at full alpha draws the same as plain drawing, so it is
						// dropped to 0, which also lets the record stay in compact form.
						int alpha2 = (int) (((sbufworks[SP_COLOR] & 0xff000000L) >> 24) & 0xffL);
						if (sbufworks[SP_BLEND] == 1 && alpha2 == 255) {
							sbufworks[SP_BLEND] = 0;
						}
						spriteframes_temp[l][_f] = (short) sbufworks[SP_FRAME_NO];
						sbyte[] buff = spritebuffer_temp[l];
						int ind = _f * 8;
						buff[ind + 0] = (sbyte) sbufworks[SP_TEX_ID];
						buff[ind + 1] = (sbyte) sbufworks[SP_TRANS_X];
						buff[ind + 2] = (sbyte) sbufworks[SP_TRANS_Y];
						buff[ind + 3] = (sbyte) sbufworks[SP_U];
						buff[ind + 4] = (sbyte) sbufworks[SP_V];
						buff[ind + 5] = (sbyte) sbufworks[SP_W];
						buff[ind + 6] = (sbyte) sbufworks[SP_H];
						// Flag byte layout: bit 6 is the U flip, bit 5 the V flip, and the low
						// bits hold the blend mode, read back with mask 0x0f.
						buff[ind + 7] = (sbyte) ((sbufworks[SP_REVERS_U] << 6) | (sbufworks[SP_REVERS_V] << 5) | (sbufworks[SP_BLEND]));
						// The record moves to the overflow table when it is blended, when its id
						// is -2, -3, -4 or -8 (which need color or wide values), or when any field
						// fails the byte round trip. Tex and translation are compared as signed
						// values, and U, V, W and H as 0 to 255. For example, W = 300 packs to 44,
						// 44 != 300, so it overflows.
						if (sbufworks[SP_BLEND] != 0
							|| sbufworks[SP_TEX_ID] == -2 || sbufworks[SP_TEX_ID] == -3 || sbufworks[SP_TEX_ID] == -4 || sbufworks[SP_TEX_ID] == -8 || buff[ind + 0] != sbufworks[SP_TEX_ID]
							|| buff[ind + 1] != sbufworks[SP_TRANS_X] || buff[ind + 2] != sbufworks[SP_TRANS_Y] || (buff[ind + 3] & 0xff) != sbufworks[SP_U]
							|| (buff[ind + 4] & 0xff) != sbufworks[SP_V] || (buff[ind + 5] & 0xff) != sbufworks[SP_W]
							|| (buff[ind + 6] & 0xff) != sbufworks[SP_H]) {
							if (spritesbufferEx_templist == null) {
								spritesbufferEx_templist = new java.util.Vector();
							}
							// Overwrites the compact record with a -128 marker, the overflow index
							// split little-endian over bytes 1 and 6, and ARGB in bytes 2 to 5;
							// the flag byte at offset 7 is kept.
							buff[ind + 0] = -128;
							buff[ind + 1] = (sbyte)spritesbufferEx_templist.Size();
							buff[ind + 6] = (sbyte)(spritesbufferEx_templist.Size() >> 8);
							buff[ind + 2] = (sbyte)((sbufworks[SP_COLOR] >> 24) & 0xff);
							buff[ind + 3] = (sbyte)((sbufworks[SP_COLOR] >> 16) & 0xff);
							buff[ind + 4] = (sbyte)((sbufworks[SP_COLOR] >> 8) & 0xff);
							buff[ind + 5] = (sbyte)((sbufworks[SP_COLOR] >> 0) & 0xff);

							short[] _tmp = new short[SPBUFEX_END];
							_tmp[SPBUFEX_TEX] = (short)sbufworks[SP_TEX_ID];
							_tmp[SPBUFEX_X] = (short)sbufworks[SP_TRANS_X];
							_tmp[SPBUFEX_Y] = (short)sbufworks[SP_TRANS_Y];
							_tmp[SPBUFEX_U] = (short)sbufworks[SP_U];
							_tmp[SPBUFEX_V] = (short)sbufworks[SP_V];
							_tmp[SPBUFEX_W] = (short)sbufworks[SP_W];
							_tmp[SPBUFEX_H] = (short)sbufworks[SP_H];
							spritesbufferEx_templist.AddElement(_tmp);
						}
					}
				}
				// Joins the per-layer arrays into flat ones. For example, layers with 3 and 2
				// keyframes give layerHeads_ {0, 3}, 5 frame numbers and a 40-byte buffer.
				int num = 0;
				for (int l2 = 0; l2 < spritebuffer_temp.Length; l2++) {
					num += spritebuffer_temp[l2].Length / 8;
				}
				layerHeads_ = new int[spritebuffer_temp.Length];
				spriteFrames_ = new short[num];
				spriteBuffer_ = new sbyte[num * 8];
				l = f = 0;
				for (; l < layerHeads_.Length; l++) {
					layerHeads_[l] = f;
					java.lang.JSystem.Arraycopy(spritebuffer_temp[l], 0, spriteBuffer_, f*8, spritebuffer_temp[l].Length);
					java.lang.JSystem.Arraycopy(spriteframes_temp[l], 0, spriteFrames_, f, spriteframes_temp[l].Length);
					f += spriteframes_temp[l].Length;
				}
				// Static object.Equals returns true only when the list is null, which happens when
				// no record overflowed.
				if (!Equals(spritesbufferEx_templist, null)) {
					spritesBufferEx_ = new short[spritesbufferEx_templist.Size() * 7];
					for (int i2 = 0; i2 < spritesbufferEx_templist.Size(); i2++) {
						short[] _tmp2 = (short[])spritesbufferEx_templist.ElementAt(i2);
						java.lang.JSystem.Arraycopy(_tmp2, 0, spritesBufferEx_, i2 * 7, 7);
					}
					spritesbufferEx_templist.RemoveAllElements();
				}
				// Clearing the reference lets the bounding-rectangle pass below start its own
				// list, which then holds only rectangle shorts.
				spritesbufferEx_templist = null;
				// This pass resolves frames through GetSpritesLocal, so it must run after the flat
				// arrays are set. Dispose left cache_ null, so the lookups use the static scratch
				// arrays.
				boundingRects_ = new sbyte[maxFrame_ * 4];
				int[] boundingRectTmp = new int[4];
				for (int i3 = 0; i3 < maxFrame_; i3++) {
					int[][] sprites = GetSpritesLocal(i3);
					if (sprites != null) {
						int left = 0;
						int top = 0;
						int right = 0;
						int bottom = 0;
						int n = 0;
						for (int j = 0; j < sprites.Length; j++) {
							if (sprites[j] != null) {
								int tex = sprites[j][1];
								// Only sprites that occupy area count toward the box. If none
								// count, the frame's box stays at 0, 0, 0, 0.
								if (tex != -1 && tex != -9 && tex != -8) {
									if (n == 0) {
										left = sprites[j][6];
										top = sprites[j][7];
										right = sprites[j][6] + sprites[j][4];
										bottom = sprites[j][7] + sprites[j][5];
									} else {
										if (left > sprites[j][6]) {
											left = sprites[j][6];
										}
										if (top > sprites[j][7]) {
											top = sprites[j][7];
										}
										if (right < sprites[j][6] + sprites[j][4]) {
											right = sprites[j][6] + sprites[j][4];
										}
										if (bottom < sprites[j][7] + sprites[j][5]) {
											bottom = sprites[j][7] + sprites[j][5];
										}
									}
									n++;
								}
							}
						}
						// sty holds right - left and stx holds bottom - top, and they are stored
						// as width and height.
						int sty = right - left;
						int stx = bottom - top;
						int _sty = i3 * 4;
						boundingRects_[_sty] = (sbyte)left;
						boundingRects_[_sty + 1] = (sbyte)top;
						boundingRects_[_sty + 2] = (sbyte)sty;
						boundingRects_[_sty + 3] = (sbyte)stx;
						// Any value outside the signed byte range, or a left edge equal to the
						// -128 marker, sends the rectangle to the overflow list. For example, left
						// = -200 stores four shorts there and byte indexes into them in units of
						// four.
						if (boundingRects_[_sty] == -128 || (sbyte)left != left || (sbyte)top != top || (sbyte)sty != sty || (sbyte)stx != stx) {
							if (Equals(spritesbufferEx_templist, null)) {
								spritesbufferEx_templist = new java.util.Vector();
							}
							boundingRects_[_sty] = -128;
							boundingRects_[_sty + 1] = (sbyte)(spritesbufferEx_templist.Size() / 4);
							boundingRects_[_sty + 2] = (sbyte)((spritesbufferEx_templist.Size() / 4) >> 8);
							spritesbufferEx_templist.AddElement(new java.lang.JShort((short)left));
							spritesbufferEx_templist.AddElement(new java.lang.JShort((short)top));
							spritesbufferEx_templist.AddElement(new java.lang.JShort((short)sty));
							spritesbufferEx_templist.AddElement(new java.lang.JShort((short)stx));
						}
						// The overall box grows from frame 0's box to the union of every frame's
						// box.
						if (i3 == 0) {
							boundingRectTmp[0] = left;
							boundingRectTmp[1] = top;
							boundingRectTmp[2] = right;
							boundingRectTmp[3] = bottom;
						} else {
							if (boundingRectTmp[0] > left) {
								boundingRectTmp[0] = left;
							}
							if (boundingRectTmp[1] > top) {
								boundingRectTmp[1] = top;
							}
							if (boundingRectTmp[2] < right) {
								boundingRectTmp[2] = right;
							}
							if (boundingRectTmp[3] < bottom) {
								boundingRectTmp[3] = bottom;
							}
						}
					}
				}
				// Converts right and bottom to width and height before packing. For example, left
				// -10 and right 30 give width 40.
				boundingRectTmp[2] -= boundingRectTmp[0];
				boundingRectTmp[3] -= boundingRectTmp[1];
				boundingRect_ = (((boundingRectTmp[0] & 0xffffL) << 48) | ((boundingRectTmp[1] & 0xffffL) << 32) | ((boundingRectTmp[2] & 0xffffL) << 16) | ((boundingRectTmp[3] & 0xffffL)));
				if (spritesbufferEx_templist != null) {
					boundingRectsEx_ = new short[spritesbufferEx_templist.Size()];
					for (int i4 = 0; i4 < boundingRectsEx_.Length; i4++) {
						boundingRectsEx_[i4] = ((java.lang.JShort)spritesbufferEx_templist.ElementAt(i4)).ShortValue();
					}
				}
			} finally {
				if (s != null) {
					s.Close();
				}
				s = null;
			}
		}

		/// <summary>
		/// The short casts sign-extend each 16-bit field. With a horizontal flip, x becomes -w/2 +
		/// (-w/2 - x): x = -10 and w = 40 give -30, so the span -10..30 becomes -30..10. The result
		/// array is shared per thread.
		/// </summary>
		public int[] GetBoundingRect(){
			int[] result = GetWorkStaticValue().getBoundingRectI_result;
			result[0] = (short)((boundingRect_ & unchecked((long)0xffff000000000000UL)) >> 48);
			result[1] = (short)((boundingRect_ & 0x0000ffff00000000L) >> 32);
			result[2] = (short)((boundingRect_ & 0x00000000ffff0000L) >> 16);
			result[3] = (short)((boundingRect_ & 0x000000000000ffffL));
			if ((flip_ & 2) != 0) {
				result[0] = -result[2] / 2 + (-result[2] / 2 - result[0]);
			}
			if ((flip_ & 1) != 0) {
				result[1] = -result[3] / 2 + (-result[3] / 2 - result[1]);
			}
			return result;
		}

		/// <summary>
		/// frame must be below GetMaxFrame, since there is no range check. It uses the same
		/// mirroring as the overall rectangle and returns a per-thread shared array.
		/// </summary>
		public short[] GetBoundingRect(int frame){
			short[] result = GetWorkStaticValue().getBoundingRect_result;
			int x = frame * 4;
			if (boundingRects_[x] == -128) {
				x = (((boundingRects_[x + 2] & 0xff) << 8) | (boundingRects_[x + 1] & 0xff)) * 4;
				result[0] = boundingRectsEx_[x];
				result[1] = boundingRectsEx_[x + 1];
				result[2] = boundingRectsEx_[x + 2];
				result[3] = boundingRectsEx_[x + 3];
			} else {
				result[0] = (short)boundingRects_[x];
				result[1] = (short)boundingRects_[x + 1];
				result[2] = (short)boundingRects_[x + 2];
				result[3] = (short)boundingRects_[x + 3];
			}
			if ((flip_ & 2) != 0) {
				result[0] = (short)(-result[2] / 2 + (-result[2] / 2 - result[0]));
			}
			if ((flip_ & 1) != 0) {
				result[1] = (short)(-result[3] / 2 + (-result[3] / 2 - result[1]));
			}
			return result;
		}

		public int GetCurFrame(){
			return currentFrame_;
		}
		
		public void SetCurFrame(int frame){
			currentFrame_ = frame;
		}
		
		public int GetMaxFrame(){
			return maxFrame_;
		}

		/// <summary>
		/// Advances and wraps to 0 after the last frame; a maxFrame_ of 0 throws
		/// DivideByZeroException.
		/// </summary>
		public void Frame(){
			currentFrame_ = (currentFrame_ + 1) % maxFrame_;
		}

		/// <summary>
		/// Fills one entry per layer, with null for layers that have no keyframe range covering
		/// frameNo. The returned row array is reused by the next call.
		/// </summary>
		public int[][] GetSprites(int frameNo){
			WorkValue work = GetWorkValue();//スレッドごとに取得する
			int n = GetLayersNum();
			if (work.works_ == null) {
				work.works_ = java.util.JTool.MakeArray<int[][]>(new int[]{ n, SP_END });
			}
			if (work.result_ == null) {
				work.result_ = new int[n][];
			}
			for (int i = 0; i < n; i++) {
				work.result_[i] = GetSprite(frameNo, i);
			}
			return work.result_;
		}

		/// <summary>
		/// Rebuilds the row table to n + 1 entries when a Seb with more layers asks. For example, n
		/// = 3 makes result_[3] a 3-slot array.
		/// </summary>
		private int[][] GetSpritesLocal(int frameNo){
			WorkStaticValue work = GetWorkStaticValue();
			int n = GetLayersNum();
			if (work.result_ == null || work.result_.Length <= n) {
				work.result_ = new int[n + 1][][];
				for (var i = 0; i < work.result_.Length; i++) {
					work.result_[i] = new int[i][];
				}
			}
			int[][] result = work.result_[n];
			for (int i = 0; i < n; i++) {
				result[i] = GetSpriteLocal(frameNo, i);
			}
			return result;
		}

		/// <summary>
		/// With a cache, a hit moves that layer's entry to slot 0 and returns it, like a
		/// most-recently-used list. A miss reuses the last slot's array as the target and shifts
		/// the others down. Without a cache, it writes into the WorkValue scratch.
		/// </summary>
		public int[] GetSprite(int frameNo, int lineNo){
			WorkValue work = GetWorkValue();//スレッドごとに取得する
			if (work.works_ == null) {
				work.works_ = java.util.JTool.MakeArray<int[][]>(new int[]{ GetLayersNum(), SP_END });
			}
			if (cache_ != null) {
				for (int i = 0; i < cache_.Length; i++) {//既に計算済みであるかを確認する
					int _frame = cache_[i][lineNo][0];
					if (_frame == -1) {
						break;
					}
					if (_frame == frameNo) {
						int[] o = cache_[i][lineNo];
						for (int j = i - 1; j >= 0; j--) {//取得済みのcacheを先頭にする
							cache_[j + 1][lineNo] = cache_[j][lineNo];
						}
						cache_[0][lineNo] = o;
						return cache_[0][lineNo];
					}
				}
				int[] r = cache_[cache_.Length - 1][lineNo];//取得済みでない場合、最後のキャッシュを計算用に用いる
				for (int j = cache_.Length - 1; j >= 1; j--) {//最初を削って一つ開けて追加
					cache_[j][lineNo] = cache_[j - 1][lineNo];
				}
				cache_[0][lineNo] = r;
			}
			int[] spr = cache_ == null ? work.works_[lineNo] : cache_[0][lineNo];
			int frame1 = 0;
			int frame2 = 0;
			int kankaku = 0;
			int senkankaku = 0;
			// head and end bound this layer's keyframes in the flat arrays.
			int head = layerHeads_[lineNo];
			int end = spriteBuffer_.Length / 8 - 1;
			if (lineNo + 1 < layerHeads_.Length) {
				end = layerHeads_[lineNo + 1] - 1;
			}
			// A layer with no keyframes yields null.
			if (head > end) {
				return null;
			}
			// Frames before the first or after the last keyframe yield null, so the layer is
			// absent there.
			if (frameNo < spriteFrames_[head] || frameNo > spriteFrames_[end]) {
				return null;
			}
			// Narrows the range while keeping spriteFrames_[head] <= frameNo. With keys {0,4,8,12}
			// and frame 9, head moves 0→1→2, the loop stops at med == head, and the scan below
			// finds 9 < 12, giving frame1 = 2, frame2 = 3, kankaku = 4 and senkankaku = 1.
			if (frameNo >= 2) {
				for (;;) {
					int med = head + (end - head) / 2;
					if (med == head || spriteFrames_[med] == frameNo) {
						break;
					}
					if(spriteFrames_[med] < frameNo) {
						head = med;
					} else {
						end = med;
					}
				}
			}
			int i2 = head;
			int p = head * 8;
			while (i2 <= end) {
				if (frameNo == spriteFrames_[i2]) {
					ConvBufferToSprite(i2, spr);
					return spr;
				}
				if (frameNo < spriteFrames_[i2]) {
					frame1 = i2 - 1;
					frame2 = i2;
					kankaku = spriteFrames_[frame2] - spriteFrames_[frame1];
					senkankaku = frameNo - spriteFrames_[frame1];
					break;
				}
				i2++;
				p += 8;
			}
			// Interpolation reads from the per-thread static buffers, not from the output array,
			// so spr is written only after both keyframes are decoded.
			WorkStaticValue staticValue = GetWorkStaticValue();
			int[] _a = ConvBufferToSprite(frame1, staticValue.getSprite_sp1);
			int[] _b = ConvBufferToSprite(frame2, staticValue.getSprite_sp2);
			spr[0] = frameNo;
			spr[1] = _a[1];
			if (spr[1] < 0) {
				spr[2] = _a[2] + (_b[2] - _a[2]) * 4096 / kankaku * senkankaku / 4096;
				spr[3] = _a[3] + (_b[3] - _a[3]) * 4096 / kankaku * senkankaku / 4096;
				spr[4] = _a[4] + (_b[4] - _a[4]) * 4096 / kankaku * senkankaku / 4096;
				spr[5] = _a[5] + (_b[5] - _a[5]) * 4096 / kankaku * senkankaku / 4096;
			} else {
				spr[2] = _a[2];
				spr[3] = _a[3];
				spr[4] = _a[4];
				spr[5] = _a[5];
			}
			// Fixed-point step: a + (b - a) * 4096 / kankaku * senkankaku / 4096. With a = 0, b =
			// 10 and keys 8 and 12, frame 9 gives 10 * 4096 / 4 * 1 / 4096 = 2. Texture, flip,
			// blend and color all come from the earlier keyframe.
			spr[6] = _a[6] + (_b[6] - _a[6]) * 4096 / kankaku * senkankaku / 4096;
			spr[7] = _a[7] + (_b[7] - _a[7]) * 4096 / kankaku * senkankaku / 4096;
			spr[8] = _a[8];
			spr[9] = _a[9];
			spr[2] = _a[2];
			spr[3] = _a[3];
			spr[4] = _a[4];
			spr[5] = _a[5];
			spr[SP_BLEND] = _a[SP_BLEND];
			spr[SP_COLOR] = _a[SP_COLOR];
			return spr;
		}

		/// <summary>
		/// Same lookup as GetSprite, but the fallback target is works_[layerCount][lineNo] in the
		/// per-thread static scratch, shared with every Seb on the thread. Loading and drawing use
		/// this path.
		/// </summary>
		private int[] GetSpriteLocal(int frameNo, int lineNo){
			WorkStaticValue work = GetWorkStaticValue();
			if (layerHeads_.Length >= work.works_.Length) {
				int n = layerHeads_.Length + 5;
				work.works_ = new int[n][][];
				for (int k = 0; k < work.works_.Length; k++) {
					work.works_[k] = java.util.JTool.MakeArray<int[][]>(new int[]{ k, SP_END });
				}
			}
			if (cache_ != null) {
				for (int i = 0; i < cache_.Length; i++) {//既に計算済みであるかを確認する
					int _frame = cache_[i][lineNo][0];
					if (_frame == -1) {
						break;
					}
					if (_frame == frameNo) {
						int[] o = cache_[i][lineNo];
						for (int j = i - 1; j >= 0; j--) {//取得済みのcacheを先頭にする
							cache_[j + 1][lineNo] = cache_[j][lineNo];
						}
						cache_[0][lineNo] = o;
						return cache_[0][lineNo];
					}
				}
				int[] r = cache_[cache_.Length - 1][lineNo];//取得済みでない場合、最後のキャッシュを計算用に用いる
				for (int j = cache_.Length - 1; j >= 1; j--) {//最初を削って一つ開けて追加
					cache_[j][lineNo] = cache_[j - 1][lineNo];
				}
				cache_[0][lineNo] = r;
			}
			int[] spr = cache_ == null ? work.works_[layerHeads_.Length][lineNo] : cache_[0][lineNo];
			int frame1 = 0;
			int frame2 = 0;
			int kankaku = 0;
			int senkankaku = 0;
			int head = layerHeads_[lineNo];
			int end = spriteBuffer_.Length / 8 - 1;
			if (lineNo + 1 < layerHeads_.Length) {
				end = layerHeads_[lineNo + 1] - 1;
			}
			if (head > end) {
				return null;
			}
			if (frameNo < spriteFrames_[head] || frameNo > spriteFrames_[end]) {
				return null;
			}
			if (frameNo >= 2) {
				for (;;) {
					int med = head + (end - head) / 2;
					if (med == head || spriteFrames_[med] == frameNo) {
						break;
					}
					if(spriteFrames_[med] < frameNo) {
						head = med;
					} else {
						end = med;
					}
				}
			}
			int i2 = head;
			int p = head * 8;
			while (i2 <= end) {
				if (frameNo == spriteFrames_[i2]) {
					ConvBufferToSprite(i2, spr);
					return spr;
				}
				if (frameNo < spriteFrames_[i2]) {
					frame1 = i2 - 1;
					frame2 = i2;
					kankaku = spriteFrames_[frame2] - spriteFrames_[frame1];
					senkankaku = frameNo - spriteFrames_[frame1];
					break;
				}
				i2++;
				p += 8;
			}
			int[] _a = ConvBufferToSprite(frame1, work.getSprite_sp1);
			int[] _b = ConvBufferToSprite(frame2, work.getSprite_sp2);
			spr[0] = frameNo;
			spr[1] = _a[1];
			if (spr[1] < 0) {
				spr[2] = _a[2] + (_b[2] - _a[2]) * 4096 / kankaku * senkankaku / 4096;
				spr[3] = _a[3] + (_b[3] - _a[3]) * 4096 / kankaku * senkankaku / 4096;
				spr[4] = _a[4] + (_b[4] - _a[4]) * 4096 / kankaku * senkankaku / 4096;
				spr[5] = _a[5] + (_b[5] - _a[5]) * 4096 / kankaku * senkankaku / 4096;
			} else {
				spr[2] = _a[2];
				spr[3] = _a[3];
				spr[4] = _a[4];
				spr[5] = _a[5];
			}
			spr[6] = _a[6] + (_b[6] - _a[6]) * 4096 / kankaku * senkankaku / 4096;
			spr[7] = _a[7] + (_b[7] - _a[7]) * 4096 / kankaku * senkankaku / 4096;
			spr[8] = _a[8];
			spr[9] = _a[9];
			spr[2] = _a[2];
			spr[3] = _a[3];
			spr[4] = _a[4];
			spr[5] = _a[5];
			spr[SP_BLEND] = _a[SP_BLEND];
			spr[SP_COLOR] = _a[SP_COLOR];
			return spr;
		}

		/// <summary>
		/// Fills sprite from record index. An overflow record reads 7 shorts at ((byte6 &lt;&lt; 8)
		/// | byte1) * 7 and ARGB from bytes 2 to 5. A compact record sign-extends tex and
		/// translation and reads U, V, W and H as 0 to 255.
		/// </summary>
		private int[] ConvBufferToSprite(int index, int[] sprite){
			sprite[0] = spriteFrames_[index];
			int _ind = index * 8;
			if (spriteBuffer_[_ind] == -128) {
				sprite[SP_COLOR] = ((spriteBuffer_[_ind + 2] & 0xff) << 24) | ((spriteBuffer_[_ind + 3] & 0xff) << 16) | ((spriteBuffer_[_ind + 4] & 0xff) << 8) | (spriteBuffer_[_ind + 5] & 0xff);
				int ind_ex = (((spriteBuffer_[_ind + 6] & 0xff) << 8) | (spriteBuffer_[_ind + 1] & 0xff)) * 7;
				sprite[SP_TEX_ID] = spritesBufferEx_[ind_ex + 0];
				sprite[SP_TRANS_X] = spritesBufferEx_[ind_ex + 1];
				sprite[SP_TRANS_Y] = spritesBufferEx_[ind_ex + 2];
				sprite[SP_U] = spritesBufferEx_[ind_ex + 3];
				sprite[SP_V] = spritesBufferEx_[ind_ex + 4];
				sprite[SP_W] = spritesBufferEx_[ind_ex + 5];
				sprite[SP_H] = spritesBufferEx_[ind_ex + 6];
			} else {
				sprite[SP_TEX_ID] = spriteBuffer_[_ind + 0];
				sprite[SP_TRANS_X] = spriteBuffer_[_ind + 1];
				sprite[SP_TRANS_Y] = spriteBuffer_[_ind + 2];
				sprite[SP_U] = spriteBuffer_[_ind + 3] & 0xff;
				sprite[SP_V] = spriteBuffer_[_ind + 4] & 0xff;
				sprite[SP_W] = spriteBuffer_[_ind + 5] & 0xff;
				sprite[SP_H] = spriteBuffer_[_ind + 6] & 0xff;
			}
			sprite[SP_BLEND] = spriteBuffer_[_ind + 7] & 0x0f;
			sprite[SP_REVERS_U] = (spriteBuffer_[_ind + 7] >> 6) & 0x01;
			sprite[SP_REVERS_V] = (spriteBuffer_[_ind + 7] >> 5) & 0x01;

			// A horizontal flip toggles REVERS_U and mirrors x about 0: x = 5 and W = 10 give -15,
			// so the span 5..15 becomes -15..-5. For HIDELINE, the translation, U and W are
			// negated instead.
			if ((flip_ & 0x02) != 0) {//左右反転の場合
				sprite[SP_REVERS_U] = (sprite[SP_REVERS_U] + 1) % 2;
				if (sprite[SP_TEX_ID] == TEXID_HIDELINE) {
					sprite[SP_TRANS_X] *= -1;
					sprite[SP_U] *= -1;
					sprite[SP_W] *= -1;
				} else {
					sprite[SP_TRANS_X] = -sprite[SP_W] / 2 + (-sprite[SP_W] / 2 - sprite[SP_TRANS_X]);
				}
			}
			// A vertical flip applies the same mirroring on the y axis using H and V.
			if ((flip_ & 0x01) != 0) {//上下反転の場合
				sprite[SP_REVERS_V] = (sprite[SP_REVERS_V] + 1) % 2;
				if (sprite[SP_TEX_ID] == TEXID_HIDELINE) {
					sprite[SP_TRANS_Y] *= -1;
					sprite[SP_V] *= -1;
					sprite[SP_H] *= -1;
				} else {
					sprite[SP_TRANS_Y] = -sprite[SP_H] / 2 + (-sprite[SP_H] / 2 - sprite[SP_TRANS_Y]);
				}
			}
			return sprite;
		}
		
		public void DrawFrame(Graphics g, float x, float y, Image[] img, int frame, int lineNo=-1){
			_draw(g, x, y, img, frame, lineNo);
		}
		
		public void Draw(Graphics g, float x, float y, Image[] img, int lineNo=-1){
			_draw(g, x, y, img, currentFrame_, lineNo);
		}

		/// <summary>
		/// lineNo -1 draws every layer in index order, so later layers paint over earlier ones; any
		/// other value draws just that layer, and a null sprite draws nothing.
		/// </summary>
		private void _draw(Graphics g, float x, float y, Image[] img, int frame, int lineNo){
			if (lineNo == -1) {
				int[][] spr = GetSpritesLocal(frame);
				if (spr == null) {
					return;
				}
				for (int i = 0; i < layerHeads_.Length; i++) {
					Draw(g, x, y, img, spr[i]);
				}
			} else {
				int[] spr = GetSpriteLocal(frame, lineNo);
				Draw(g, x, y, img, spr);
			}
		}

		/// <summary>
		/// Draws one sprite array. A null sprite draws nothing.
		/// </summary>
		public void Draw(Graphics g, float x, float y, Image[] img, int[] sp){
			if (sp == null) {
				return;
			}
			WorkStaticValue work = GetWorkStaticValue();
			float offsetX = sp[6] + offset_[0];
			float offsetY = sp[7] + offset_[1];
			// When the graphics has a local matrix, the offset is pushed as a translation;
			// otherwise it is added directly to x and y.
			if (g.CheckLocalMatrix()) {
				g.PushMatrix(Matrix.TranslateTemporary(offsetX, offsetY));
			} else {
				x += offsetX;
				y += offsetY;
			}
			bool pushedMode = false;
			if (sp[SP_BLEND] != 0) {
				pushedMode = true;
			}
			if (pushedMode) {
				// Alpha comes from the color's top byte and is scaled by the current source ratio
				// when the operator is 0. For example, 128 with ratio 128 gives 128 * 128 / 255 =
				// 64.
				int alpha = (int) (((sp[SP_COLOR] & 0xff000000L) >> 24) & 0xff);
				if (g.GetRenderModeOperator() == 0 && g.GetRenderModeSrcRatio() != 255) {
					alpha = alpha * g.GetRenderModeSrcRatio() / 255;
					if (alpha > 255) {
						alpha = 255;
					}
				}
				// Blend 1 uses (1, a, 255 - a), blend 2 uses (1, a, 255) and blend 3 uses (2, a,
				// 255).
				if (sp[SP_BLEND] == 1) {
					g.PushRenderMode(1, alpha, 255 - alpha);
				} else if (sp[SP_BLEND] == 2) {
					g.PushRenderMode(1, alpha, 255);
				} else if (sp[SP_BLEND] == 3) {
					g.PushRenderMode(2, alpha, 255);
				}
			}
			if (sp[SP_TEX_ID] > TEXID_NONE) {//画像は0から始まる
				int u = sp[SP_U];
				int v = sp[SP_V];
				int w = sp[SP_W];
				int h = sp[SP_H];
				bool outer_flag = true;
				if (outer_flag) {
					// Bit 0 of revFlag is the U flip and bit 1 the V flip. The mode is reset after
					// drawing so it does not leak to later draws.
					int revFlag = sp[SP_REVERS_U] * 1 + sp[SP_REVERS_V] * 2;
					if (revFlag != 0) {
						g.SetFlipMode(revFlag);
					}
					g.DrawImage(img[sp[SP_TEX_ID]], x, y, u, v, w, h);
					if (revFlag != 0) {
						g.SetFlipMode(0);
					}
				}
			} else {
				// Primitives use only the RGB bytes of the color; alpha matters only through the
				// blend mode pushed above.
				if (sp[SP_TEX_ID] == TEXID_FRECT) {
					g.SetColor(Graphics.GetColorOfRGB((int) ((sp[SP_COLOR] >> 16) & 0xff), (int) ((sp[SP_COLOR] >> 8) & 0xff), (int) ((sp[SP_COLOR]) & 0xff)));
					g.FillRect(x, y, sp[SP_W], sp[SP_H]);
				} else if (sp[SP_TEX_ID] == TEXID_RECT) {
					g.SetColor(Graphics.GetColorOfRGB((int) ((sp[SP_COLOR] >> 16) & 0xff), (int) ((sp[SP_COLOR] >> 8) & 0xff), (int) ((sp[SP_COLOR]) & 0xff)));
					g.DrawRect(x, y, sp[SP_W], sp[SP_H]);
				} else if (sp[SP_TEX_ID] == TEXID_LINE) {
					g.SetColor(Graphics.GetColorOfRGB((int) ((sp[SP_COLOR] >> 16) & 0xff), (int) ((sp[SP_COLOR] >> 8) & 0xff), (int) ((sp[SP_COLOR]) & 0xff)));
					g.DrawLine(x, y, x + sp[SP_W], y + sp[SP_H], 1f);
				}
			}
			if (pushedMode) {
				g.PopRenderMode();
			}
			// The pop is paired with the push above, relying on CheckLocalMatrix giving the same
			// answer both times.
			if (g.CheckLocalMatrix()) {
				g.PopMatrix();
			}
		}

		public int GetLayersNum(){
			return layerHeads_.Length;
		}
		
		public void SetName(string name){
			name_ = name;
		}
		
		public string GetName(){
			return name_;
		}
		
		public override string ToString(){
			return "[" + name_ + "] " + base.ToString();
		}

		/// <summary>
		/// リソースマネージャを取得する
		/// </summary>
		/// <returns>リソースマネージャ</returns>
		public ResourceManager GetManager(){
			return manager_;
		}
		
		/// <summary>
		/// The flip is applied while decoding records, so cached sprites hold the old orientation
		/// and are marked empty here. The bounding-rectangle getters apply flip_ on read and need
		/// no reset.
		/// </summary>
		public void Reverse(bool u, bool v){
			if (cache_ != null) {
				for (int i = 0; i < cache_.Length; i++) {
					for (int j = 0; j < cache_[i].Length; j++) {
						cache_[i][j][SP_FRAME_NO] = -1;
					}
				}
			}
			flip_ = 0;
			if (u) {
				flip_ |= 0x02;
			}
			if (v) {
				flip_ |= 0x01;
			}
		}

		/// <summary>
		/// Needs the layer count, so call it after loading. Each slot gets one array per layer, all
		/// marked empty with -1.
		/// </summary>
		public void SetCacheSize(int size){
			cache_ = new int[size][][];
			for (int i = 0; i < cache_.Length; i++) {
				cache_[i] = java.util.JTool.MakeArray<int[][]>(new int[]{ layerHeads_.Length, SP_END });
				for (int j = 0; j < cache_[i].Length; j++) {
					cache_[i][j][SP_FRAME_NO] = -1;
				}
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public bool IsFlipHorizontal(){
			return (flip_ & 0x02) != 0;
		}

		public bool IsFlipVertical(){
			return (flip_ & 0x01) != 0;
		}

		/// <summary>
		/// あたり判定情報を取得する
		/// XWatch向け
		/// シーン緯度偏奥にあわせて機能しなくなるので注意されたし
		/// </summary>
		/// <param name="frame">Frame.</param>
		/// <param name="scale">Scale.</param>
		public DepthInfo[] GetDepthInfo(int frame, int scale, int defaultDepth){
			// Returns null for frames outside 0..maxFrame-1.
			int maxFrame = GetMaxFrame();
			if (frame < 0 || maxFrame <= frame) {
				return null;
			}
			if (depthInfoList_ == null) {
				depthInfoList_ = new DepthInfo[maxFrame][];
			}

			// A cached result is rescaled in place when scale changes: depth / oldScale * scale,
			// so 30 at scale 3 becomes 20 at scale 2, with integer division.
			if (depthInfoList_[frame] != null) {
				DepthInfo[] depths = depthInfoList_[frame];
				if (depths.Length > 0 && depths[0].scale != scale) {
					for (int i = 0; i < depths.Length; i++) {
						depths[i].depth = depths[i].depth / depths[i].scale * scale;
						depths[i].scale = scale;
					}
				}
				return depths;
			}
			defaultDepth *= scale;
			int[][] sprites = GetSprites(frame);
			
			List<DepthInfo> infos = new List<DepthInfo>();
			DepthInfo info = new DepthInfo(this);

			info.depth = defaultDepth;
			info.scale = scale;
			var start = 0;
			// Runs one past the last layer so the final group is closed. Each HIDERECT or HIDELINE
			// layer ends the current run and starts a new group after itself; a group stores its
			// start, its length and the bounding box of its drawable sprites.
			for (int i = 0; i < sprites.Length + 1; i++) {

				int[] sprite = null;
				int spriteId = -1;
				if (i < sprites.Length) {
					sprite = sprites[i];
					spriteId = sprite != null ? sprite[SP_TEX_ID] : -1;
				}
				if (i == sprites.Length || spriteId == TEXID_HIDERECT || spriteId == TEXID_HIDELINE) {
					
					// Empty runs, such as two adjacent markers, add no entry.
					if (i - start > 0) {

						info.start = start;
						info.length = i - start;
						var l = int.MaxValue;
						var r = int.MinValue;
						var t = int.MaxValue;
						var b = int.MinValue;
						for (int j = 0; j < info.length; j++) {
							var s = sprites[info.start + j];
							if (s != null && (s[SP_TEX_ID] >= 0 
								|| s[SP_TEX_ID] == TEXID_FRECT 
								|| s[SP_TEX_ID] == TEXID_LINE 
								|| s[SP_TEX_ID] == TEXID_RECT)) {
								if (s[SP_TRANS_X] < l) {
									l = s[SP_TRANS_X];
								}
								if (s[SP_TRANS_Y] < t) {
									t = s[SP_TRANS_Y];
								}
								if (r < s[SP_TRANS_X] + s[SP_W]) {
									r = s[SP_TRANS_X] + s[SP_W];
								}
								if (b < s[SP_TRANS_Y] + s[SP_H]) {
									b = s[SP_TRANS_Y] + s[SP_H];
								}
							}
						}
						if (l != int.MaxValue) {
							var x = l;
							var y = t;
							// Width and height count both edges, hence the +1.
							var w = r - l + 1;
							var h = b - t + 1;
							info.SetBoundingRect(x, y, w, h);
						}
						infos.Add(info);
					}
				}
				// A layer absent at this frame stays inside the group's range but is skipped here.
				if (sprite == null) {
					continue;
				}

				// HIDERECT sets the next group's depth from TRANS_Y when H is 1, otherwise from H,
				// times scale. For example, layers [img, img, HIDERECT with H 5, img] at scale 2
				// with default 10 give depths 20 and 10.
				if (spriteId == TEXID_HIDERECT) {
					info = new DepthInfo(this);

					if (sprite[SP_H] == 1) {
						info.depth = sprite[SP_TRANS_Y] * scale;
					} else {
						info.depth = sprite[SP_H] * scale;
					}
					info.scale = scale;
					start = i + 1;
				} else if (spriteId == TEXID_HIDELINE) {
					// HIDELINE starts from the scaled default depth and replaces it with the
					// smallest even-index value in depthLines when any exist.
					info = new DepthInfo(this);

					info.depth = defaultDepth;
					info.scale = scale;
					start = i + 1;
					//GetDepthline()メソッドをC#向けにアレンジしている
					info.CreateDepthLines(sprite, scale);
					var min = int.MaxValue;
					for (int j = 0; j < info.depthLines.Length; j += 2) {
						if (info.depthLines[j] < min) {
							min = info.depthLines[j];
						}
					}
					if (min != int.MaxValue) {
						info.depth = min;
					}
				} else if (spriteId < 0 && spriteId != TEXID_FRECT && spriteId != TEXID_RECT && spriteId != TEXID_LINE) {
					if (start == i) {
						start++;
					}
				}
			}
			depthInfoList_[frame] = infos.ToArray();
			return depthInfoList_[frame];
		}
		
		/// <summary>
		/// Affects only drawing through Draw, not bounding boxes or depth info.
		/// </summary>
		public void SetOffset(float x, float y){
			offset_[0] = x;
			offset_[1] = y;
		}
		
		public void ClearOffset(){
			offset_[0] = 0;
			offset_[1] = 0;
		}
	}
}
