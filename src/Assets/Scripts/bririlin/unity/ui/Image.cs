/*
 * Wraps a Unity texture as an image that can be loaded on demand: an instance may hold encoded
 * bytes, a storage path or a jar-cache entry, and Use decodes it into a texture on the UI thread.
 * Each texture loaded by Use or made by CreateImage joins a shared static list with a running
 * pixel total. Use evicts stale or large entries when the count or pixel limit is exceeded, and
 * UnuseExpirationImages drops images idle longer than a frame budget measured against
 * Config.checkCount_. Pixel accessors flip Y so callers count rows from the top, while Unity
 * stores them from the bottom. A companion stream parsed by LoadOptimize fills packed block tables
 * that GetOptimize and GetOptimizeSeb read back.
 */
using java.io;
using java.lang;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.graphics;
using bririlin.unity.io;
using bririlin.unity.math;
using bririlin.unity.surface;
using bririlin.unity.util;
using UnityEngine;
using Object = UnityEngine.Object;

namespace bririlin.unity.ui
{
	public class Image
	{
		
		
		/// <summary>
		/// Offsets inside one seven-value record of optimize_ and optimizeEx_; OPT_END is both the
		/// record length and the stride used to index those tables.
		/// </summary>
		internal const int OPT_REF = 0;
		
		internal const int OPT_X = 1;
		
		internal const int OPT_Y = 2;
		
		internal const int OPT_SRCX = 3;
		
		internal const int OPT_SRCY = 4;
		
		internal const int OPT_SRCW = 5;
		
		internal const int OPT_SRCH = 6;
		
		internal const int OPT_END = 7;
		
		/// <summary>
		/// Offsets inside one four-value record of optimizeSeb_ and optimizeSebEx_; OPTSEB_END is
		/// the stride.
		/// </summary>
		internal const int OPTSEB_U = 0;
		
		internal const int OPTSEB_V = 1;
		
		internal const int OPTSEB_W = 2;
		
		internal const int OPTSEB_H = 3;
		
		internal const int OPTSEB_END = 4;
		
		/// <summary>
		/// Alpha classes stored in alphaType_ and returned by GetAlphaType; in alphaType_, -1 means
		/// not yet known, and GetAlphaType then scans pixels.
		/// </summary>
		public const int ALPHATYPE_OPAQUE = 0;
		
		public const int ALPHATYPE_ALPHATEST = 1;
		
		public const int ALPHATYPE_TRANSPARENT = 2;
		
		public const int ALPHATYPE_OPATRANS = 3;
		
		/** シェーダー用の別名：不透明・透過色・半透明 */
		public const int ALPHA_NORMAL = ALPHATYPE_OPAQUE, ALPHA_TCOLOR = ALPHATYPE_ALPHATEST, ALPHA_TRANSLUCENT = ALPHATYPE_TRANSPARENT;
		
		protected string name_ = string.Empty;
		
		internal Format format_;
		
		internal Filter filter_;
		
		/// <summary>
		/// Format and filter handed to DecodeByteArray whenever Use decodes; Default is resolved
		/// there to DEFAULT_FORMAT and DEFAULT_FILTER.
		/// </summary>
		internal Format requestFormat_ = Format.Default;
		
		internal Filter requestFilter_;
		
		/// <summary>
		/// With rsId_ at -1, Use reads file_ from Storage; otherwise rsId_ and rcId_ select the jar
		/// cache that Use opens.
		/// </summary>
		internal int rsId_ = - 1;
		
		internal int rcId_ = - 1;
		
		/// <summary>
		/// Encoded bytes kept so Use can decode again after Unuse has released the texture.
		/// </summary>
		internal byte[] src_ = null;
		
		/// <summary>
		/// Optimize stream bytes; when null, Use looks for a .opt file derived from file_.
		/// </summary>
		internal byte[] optSrc_ = null;
		
		internal string file_ = null;
		
		internal string paletteFile_ = null;
		
		internal bool useBin_ = false;
		
		/// <summary>
		/// While true, UnuseExpirationImages skips this image; CreateImage and the pixel
		/// constructor set it.
		/// </summary>
		internal bool lockExpiration_ = false;
		
		/// <summary>
		/// Per-image idle frame limit; -1 defers to sourceImageValidateFrames_.
		/// </summary>
		protected int localSourceImageValidateFrames_ = - 1;
		
		/// <summary>
		/// Sum of width*height over the listed images. CreateImage and Use add to it, Unuse
		/// subtracts, and Resize adjusts it. Use compares it with sourceImageMaxPixels_.
		/// </summary>
		protected static int sourceImagePixels_ = 0;
		
		/// <summary>
		/// A value of 0 or less disables this limit, because Use checks max &gt; 0 before
		/// comparing.
		/// </summary>
		protected static int sourceImageMaxCount_ = 0;
		
		protected static int sourceImageMaxPixels_ = 0;
		
		/// <summary>
		/// Zero or less disables idle expiry for images whose local limit is -1.
		/// </summary>
		protected static int sourceImageValidateFrames_ = 0;

		private static ImageAtlasManager atlasMan_;
		
		/// <summary>
		/// Null means not loaded; Use, Unuse, Release and CheckUse all test this reference.
		/// </summary>
		internal Texture image_;
		
		protected int width_;
		
		protected int height_;
		
		internal int standardWidth_;
		
		internal int standardHeight_;

		/// <summary>
		/// Byte-wide record table for block records whose values all survive a byte round-trip;
		/// records that do not survive go into optimizeEx_ as shorts.
		/// </summary>
		internal sbyte[] optimize_ = null;
		
		internal short[] optimizeEx_ = null;
		
		/// <summary>
		/// Compact index per block and pass, kept only when every index is below 127. Bit 0x80
		/// selects optimizeEx_ and -1 marks an empty slot. optimizeAccessL_ is the short form with
		/// flag 0x8000.
		/// </summary>
		internal sbyte[] optimizeAccess_ = null;
		
		internal short[] optimizeAccessL_ = null;
		
		/// <summary>
		/// Grid size read in the grid layout only; the list layout leaves these untouched, so on a
		/// fresh instance GetOptimize's index becomes bx * optimizePass_ + passIndex.
		/// </summary>
		internal int optimizeWidthNum_ = 0;
		
		internal int optimizeHeightNum_ = 0;
		
		/// <summary>
		/// Stride per block in the access tables: the largest record count seen in any block, at
		/// least 1.
		/// </summary>
		internal int optimizePass_;
		
		/// <summary>
		/// Four values per slice in the list layout; a first value of -1 redirects to
		/// optimizeSebEx_ and uses the second value as its row.
		/// </summary>
		internal sbyte[] optimizeSeb_ = null;
		
		internal short[] optimizeSebEx_ = null;
		
		internal Image[] images_ = null;
		
		/// <summary>
		/// Block size from the stream; -1 before LoadOptimize and in the list layout.
		/// </summary>
		internal short optimizeBlockWidth_ = - 1;
		
		internal short optimizeBlockHeight_ = - 1;
		
		/// <summary>
		/// Config.checkCount_ at load or list insertion; eviction and expiry measure age as the
		/// difference from the current count.
		/// </summary>
		internal int checkCount_;
		
		/// <summary>
		/// Shared list of loaded images in insertion order; the newest sits last, and Use's
		/// eviction scan never picks it.
		/// </summary>
		protected static FastVector sourceImageList_ = new FastVector();
		
		protected int transparentColor_;
		
		protected bool isDisposed_;
		
		protected bool isCreateImage_ = false;
		
		/// <summary>
		/// Makes eviction and expiry Dispose this image instead of Unuse; SetExpiration sets it for
		/// images that have no source to reload from.
		/// </summary>
		protected bool isForceExpiration_ = false;
		
		internal int renderQueue_;
		
		/// <summary>
		/// Static result buffers reused on every call; a caller must copy the values before the
		/// next call of the same method.
		/// </summary>
		private static readonly int[] getOptimize_result = new int[7];
		
		private static readonly int[] getOptimizeSeb_result = new int[4];
		
		private static readonly int[] getPaletteInfo_result = new int[2];
		
		private static readonly int[] getAreaSize_result = new int[2];
		
		/// <summary>
		/// Whole-image alpha from SetAlpha; values of 0 or below 255 take precedence over
		/// alphaType_ in GetAlphaType.
		/// </summary>
		protected int alpha_ = 255;
		
		protected int alphaType_ = - 1;
		
		public static Format DEFAULT_FORMAT = Format.ARGB32;
		
		public static Filter DEFAULT_FILTER = Filter.Point;
		
		private static bool copeOutOfMemoryEnable_ = true;
		
		/// <summary>
		/// -1 means no atlas placement; Use and Unuse add this image to the atlas manager or remove
		/// it when the manager is enabled.
		/// </summary>
		internal int imageAtlasId_ = - 1;
		
		internal ImageAtlas.AtlasRegion atlasRegion_;
		
		internal System.Collections.Generic.List<TextRenderTask> textRenderTasks_ = new System.Collections.Generic.List<TextRenderTask>();
		
		internal System.Collections.Generic.List<BalloonRenderTask> balloonRenderTasks_ = new System.Collections.Generic.List<BalloonRenderTask>();
		
		/// <summary>
		/// Dispose decrements hasCount on each task's component and option, then clears this list.
		/// </summary>
		internal System.Collections.Generic.List<TouchTask> touchTasks_ = new System.Collections.Generic.List<TouchTask>();
		
		public Image()
		{
			// The shared atlas manager is fetched by whichever constructor runs first; every
			// constructor repeats the same check.
			if (atlasMan_ == null)
			{
				atlasMan_ = ImageAtlasManager.GetInstance();
			}
			width_ = 0;
			height_ = 0;
		}
		
		/// <summary>
		/// Adopts an existing texture and its size, but does not add it to sourceImageList_, so it
		/// is neither counted in the pixel total nor evicted.
		/// </summary>
		public Image(Texture image)
		{
			if (atlasMan_ == null)
			{
				atlasMan_ = ImageAtlasManager.GetInstance();
			}
			image_ = image;
			width_ = image.width;
			height_ = image.height;
			if (Config.COUNT_ENABLE)
			{
				// Area counting for statistics, separate from sourceImagePixels_.
				Config.createImageArea_ += GetWidth() * GetHeight();
			}
		}
		
		public Image(int[] rgb, int width, int height, Format format = Format.Default, Filter filterMode = Filter.Default)
		{
			if (atlasMan_ == null)
			{
				atlasMan_ = ImageAtlasManager.GetInstance();
			}
			requestFormat_ = format;
			requestFilter_ = filterMode;
			// The temporary image from CreateImage supplies the texture. It is then swapped out of
			// sourceImageList_ for this instance, so the pixel total it added stays counted under
			// this object.
			Image created = CreateImage(width, height, requestFormat_, requestFilter_);
			created.SetRGBPixels(0, 0, width, height, rgb, 0);
			image_ = created.image_;
			isCreateImage_ = true;
			lockExpiration_ = true;
			checkCount_ = created.checkCount_;
			sourceImageList_.RemoveElement(created);
			sourceImageList_.AddElement(this);
			width_ = width;
			height_ = height;
		}
		
		public Image(byte[] src, Format format = Format.Default, Filter filterMode = Filter.Default)
		{
			if (atlasMan_ == null)
			{
				atlasMan_ = ImageAtlasManager.GetInstance();
			}
			requestFormat_ = format;
			requestFilter_ = filterMode;
			// Only the header is parsed for the size, and decoding waits for Use. GetAreaSize
			// returns a shared buffer, so its values are copied at once; an unrecognised format
			// gives 0 by 0.
			int[] size = GetAreaSize(src);
			src_ = src;
			width_ = size[0];
			height_ = size[1];
		}
		
		public Image(string file, Format format = Format.Default, Filter filterMode = Filter.Default)
		{
			if (atlasMan_ == null)
			{
				atlasMan_ = ImageAtlasManager.GetInstance();
			}
			requestFormat_ = format;
			requestFilter_ = filterMode;
			file_ = file;
			// Placeholder size until Use decodes the file and reads the real dimensions.
			width_ = 240;
			height_ = 240;
		}
		
		public Image(string file, string paletteFile, Format format = Format.Default, Filter filterMode = Filter.Default)
		{
			if (atlasMan_ == null)
			{
				atlasMan_ = ImageAtlasManager.GetInstance();
			}
			requestFormat_ = format;
			requestFilter_ = filterMode;
			file_ = file;
			width_ = 240;
			height_ = 240;
			// paletteFile_ is applied by Use as a color-table overwrite of the loaded data before
			// decoding.
			paletteFile_ = paletteFile;
		}
		
		public Image(int rsId, int rcId, string file, string paletteFile, Format format = Format.Default, Filter filterMode = Filter.Default)
		{
			if (atlasMan_ == null)
			{
				atlasMan_ = ImageAtlasManager.GetInstance();
			}
			requestFormat_ = format;
			requestFilter_ = filterMode;
			rsId_ = rsId;
			rcId_ = rcId;
			file_ = file;
			width_ = 240;
			height_ = 240;
			paletteFile_ = paletteFile;
		}
				
		public bool IsDisposed
		{
			get
			{
				return isDisposed_;
			}
			
		}
		/// <summary>
		/// Builds a blank texture on the UI thread. Default format becomes RGB24 here, whereas
		/// DecodeByteArray uses DEFAULT_FORMAT. The image is locked from expiry, stamped with the
		/// current check count and added to the list and the pixel total.
		/// </summary>
		public static Image CreateImage(int width, int height, Format format = Format.RGB24, Filter filterMode = Filter.Default)
		{
			return (Image)IApplication.GetCurrentApp().RunOnUiThread(delegate
			{
				if (format == Format.Default)
					format = Format.RGB24;
				if (filterMode == Filter.Default)
					filterMode = DEFAULT_FILTER;
				Texture2D texture = new Texture2D(width, height, (TextureFormat) format, false);
				texture.filterMode = (FilterMode) filterMode;
				Image img = new Image(texture);
				img.isCreateImage_ = true;
				img.lockExpiration_ = true;
				img.checkCount_ = Config.checkCount_;
				sourceImageList_.AddElement(img);
				sourceImagePixels_ += img.GetWidth() * img.GetHeight();
				
				return img;
			}, true);
		}
		
		public Texture GetImage()
		{
			// Viewからイメージを再度取得したいケースもあるので、リターン
			return this.image_;
		}
		
		public static Image Load(InputStream stream, Format format = Format.Default, Filter filterMode = Filter.Default)
		{
			byte[] data = StreamUtil.Read(stream);
			return Load(data, format, filterMode);
		}
		
		public static Image Load(byte[] data, Format format = Format.Default, Filter filterMode = Filter.Default)
		{
			// The image returned here has no src_ or file_, so once unloaded Use cannot restore
			// it. The alpha type comes from the header bytes, so no pixel scan is needed.
			return (Image) IApplication.GetCurrentApp().RunOnUiThread(delegate
			{
				// After an OutOfMemoryException the decode is attempted again with tryCount
				// increased, after CopeOutOfMemory has run.
				for (int tryCount = 0; ; tryCount++)
				{
					try
					{
						Image img = new Image(DecodeByteArray(data, format, filterMode));
						
						int alphaType = GetAlphaType(data);
						if (alphaType != - 1)
						{
							img.SetAlphaType(alphaType);
						}
						
						return img;
					}
					catch (System.OutOfMemoryException error)
					{
						CopeOutOfMemory(tryCount, error);
						continue;
					}
				}
			}, true);
		}
		
		public static Image Load(string path, Format format = Format.Default, Filter filterMode = Filter.Default)
		{
			// Storageからファイル取得
			byte[] data = Storage.Read(3, false, path);
			return Load(data, format, filterMode);
		}
		
		public void  LoadOptimize(InputStream stream, Image[] images = null)
		{
			// Stream layout: the first byte is the block width. A value of -1 selects the list
			// layout: a slice count, then per slice a record count, four seb bytes and count*7
			// shorts. Any other value selects the grid layout: block height, grid width and grid
			// height bytes, then per cell a record count and count*7 shorts.
			images_ = images;
			optimizeSeb_ = null;
			int maxIndex = 0;
			
			Vector optQue = new Vector();
			Vector optEx = new Vector();
			
			// optimize設定
			optimizeBlockWidth_ = StreamUtil.ReadByte(stream);
			if (optimizeBlockWidth_ == - 1)
			{
				optimizeBlockHeight_ = - 1;
				optimizePass_ = 1;
				int i;
				
				int slice8IndexLength = StreamUtil.ReadByte(stream);
				short[][] imageSlice8 = new short[slice8IndexLength][];
				optimizeSeb_ = new sbyte[slice8IndexLength * OPTSEB_END];
				Vector optBoldExList = null;
				for (int slice8Index = 0; slice8Index < imageSlice8.Length; slice8Index++)
				{
					// The variable now holds this slice's record count; the outer loop bound is
					// imageSlice8.Length, fixed before this point, so overwriting it is harmless.
					slice8IndexLength = StreamUtil.ReadByte(stream);
					
					bool expansion = false;
					short[] boldTmp = new short[OPTSEB_END];
					for (int n2 = 0; n2 < boldTmp.Length; n2++)
					{
						boldTmp[n2] = (short) (StreamUtil.ReadByte(stream) & 0xff);
						if (boldTmp[n2] > 0xff)
							expansion = true;
					}
					// A first value of 0xff would become -1 as an sbyte and be mistaken for the
					// redirect marker, so such a record goes to the wide table, and the packed row
					// stores -1 plus the wide row index.
					if (expansion || boldTmp[0] == 0xff)
					{
						if (optBoldExList == null)
							optBoldExList = new Vector();
						optBoldExList.AddElement(boldTmp);
						optimizeSeb_[slice8Index * OPTSEB_END + OPTSEB_U] = - 1;
						optimizeSeb_[slice8Index * OPTSEB_END + OPTSEB_V] = (sbyte) (optBoldExList.Size() - 1);
					}
					else
					{
						for (int j = 0; j < boldTmp.Length; j++)
							optimizeSeb_[slice8Index * OPTSEB_END + j] = (sbyte) boldTmp[j];
					}
					
					imageSlice8[slice8Index] = new short[slice8IndexLength * OPT_END];
					for (i = 0; i < imageSlice8[slice8Index].Length; i++)
					{
						imageSlice8[slice8Index][i] = (short) StreamUtil.ReadShort(stream);
					}
					// optimizePass_ grows to the longest slice so that every slice gets a
					// fixed-size row in the access table.
					if (optimizePass_ < slice8IndexLength)
						optimizePass_ = slice8IndexLength;
				}
				
				if (optBoldExList != null)
				{
					optimizeSebEx_ = new short[optBoldExList.Size() * OPTSEB_END];
					for (int j = 0; j < optBoldExList.Size(); j++)
					{
						JSystem.Arraycopy((short[]) optBoldExList.ElementAt(j), 0, optimizeSebEx_, j * OPTSEB_END, OPTSEB_END);
					}
				}
				
				// One row of optimizePass_ entries per slice, pre-filled with -1 so that shorter
				// slices leave empty slots.
				optimizeAccessL_ = new short[imageSlice8.Length * optimizePass_];
				for (int slice8Index = 0; slice8Index < imageSlice8.Length; slice8Index++)
				{
					short[] s8 = imageSlice8[slice8Index];
					
					for (i = 0; i < optimizePass_; i++)
					{
						optimizeAccessL_[slice8Index * optimizePass_ + i] = - 1;
					}
					
					int tmp = 0;
					int n3 = 0;
					while (tmp < s8.Length)
					{
						byte[] s8Copy = new byte[OPT_END];
						// Each short is truncated into a byte copy. The check below compares the
						// copy with the original: masked coordinates must match exactly, and REF
						// must match in the copy's element type. For example, SRCX 300 truncates
						// to 44, and 44 differs from 300, so the record goes wide.
						int k; for (k = 0; k < OPT_END; k++)
							s8Copy[k] = (byte) s8[tmp + k];
						
						short slice8Access = - 1;
						if (s8Copy[OPT_REF] != s8[tmp] || (s8Copy[OPT_X] & 0xff) != s8[tmp + OPT_X] || (s8Copy[OPT_Y] & 0xff) != s8[tmp + OPT_Y] || (s8Copy[OPT_SRCX] & 0xff) != s8[tmp + OPT_SRCX] || (s8Copy[OPT_SRCY] & 0xff) != s8[tmp + OPT_SRCY] || (s8Copy[OPT_SRCW] & 0xff) != s8[tmp + OPT_SRCW] || (s8Copy[OPT_SRCH] & 0xff) != s8[tmp + OPT_SRCH])
						{
							short[] s8Ex = new short[OPT_END];
							JSystem.Arraycopy(s8, tmp, s8Ex, 0, OPT_END);
							optEx.AddElement(s8Ex);
							slice8Access = (short) (optEx.Size() - 1);
							if (maxIndex < slice8Access)
								maxIndex = slice8Access;
							// Wide entries store their index with bit 0x8000 set; for example, the
							// third wide record, index 2, becomes 0x8002, stored as short -32766.
							ushort slice8AccessEx = 0x8000;
							slice8Access = (short) (slice8Access | slice8AccessEx);
						}
						else
						{
							// Narrow records keep their own index space in optQue, so the same
							// number can mean a narrow or a wide record, told apart only by the
							// flag bit.
							optQue.AddElement(s8Copy);
							slice8Access = (short) (optQue.Size() - 1);
							if (maxIndex < slice8Access)
								maxIndex = slice8Access;
						}
						
						optimizeAccessL_[slice8Index * optimizePass_ + n3] = (short) slice8Access;
						tmp += OPT_END;
						n3++;
					}
					
					// Parsed shorts are no longer needed once converted, so the slot is dropped
					// before the next slice.
					imageSlice8[slice8Index] = null;
				}
			}
			else
			{
				optimizeBlockHeight_ = StreamUtil.ReadByte(stream);
				optimizeWidthNum_ = StreamUtil.ReadByte(stream);
				optimizeHeightNum_ = StreamUtil.ReadByte(stream);
				optimizePass_ = 1;
				
				// The bytes were read signed; masking maps them back to 0..255, so 0xC0 read as
				// -64 becomes 192.
				optimizeBlockWidth_ &= 0xff;
				optimizeBlockHeight_ &= 0xff;
				
				short[][][] imageSlice16 = JTool.MakeArray<short[][][]>(optimizeHeightNum_, optimizeWidthNum_);
				
				for (int slice16IndexH = 0; slice16IndexH < imageSlice16.Length; slice16IndexH++)
				{
					for (int slice16IndexW = 0; slice16IndexW < imageSlice16[slice16IndexH].Length; slice16IndexW++)
					{
						int slice8IndexLength = StreamUtil.ReadByte(stream);
						imageSlice16[slice16IndexH][slice16IndexW] = new short[slice8IndexLength * OPT_END];
						short[] s8 = imageSlice16[slice16IndexH][slice16IndexW];
						for (int n1 = 0; n1 < s8.Length; n1++)
						{
							s8[n1] = (short) StreamUtil.ReadShort(stream);
						}
						if (optimizePass_ < slice8IndexLength)
							optimizePass_ = slice8IndexLength;
					}
				}
				
				// Entries are laid out row-major by cell, then by pass: (row * widthNum + col) *
				// pass + i. With widthNum 4 and pass 3, cell row 1, col 2, pass 1 lands at
				// (1*4+2)*3+1 = 19.
				optimizeAccessL_ = new short[optimizeWidthNum_ * optimizeHeightNum_ * optimizePass_];
				for (int slice16H = 0; slice16H < imageSlice16.Length; slice16H++)
				{
					for (int slice16W = 0; slice16W < imageSlice16[slice16H].Length; slice16W++)
					{
						short[] s8 = imageSlice16[slice16H][slice16W];
						
						for (int i = 0; i < optimizePass_; i++)
						{
							optimizeAccessL_[(slice16H * optimizeWidthNum_ + slice16W) * optimizePass_ + i] = - 1;
						}
						
						int index = 0;
						int n2 = 0;
						while (index < s8.Length)
						{
							sbyte[] s8Copy = new sbyte[OPT_END];
							int k; for (k = 0; k < OPT_END; k++)
								s8Copy[k] = (sbyte) s8[index + k];
							
							short slice8Access = - 1;
							if (s8Copy[OPT_REF] != s8[index] || (s8Copy[OPT_X] & 0xff) != s8[index + OPT_X] || (s8Copy[OPT_Y] & 0xff) != s8[index + OPT_Y] || (s8Copy[OPT_SRCX] & 0xff) != s8[index + OPT_SRCX] || (s8Copy[OPT_SRCY] & 0xff) != s8[index + OPT_SRCY] || (s8Copy[OPT_SRCW] & 0xff) != s8[index + OPT_SRCW] || (s8Copy[OPT_SRCH] & 0xff) != s8[index + OPT_SRCH])
							{
								short[] s8Ex = new short[OPT_END];
								JSystem.Arraycopy(s8, index, s8Ex, 0, OPT_END);
								optEx.AddElement(s8Ex);
								slice8Access = (short) (optEx.Size() - 1);
								if (maxIndex < (int) slice8Access)
									maxIndex = (int) slice8Access;
								ushort slice8Accessex = 0x8000;
								slice8Access = (short) (slice8Access | (short) slice8Accessex);
							}
							else
							{
								optQue.AddElement(s8Copy);
								slice8Access = (short) (optQue.Size() - 1);
								if (maxIndex < (int) slice8Access)
									maxIndex = (int) slice8Access;
							}
							
							optimizeAccessL_[(slice16H * optimizeWidthNum_ + slice16W) * optimizePass_ + n2] = slice8Access;
							index += OPT_END;
							n2++;
						}
						imageSlice16[slice16H][slice16W] = null;
					}
				}
			}
			
			// When every index is below 127, the table is narrowed to sbytes: the low seven bits
			// keep the index and 0x80 replaces 0x8000. Index 127 is excluded because 127 with the
			// flag is 0xFF, which equals the -1 empty marker. For example, 0x8002 becomes 2 |
			// 0x80, which is sbyte -126.
			if (maxIndex < 127)
			{
				optimizeAccess_ = new sbyte[optimizeAccessL_.Length];
				for (int stl = 0; stl < optimizeAccess_.Length; stl++)
				{
					if (optimizeAccessL_[stl] == - 1)
					{
						optimizeAccess_[stl] = - 1;
					}
					else
					{
						optimizeAccess_[stl] = (sbyte) (optimizeAccessL_[stl] & 127);
						if ((optimizeAccessL_[stl] & 32768) != 0)
						{
							byte slice8AccessEx = 0x80;
							optimizeAccess_[stl] = (sbyte) (optimizeAccess_[stl] | (sbyte) slice8AccessEx);
						}
					}
				}
				optimizeAccessL_ = null;
			}
			// The queues are flattened in insertion order, so record i sits at i * OPT_END,
			// matching the indices stored in the access tables.
			if (optQue.Size() > 0)
			{
				optimize_ = new sbyte[optQue.Size() * OPT_END];
				
				for (int i = 0; i < optQue.Size(); i++)
				{
					sbyte[] s8 = (sbyte[]) optQue.ElementAt(i);
					JSystem.Arraycopy(s8, 0, optimize_, i * OPT_END, OPT_END);
				}
			}
			if (optEx.Size() > 0)
			{
				optimizeEx_ = new short[optEx.Size() * OPT_END];
				
				for (int i = 0; i < optEx.Size(); i++)
				{
					short[] s8 = (short[]) optEx.ElementAt(i);
					JSystem.Arraycopy(s8, 0, optimizeEx_, i * OPT_END, OPT_END);
				}
			}
		}
		
		public void LoadOptimize(byte[] data, Image[] images = null)
		{
			// Null data is ignored, leaving any earlier tables in place; the stream is closed even
			// if parsing throws.
			if (data == null)
			{
				return ;
			}
			
			ByteArrayInputStream stream = null;
			try 
			{
				stream = new ByteArrayInputStream(data);
				LoadOptimize(stream, images);
			}
			finally 
			{
				if (stream != null)
				stream.Close();
			stream = null;
			}
		}
		
		public int[] GetOptimize(int bx, int by, int passIndex)
		{
			// Reads whichever access table survived LoadOptimize. The result is null for an empty
			// slot or when no tables exist; otherwise it is the shared getOptimize_result buffer.
			if (optimizeAccess_ != null)
			{
				sbyte access = optimizeAccess_[(by * optimizeWidthNum_ + bx) * optimizePass_ + passIndex];
				if (access != - 1)
				{
					int type;
					if ((access & 0x80) == 0)
					{
						type = 0;
					}
					else
					{
						type = 1;
					}
					// Sign extension of a flagged sbyte does no harm because the mask keeps only
					// the low seven bits: -126 & 0x7f = 2, with type 1.
					return GetOptimize(type, access & (sbyte) 0x7f);
				}
			}
			else if (optimizeAccessL_ != null)
			{
				short longAccess = optimizeAccessL_[(by * optimizeWidthNum_ + bx) * optimizePass_ + passIndex];
				if (longAccess != - 1)
				{
					int type;
					if ((longAccess & 0x8000) == 0)
					{
						type = 0;
					}
					else
					{
						type = 1;
					}
					return GetOptimize(type, longAccess & 0x7fff);
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// No -1 check is made here, so callers must pass only non-empty entries; -1 would be read
		/// as wide index 127.
		/// </summary>
		public int[] GetOptimize(sbyte access)
		{
			int type;
			if ((access & 0x80) == 0)
			{
				type = 0;
			}
			else
			{
				type = 1;
			}
			return GetOptimize(type, access & (sbyte) 0x7f);
		}
		
		/// <summary>
		/// The same decoding for the short table; callers must filter out -1, which would otherwise
		/// read as wide index 0x7fff.
		/// </summary>
		public int[] GetOptimize(short access)
		{
			int type;
			if ((access & 0x8000) == 0)
			{
				type = 0;
			}
			else
			{
				type = 1;
			}
			return GetOptimize(type, access & 0x7fff);
		}
		
		public int[] GetOptimize(int type, int index)
		{
			// The index counts whole records and is scaled to the element offset; record 3 starts
			// at element 21.
			index *= OPT_END;
			int[] result = getOptimize_result;
			if (type == 0)
			{
				// REF keeps its sign, ranging from -128 to 127, while the coordinate fields are
				// masked to 0..255, so a stored byte 0xC8 reads as 200.
				result[OPT_REF] = (sbyte) optimize_[index];
				result[OPT_X] = (sbyte) optimize_[index + OPT_X] & 0xff;
				result[OPT_Y] = (sbyte) optimize_[index + OPT_Y] & 0xff;
				result[OPT_SRCX] = (sbyte) optimize_[index + OPT_SRCX] & 0xff;
				result[OPT_SRCY] = (sbyte) optimize_[index + OPT_SRCY] & 0xff;
				result[OPT_SRCW] = (sbyte) optimize_[index + OPT_SRCW] & 0xff;
				result[OPT_SRCH] = (sbyte) optimize_[index + OPT_SRCH] & 0xff;
			}
			else
			{
				// Wide records are returned as stored, with no masking, so values outside a byte
				// come back intact.
				result[OPT_REF] = optimizeEx_[index];
				result[OPT_X] = optimizeEx_[index + OPT_X];
				result[OPT_Y] = optimizeEx_[index + OPT_Y];
				result[OPT_SRCX] = optimizeEx_[index + OPT_SRCX];
				result[OPT_SRCY] = optimizeEx_[index + OPT_SRCY];
				result[OPT_SRCW] = optimizeEx_[index + OPT_SRCW];
				result[OPT_SRCH] = optimizeEx_[index + OPT_SRCH];
			}
			return result;
		}

		/// <summary>
		/// Returns the shared four-value buffer for a slice; a packed first value of -1 redirects
		/// to optimizeSebEx_, using the second packed value as the row.
		/// </summary>
		public int[] GetOptimizeSeb(int index)
		{
			index *= OPTSEB_END;
			int[] result = getOptimizeSeb_result;
			if (optimizeSeb_[index] != - 1)
			{
				result[OPTSEB_U] = (sbyte) optimizeSeb_[index] & 0xff;
				result[OPTSEB_V] = (sbyte) optimizeSeb_[index + OPTSEB_V] & 0xff;
				result[OPTSEB_W] = (sbyte) optimizeSeb_[index + OPTSEB_W] & 0xff;
				result[OPTSEB_H] = (sbyte) optimizeSeb_[index + OPTSEB_H] & 0xff;
			}
			else
			{
				index = optimizeSeb_[index + 1] * OPTSEB_END;
				result[OPTSEB_U] = optimizeSebEx_[index];
				result[OPTSEB_V] = optimizeSebEx_[index + OPTSEB_V];
				result[OPTSEB_W] = optimizeSebEx_[index + OPTSEB_W];
				result[OPTSEB_H] = optimizeSebEx_[index + OPTSEB_H];
			}
			return result;
		}

		// 一度もロードしていない画像（src==nullとfileName==null）の場合は何もしません。
		public void  Use()
		{
			// An existing texture ends the call at once, so repeated Use calls neither decode
			// twice nor add the image to sourceImageList_ twice.
			if (object.ReferenceEquals(image_, null) == false)
			{
				return ;
			}
			if (src_ == null && file_ == null)
			{
				return ;
			}
			
			IApplication.GetCurrentApp().RunOnUiThread(delegate
			{
				byte[] data = src_;
				byte[] palData = optSrc_;
				// src_ takes priority over file_. A file comes from Storage when rsId_ is -1, else
				// from the jar cache, and a palette file is patched into the encoded data before
				// decoding.
				if (data == null && file_ != null)
				{
					if (rsId_ == - 1)
					{
						data = Storage.Read(3, false, file_);
						if (paletteFile_ != null)
							OverwritePaletteData(data, Storage.Read(3, false, paletteFile_));
					}
					else
					{
						JarInflater inflater = ResourceManager.OpenJarCache(rsId_, rcId_);
						data = inflater.GetData(file_);
						if (paletteFile_ != null)
						{
							OverwritePaletteData(data, inflater.GetData(paletteFile_));
						}
					}
				}
				// The .opt file is tried only while optimize_ is null; Unuse leaves the tables in
				// place, so a reload does not parse them again.
				if (palData == null && file_ != null && optimize_ == null)
				{
					string file = GetOptionFile(file_);
					if (rsId_ == - 1)
					{
						if (Storage.Exists(3, file))
						{
							palData = Storage.Read(3, false, file);
						}
					}
					else
					{
						JarInflater inflater = ResourceManager.OpenJarCache(rsId_, rcId_);
						if (inflater.Exist(file))
						{
							palData = inflater.GetData(file);
						}
					}
				}
				// Without data the image stays unloaded (image_ null) and is not added to the
				// list.
				if (data == null)
				{
					// data == null でロードしようとしている。
					if (Config.PRINT)
					{
						Log.Info("Image.use() 失敗 [" + name_ + "]" + (file_ != null?" file=" + file_:""), null);
					}
					return ;
				}
				
				for (int tryCount = 0; ; tryCount++)
				{
					try
					{
						image_ = DecodeByteArray(data, requestFormat_, requestFilter_);
						break;
					}
					catch (System.OutOfMemoryException error)
					{
						CopeOutOfMemory(tryCount, error);
						continue;
					}
				}
				
				if (palData != null)
				{
					LoadOptimize(palData);
				}
				
				// A header-derived alpha type is applied only when none is set, so a type chosen
				// earlier, for example by SetAlpha, survives the reload.
				if (alphaType_ == - 1)
				{
					int alphaType = GetAlphaType(data);
					if (alphaType != - 1)
					{
						SetAlphaType(alphaType);
					}
				}
				
				// The real size replaces the 240-by-240 placeholder, and it is recorded before the
				// pixel total is updated.
				width_ = image_.width;
				height_ = image_.height;
				checkCount_ = Config.checkCount_;
				
				sourceImageList_.AddElement(this);
				sourceImagePixels_ += GetWidth() * GetHeight();
				if (Config.COUNT_ENABLE)
				{
					Config.createImageArea_ += GetWidth() * GetHeight();
				}
				// 画像容量オーバー時の追い出し処理
				int max = sourceImageMaxCount_;
				int maxPixels = sourceImageMaxPixels_;
				while (sourceImageList_.elementCount > 1 && (max > 0 && max < sourceImageList_.elementCount || maxPixels > 0 && maxPixels < sourceImagePixels_))
				{
					Image oldImage = null;
					long oldDiff = long.MinValue;
					for (int n2 = 0; n2 < sourceImageList_.elementCount - 1; n2++)
					{
						Image tmp = (Image) sourceImageList_.elementData[n2];
						long diff = (Config.checkCount_ - tmp.checkCount_) * 1000L - tmp.GetWidth() * tmp.GetHeight() / 100;
						if (oldDiff < diff)
						{
							oldDiff = diff;
							oldImage = tmp;
						}
					}
					
					//追い出された要素はUnuse or Dispose。どちらもリスト操作するのでループ内でシミュレートした操作はない。
					
					if (Config.USE_UNUSE_CHECK && Config.checkCount_ - oldImage.checkCount_ == 1)
					{
						Log.Info("[" + oldImage.name_ + "] use-unuse", null);
					}
					// Created and force-expired images have nothing to reload from, so they are
					// disposed; other images are only unloaded and Use can restore them later.
					if (oldImage.isCreateImage_ || oldImage.isForceExpiration_)
					{
						oldImage.Dispose();
					}
					else
					{
						oldImage.Unuse();
					}
				}
				
				// Once decoded, the image is placed into its atlas, the step SetImageAtlasId
				// defers when no texture exists yet.
				if (imageAtlasId_ != - 1 && atlasMan_.enable_)
				{
					atlasMan_.ImageToAtlas(imageAtlasId_, this);
				}
			}, true);
		}
		
		// ImageをUnloadする。
		public void  Unuse()
		{
			// Nothing is loaded, so there is nothing to free.
			if (object.ReferenceEquals(image_, null))
			{
				return ;
			}
			// An image that was neither created nor given src_ or file_ could not be restored by
			// Use, so its texture is kept.
			if (isCreateImage_ == false && src_ == null && file_ == null)
			{
				return ;
			}
			
			IApplication.GetCurrentApp().RunOnUiThread(delegate
			{
				// The texture is freed and its pixels are removed from the totals; width_ and
				// height_ are kept, so GetWidth still reports the loaded size.
				this.Release();
				sourceImageList_.RemoveElement(this);
				sourceImagePixels_ -= GetWidth() * GetHeight();
				if (Config.COUNT_ENABLE)
				{
					Config.createImageArea_ -= GetWidth() * GetHeight();
				}
				if (imageAtlasId_ != - 1 && atlasMan_.enable_)
				{
					atlasMan_.RemoveAtlas(this);
				}
			}, true);
		}
		
		// ImageにDrawするためのGraphicsを取得する。
		public Graphics GetGraphics()
		{
			// Returns null when no texture is loaded; it does not call Use first.
			return (Graphics)IApplication.GetCurrentApp().RunOnUiThread(delegate
			{
			if (!object.ReferenceEquals(image_, null))
			{
				return new Graphics(this, (Camera) null);
			}
			return null;
			}, true);
		}
		
		// 高さを返却。
		public int GetHeight()
		{
			return height_;
		}
		
		// 幅を返却。
		public int GetWidth()
		{
			return width_;
		}
		
		// 透過値を取得。
		public int GetAlpha()
		{
			return alpha_;
		}
		
		// 透過色を取得。
		public int GetTransparentColor()
		{
			return transparentColor_;
		}
		
		// 透過値を設定。
		public void  SetAlpha(int alpha)
		{
			IApplication.GetCurrentApp().RunOnUiThread(delegate
			{
				Texture2D img = GetTexture2D();
				if (img == null)
				{
					return ;
				}
				// The early return means SetAlpha(255) on a fresh image does nothing, because
				// alpha_ starts at 255.
				if (alpha_ == alpha)
				{
					return ;
				}
				alpha_ = alpha;
				// Every pixel's alpha is overwritten with the same value, which discards per-pixel
				// transparency; for example, 128 becomes about 0.502.
				float i2ff = alpha / 255.0f;
				Color[] pixels = img.GetPixels();
				for (int i = 0; i < pixels.Length; i++)
				{
					pixels[i].a = i2ff;
				}
				img.SetPixels(pixels);
				img.Apply();
				
				// A value below 255 raises OPAQUE or ALPHATEST to TRANSPARENT, while 255 resets
				// the type to -1 so that GetAlphaType rescans the pixels.
				if (alpha < 255)
				{
					if (alphaType_ == ALPHATYPE_OPAQUE || alphaType_ == ALPHATYPE_ALPHATEST)
					{
						alphaType_ = ALPHATYPE_TRANSPARENT;
					}
				}
				else
				{
					alphaType_ = - 1;
				}
			}, true);
		}
		
		// 透過色を設定。
		public void  SetTransparentColor(int color)
		{
			// The color is only stored; it takes effect on the next SetTransparentEnabled call.
			transparentColor_ = color;
		}
		
		// 透過使用を設定。
		public void  SetTransparentEnabled(bool enabled)
		{
			// 透過誤差を消去するために、一度下位24ビットの0xに変換する
			int transparentColorRGB = transparentColor_ & 0xffffff;
			// Pixels are read before any format change, because replacing image_ with a new blank
			// texture would lose them.
			int[] argbs = GetARGBPixels(0, 0, GetWidth(), GetHeight(), null, 0);
			if (enabled)
			{
				bool isChangeFormatRGBAtoRGB = false;
				if (!IsAlphaFormat((Format) GetTexture2D().format))
				{
					// 透過情報書き込み可能なフォーマットに変更
					image_ = new Texture2D(image_.width, image_.height, TextureFormat.ARGB32, false);
					isChangeFormatRGBAtoRGB = true;
				}
				for (int i = 0; i < argbs.Length; i++)
				{
					// Matching is on the low 24 bits and the match gets alpha 0; with transparent
					// color 0x00FF00, pixel 0xFF00FF00 becomes 0x0000FF00. Other pixels keep their
					// alpha, except after a format switch, where they are forced opaque.
					if ((argbs[i] & 0xffffff) == transparentColorRGB)
					{
						argbs[i] = argbs[i] & 0xffffff;
					}
					else
					{
						if (isChangeFormatRGBAtoRGB)
						{
							// RGBAをRGBへ変換する場合だけ、補てんする意味を含めてA部を0xffにする
							argbs[i] = unchecked((int) 0xff000000) | argbs[i];
						}
					}
				}
				SetARGBPixels(0, 0, GetWidth(), GetHeight(), argbs, 0);
				if (alphaType_ == ALPHATYPE_OPAQUE)
				{
					alphaType_ = ALPHATYPE_ALPHATEST;
				}
			}
			else
			{
				// RGBAをRGBへ変換
				if (IsAlphaFormat((Format) GetTexture2D().format))
				{
					// Disabling writes RGB values into an RGB24 texture, dropping all alpha, and
					// marks the image opaque.
					image_ = new Texture2D(image_.width, image_.height, TextureFormat.RGB24, false);
				}
				
				SetRGBPixels(0, 0, GetWidth(), GetHeight(), argbs, 0);
				alphaType_ = ALPHATYPE_OPAQUE;
			}
		}
		
		public void Dispose()
		{
			// Unuse skips images with no source that were not created, so the list removal and
			// Release below still apply to them.
			Unuse(); // このメソッド内で更にRunOnUiThreadが呼ばれてしまうが、
			//この場合APIが呼ばれるのでスレッドはメインスレッドで待たない。（呼び出し側のスレッドはメインスレッドである前提）
			sourceImageList_.RemoveElement(this);
			if (Config.COUNT_ENABLE && !object.ReferenceEquals(image_, null))
			{
				Config.createImageArea_ -= GetWidth() * GetHeight();
			}
			Release();
			if (imageAtlasId_ != - 1 && atlasMan_.enable_)
			{
				atlasMan_.RemoveAtlas(this);
			}
			images_ = null;
			optimize_ = null;
			image_ = null;
			file_ = null;
			src_ = null;
			optSrc_ = null;
			paletteFile_ = null;
			
			// Each touch task's component, and its option when present, loses one hasCount;
			// clearing the list afterwards keeps a second Dispose from decrementing again.
			foreach (TouchTask touchTask in touchTasks_)
			{
				touchTask.Component.hasCount--;
				if (touchTask.Component.option != null)
				{
					touchTask.Component.option.hasCount--;
				}
			}
			touchTasks_.Clear();
			
			// 幅、高さを0に
			width_ = height_ = 0;
			
			isDisposed_ = true;
		}
		
		internal void  Release()
		{
			if (object.ReferenceEquals(image_, null))
			{
				return ;
			}
			IApplication.GetCurrentApp().RunOnUiThread(delegate
			{
				// A RenderTexture's GPU memory is released before the object is destroyed.
				if (image_ is RenderTexture)
				{
					((RenderTexture) image_).Release();
					Object.Destroy(image_);
				}
				else
				{
					Object.Destroy(image_);
				}
				// Clearing image_ makes later Release calls return at once.
				image_ = null;
			}, true);
		}
		
		public static void  DisposeBrightnessImages()
		{
		}
		
		private static void  CopeOutOfMemory(int tryCount, System.OutOfMemoryException error)
		{
		}
		
		public static void  SetCopeOutOfMemoryEnable(bool enable)
		{
			copeOutOfMemoryEnable_ = enable;
		}
		
		public void  EraseColor(int color)
		{
			// Every pixel gets the one color, including its alpha from the ARGB value.
			IApplication.GetCurrentApp().RunOnUiThread(delegate
			{
				Texture2D img = GetTexture2D();
				if (img == null)
				{
					return ;
				}
				Color[] colors = img.GetPixels();
				Color c = Graphics.ArgbToColor(color);
				for (int i = 0; i < colors.Length; i++)
				{
					colors[i] = c;
				}
				img.SetPixels(colors);
				img.Apply();
			}, true);
		}
		
		public void  EraseColor(int r, int g, int b, int a)
		{
			EraseColor(Graphics.GetColorOfRGB(r, g, b, a));
		}
		
		// 画像に対し、指定カラーパレットで上書きする。
		public static byte[] OverwritePaletteData(byte[] image, byte[] palette)
		{
			// The palette is read as RGB triplets, three bytes per color; the image array is
			// patched in place and returned.
			if (palette == null || image == null)
			{
				return image;
			}
			// The patch starts at color 0 of both arrays and covers the whole palette, before the
			// clamping below.
			return OverwritePaletteData(image, palette, 0, 0, palette.Length / 3);
		}
		
		public static byte[] OverwritePaletteData(byte[] image, byte[] palette, int imageOffset, int paletteOffset, int colors)
		{
			if (palette == null || image == null)
			{
				return image;
			}
			int[] pInfo = GetPaletteInfo(image);
			if (pInfo == null)
			{
				return image;
			}
			// The color count is clamped twice before copying. Example: a 48-byte palette (16
			// colors) into a GIF table of 8 colors with offsets 0; the first clamp keeps 16, the
			// second cuts it to 8, and 24 bytes are copied.
			if (imageOffset + colors > palette.Length / 3)
			{
				colors = palette.Length / 3 - imageOffset;
			}
			if (paletteOffset + colors > pInfo[1])
			{
				colors = pInfo[1] - paletteOffset;
			}
			
			JSystem.Arraycopy(palette, paletteOffset * 3, image, pInfo[0] + imageOffset * 3, colors * 3);
			return image;
		}
		// GIFのパレット情報を返却する。
		// インデックスを配列で返却。
		// 0 : パレット先頭のオフセット。
		// 1 : パレットのカラー数。
		private static int[] GetPaletteInfo(byte[] data)
		{
			// Returns the shared buffer, or null when the data is not a GIF or has no color table
			// before the first image.
			int[] result = getPaletteInfo_result;
			if (data == null)
				return null;
			string ext = GetFileFormat(data);
			
			// In the GIF header, byte 10 is the screen descriptor's packed field: the top bit
			// flags a global color table, and the low three bits n give 2^(n+1) colors. For
			// example, 0xF7 gives 256 colors at offset 13.
			if (ext == "gif")
			{
				// byte:パックフィールド
				byte packedField = data[0x0A];
				// パレットありのとき
				if ((packedField >> 7 & 1) == 1)
				{
					result[0] = 0x0D;
					result[1] = BririlinMath.Pow(2, (packedField & 7) + 1);
					return result;
				}
				else
				{
					// Without a global table, blocks are walked. 0x2C is an image descriptor whose
					// packed byte at +9 flags a local table starting at +10. 0x21 is an extension,
					// skipped past its introducer, label, size byte and first sub-block, plus one
					// zero terminator if present.
					int i = 0x0D;
					while (i < data.Length)
					{
						System.Int32 c = data[i];
						if (c == 0x2C)
						{
							packedField = data[i + 9];
							if ((packedField >> 7 & 1) == 1)
							{
								result[0] = i + 10;
								result[1] = BririlinMath.Pow(2, (packedField & 7) + 1);
								return result;
							}
							else
								return null;
						}
						else if (c == 0x21)
						{
							i += 3 + data[i + 2];
							if (data[i] == 0x00)
								i++;
						}
						else
							break;
					}
				}
			}

			else if (ext == "png" && Config.DEBUG)
			{
				Log.Info("getPaletteInfo:PNGは対応していません", null);
			}
			return null;
		}
		
		/// <summary>画像サイズ取得</summary>
		/// <param name="data">画像データ</param>
		/// <returns>[0=幅][1=高さ]</returns>
		public static int[] GetAreaSize(byte[] data)
		{
			// Returns the shared buffer as [width, height], or 0,0 for an unrecognised format.
			int[] result = getAreaSize_result;
			result[0] = result[1] = 0;
			string ext = GetFileFormat(data);
			
			if (ext == "gif")
			{
				
				//GIF
				result[0] = ((sbyte) data[6] & 0xFF) + (((sbyte) data[7] & 0xFF) << 8);
				result[1] = ((sbyte) data[8] & 0xFF) + (((sbyte) data[9] & 0xFF) << 8);
			}
			else if (ext == "png")
			{
				//1:PNG(IHDR)
				result[0] = (((sbyte) data[16] & 0xFF) << 24) + (((sbyte) data[17] & 0xFF) << 16) + (((sbyte) data[18] & 0xFF) << 8) + ((sbyte) data[19] & 0xFF);
				result[1] = (((sbyte) data[20] & 0xFF) << 24) + (((sbyte) data[21] & 0xFF) << 16) + (((sbyte) data[22] & 0xFF) << 8) + ((sbyte) data[23] & 0xFF);
			}
			else if (ext == "jpg")
			{
				//JPEG
				int offset = 2;
				// JPEG segments are walked from just after SOI. Start-of-frame markers FFC0-FFCF,
				// excluding C4, C8 and CC, carry precision, height and width; any other segment is
				// skipped by its length field.
				while (true)
				{
					int cur = data[offset] << 8 | data[offset + 1];
					offset += 2;
					int size = data[offset] << 8 | data[offset + 1];
					if (cur >= 0xffc0 && cur <= 0xffcf && cur != 0xffc4 && cur != 0xffc8 && cur != 0xffcc)
					{
						result[1] = data[offset + 3] << 8 | data[offset + 4];
						result[0] = data[offset + 5] << 8 | data[offset + 6];
						break;
					}
					else
					{
						offset += size;
					}
				}
			}
			
			return result;
		}
		
		protected static Texture2D DecodeByteArray(byte[] data, Format format = Format.Default, Filter filter = Filter.Default)
		{
			if (format == Format.Default)
				format = DEFAULT_FORMAT;
			if (filter == Filter.Default)
				filter = DEFAULT_FILTER;
			// LoadImage resizes the 1x1 texture to the decoded image's size; clamp wrap keeps edge
			// sampling from wrapping around.
			Texture2D texture = new Texture2D(1, 1, (TextureFormat) format, false);
			
			texture.filterMode = (FilterMode) filter;
			texture.wrapMode = TextureWrapMode.Clamp;
			
			texture.LoadImage(data);
			return texture;
		}
		
		// 画像ファイルの形式から、alphaTypeを取得する。
		protected static int GetAlphaType(byte[] data)
		{
			string ext = GetFileFormat(data);
			
			// GIFは完全二値
			if (ext == "gif")
			{
				return 1;
			}
			// JPEGは透過なし
			else if (ext == "jpg")
			{
				return 0;
			}
			else if (ext == "png")
			{
				// Byte 25 is the IHDR color type. Types 0 and 2 have no alpha, and type 3 is
				// indexed, so it is treated as all-or-nothing; other types return -1, leaving the
				// decision to the pixel scan.
				int colorType = data[25];
				if (colorType == 0 || colorType == 2)
				{
					return 0;
				}
				else if (colorType == 3)
				{
					return 1;
				}
			}
			return - 1;
		}
		
		// 透過情報を取得。
		public int GetAlphaType()
		{
			// Whole-image alpha overrides the content: 0 reports ALPHATEST and anything below 255
			// reports TRANSPARENT.
			if (alpha_ == 0)
			{
				return ALPHATYPE_ALPHATEST;
			}
			if (alpha_ < 255)
			{
				return ALPHATYPE_TRANSPARENT;
			}
			if (alphaType_ != - 1)
			{
				return alphaType_;
			}

			// Setting OPAQUE before scanning caches a result, so the scan runs only once until
			// alphaType_ is reset to -1.
			alphaType_ = ALPHATYPE_OPAQUE;
			
			Texture2D img = GetTexture2D();
			if (img != null)
			{
				IApplication.GetCurrentApp().RunOnUiThread(delegate
				{
					int alphaZero = 0;
					int alphaOne = 0;
					int alphaNormal = 0;
					Color[] pixels = img.GetPixels();
					for (int i = 0; i < pixels.Length; i++)
					{
						// Alpha below 0.01 counts as clear and alpha up to 0.999 counts as
						// partial; the rest are opaque. Example: 100 pixels, 10 clear and 90
						// opaque, give ALPHATEST. Partial only gives TRANSPARENT, and partial with
						// opaque gives OPATRANS.
						if (pixels[i].a < 0.01f)
						{
							alphaZero++;
						}
						else if (pixels[i].a <= 0.999f)
						{
							alphaOne++;
						}
					}
					alphaNormal = img.width * img.height - alphaOne - alphaZero;
					if (alphaOne > 0)
					{
						if (alphaNormal == 0)
						{
							alphaType_ = ALPHATYPE_TRANSPARENT;
						}
						else
						{
							alphaType_ = ALPHATYPE_OPATRANS;
						}
					}
					else if (alphaZero > 0 || alphaOne > 0)
					{
						alphaType_ = ALPHATYPE_ALPHATEST;
					}
				}, true);
			}
			return alphaType_;
		}
		
		// 透過情報を設定。
		internal void  SetAlphaType(int alphaType)
		{
			alphaType_ = alphaType;
		}
		
		/// <summary>
		/// Identity equality, consistent with the inherited hash code.
		/// </summary>
		public override bool Equals(System.Object obj)
		{
			return System.Object.ReferenceEquals(this, obj);
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
		/// <summary>
		/// Smallest power of two at or above the value; 100 gives 128 and 64 gives 64, and values
		/// of 1 or less are returned unchanged.
		/// </summary>
		public static int GetPowerOf2Value(int value)
		{
			int result = value;
			int powval = 1;
			while (powval < value)
			{
				result = powval = powval * 2;
			}
			return result;
		}
		
		public Color GetPixel(int x, int y)
		{
			Texture2D img = GetTexture2D();
			if (img == null)
			{
				return Color.white;
			}
			// Row y counted from the top maps to Unity row height-1-y; an unloaded image yields
			// white.
			return img.GetPixel(x, img.height - 1 - y);
		}
		
		public Color GetPixelBilinear(float x, float y)
		{
			Texture2D img = GetTexture2D();
			if (img == null)
			{
				return Color.white;
			}
			// Coordinates are normalised to 0..1 with the same vertical flip.
			return img.GetPixelBilinear(x / img.width, (img.height - 1 - y) / img.height);
		}
		
		public int GetRGBPixel(int x, int y)
		{
			return Graphics.ColorToRgb(GetPixel(x, y));
		}
		
		public int GetRGBPixelBilinear(float x, float y)
		{
			return Graphics.ColorToRgb(GetPixelBilinear(x, y));
		}
		
		public int GetARGBPixel(int x, int y)
		{
			return Graphics.ColorToArgb(GetPixel(x, y));
		}
		
		public int GetARGBPixelBilinear(float x, float y)
		{
			return Graphics.ColorToArgb(GetPixelBilinear(x, y));
		}
		
		public void  SetPixel(int x, int y, Color color)
		{
			Texture2D img = GetTexture2D();
			if (img == null)
			{
				return ;
			}
			// Apply runs on every call, so per-pixel loops are better served by SetPixels.
			img.SetPixel(x, img.height - 1 - y, color);
			img.Apply();
		}
		
		public void  SetRGBPixel(int x, int y, int color)
		{
			SetPixel(x, y, Graphics.RgbToColor(color));
		}
		
		public void SetARGBPixel(int x, int y, int color)
		{
			SetPixel(x, y, Graphics.ArgbToColor(color));
		}
		
		public Color[] GetPixels(int x, int y, int width, int height, Color[] pixels = null, int off = 0)
		{
			return (Color[])IApplication.GetCurrentApp().RunOnUiThread(() =>
			{
				Texture2D img = GetTexture2D();
				if (img == null)
				{
					return pixels;
				}
				// A caller-supplied buffer needs at least off + width*height elements; when none
				// is given, exactly that size is allocated.
				if (pixels == null)
				{
					pixels = new Color[off + width * height];
				}
				
				// Unity's block starts at bottom row img.height - y - height, and reading dy
				// downward from height-1 emits rows top first. With img.height 10, y 2 and height
				// 3, Unity rows 5-7 are read, and row 7 (top row 2) comes out first.
				Color[] getPixels = img.GetPixels(x, img.height - 1 - (y + height - 1), width, height);
				int outindex = off;
				for (int dy = height - 1; dy >= 0; dy--)
				{
					for (int dx = 0; dx < width; dx++)
					{
						ref Color colorValue = ref pixels[outindex++];
						colorValue = getPixels[dy * width + dx];
					}
				}
				return pixels;
			}, true);
		}
		
		internal Color[] GetNativePixels(int x, int y, int width, int height)
		{
			return (Color[])IApplication.GetCurrentApp().RunOnUiThread(() =>
			{
				Texture2D img = GetTexture2D();
				if (img != null)
				{
					// Returns Unity's bottom-up row order unchanged, for use with SetNativePixels.
					return img.GetPixels(x, img.height - 1 - (y + height - 1), width, height);
				}
				return null;
			}, true);
		}
		
		internal void  SetNativePixels(int x, int y, int width, int height, Color[] pixels)
		{
			IApplication.GetCurrentApp().RunOnUiThread(() =>
			{
				Texture2D img = GetTexture2D();
				if (img != null)
				{
					// Expects bottom-up order and does not call Apply; call Apply after a batch of
					// writes.
					img.SetPixels(x, img.height - 1 - (y + height - 1), width, height, pixels);
				}
			}, true);
		}
		
		internal void  Apply()
		{
			IApplication.GetCurrentApp().RunOnUiThread(() =>
			{
				Texture2D img = GetTexture2D();
				if (img != null)
				{
					img.Apply();
				}
			}, true);
		}
		
		public int[] GetARGBPixels(int x, int y, int width, int height, int[] pixels = null, int off = 0)
		{
			return (int[])IApplication.GetCurrentApp().RunOnUiThread(() =>
			{
				Texture2D img = GetTexture2D();
				if (img == null)
				{
					return pixels;
				}
				if (pixels == null)
				{
					pixels = new int[off + width * height];
				}
				
				Color[] getPixels = img.GetPixels(x, img.height - 1 - (y + height - 1), width, height);
				int outindex = off;
				for (int dy = height - 1; dy >= 0; dy--)
				{
					for (int dx = 0; dx < width; dx++)
					{
						pixels[outindex++] = Graphics.ColorToArgb(getPixels[dy * width + dx]);
					}
				}
				return pixels;
			}, true);
		}
		
		public int[] GetRGBPixels(int x, int y, int width, int height, int[] pixels = null, int off = 0)
		{
			return (int[]) IApplication.GetCurrentApp().RunOnUiThread(() =>
			{
				Texture2D img = GetTexture2D();
				if (img == null)
				{
					return pixels;
				}
				if (pixels == null)
				{
					pixels = new int[off + width * height];
				}
				
				Color[] getPixels = img.GetPixels(x, img.height - 1 - (y + height - 1), width, height);
				int outindex = off;
				for (int dy = height - 1; dy >= 0; dy--)
				{
					for (int dx = 0; dx < width; dx++)
					{
						pixels[outindex++] = Graphics.ColorToRgb(getPixels[dy * width + dx]);
					}
				}
				return pixels;
			}, true);
		}
		
		public void  SetPixels(int x, int y, int width, int height, Color[] pixels, int off = 0)
		{
			IApplication.GetCurrentApp().RunOnUiThread(() =>
			{
				Texture2D img = GetTexture2D();
				if (img == null)
				{
					return ;
				}
				Color[] paintPixels = new Color[width * height];
				
				int inindex = off;
				// The rows are reversed into Unity's bottom-up order before one SetPixels call on
				// the flipped rectangle.
				for (int dy = height - 1; dy >= 0; dy--)
				{
					for (int dx = 0; dx < width; dx++)
					{
						ref Color dstPixel = ref paintPixels[dy * width + dx];
						dstPixel = pixels[inindex++];
					}
				}
				img.SetPixels(x, img.height - 1 - (y + height - 1), width, height, paintPixels);
				img.Apply();
			}, true);
		}
		
		// argb形式の色情報を書き込む。
		public void  SetARGBPixels(int x, int y, int width, int height, int[] pixels, int off = 0)
		{
			IApplication.GetCurrentApp().RunOnUiThread(() =>
			{
				Texture2D img = GetTexture2D();
				if (img == null)
				{
					return ;
				}
				Color[] paintPixels = new Color[width * height];
				
				int inindex = off;
				for (int dy = height - 1; dy >= 0; dy--)
				{
					for (int dx = 0; dx < width; dx++)
					{
						ref Color dstPixel = ref paintPixels[dy * width + dx];
						dstPixel = Graphics.ArgbToColor(pixels[inindex++]);
					}
				}
				img.SetPixels(x, img.height - 1 - (y + height - 1), width, height, paintPixels);
				img.Apply();
			}, true);
		}
		
		// rgb形式の色情報を書き込む。
		public void  SetRGBPixels(int x, int y, int width, int height, int[] pixels, int off = 0)
		{
			IApplication.GetCurrentApp().RunOnUiThread(() =>
			{
				Texture2D img = GetTexture2D();
				if (img == null)
				{
					return ;
				}
				Color[] paintPixels = new Color[width * height];
				
				int inindex = off;
				for (int dy = height - 1; dy >= 0; dy--)
				{
					for (int dx = 0; dx < width; dx++)
					{
						ref Color dstPixel = ref paintPixels[dy * width + dx];
						dstPixel = Graphics.RgbToColor(pixels[inindex++]);
					}
				}
				img.SetPixels(x, img.height - 1 - (y + height - 1), width, height, paintPixels);
				img.Apply();
			}, true);
		}

		internal Texture2D GetTexture2D()
		{
			Texture texture = GetImage();
			if (texture == null)
			{
				return null;
			}
			else if (texture is Texture2D)
			{
				return (Texture2D) texture;
			}
			else
			{
				// Only Texture2D supports CPU pixel access here, so render textures make every
				// pixel method throw.
				throw new System.Exception("Texture2D 以外を引数に呼び出されました");
			}
		}
		
		internal static RenderTextureFormat GetRenderTextureFormat(Format format)
		{
			if (format == Format.ARGB4444)
				return RenderTextureFormat.ARGB4444;
			else if (format == Format.RGB24)
				return RenderTextureFormat.ARGB32;
			else if (format == Format.RGB565)
				return RenderTextureFormat.RGB565;
			else
				return RenderTextureFormat.ARGB32;
		}
		
		internal static bool IsAlphaFormat(Format format)
		{
			// Only RGB24 and RGB565 count as alpha-less; Default is treated as having alpha.
			if (format == Format.RGB24 || format == Format.RGB565)
				return false;
			else
				return true;
		}
		
		private static string GetFileFormat(byte[] data)
		{
			if (data == null)
				return null;
			
			// GIF
			if (data.Length >= 3 && data[0] == 'G' && data[1] == 'I' && data[2] == 'F')
			{
				return "gif";
			}
			else if (data.Length >= 8 && (data[0] & 0xff) == 137 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G' && data[4] == 13 && data[5] == 10 && data[6] == 26 && data[7] == 10)
			{
				return "png";
			}
			else if (data.Length >= 2 && (data[0] & 0xff) == 0xff && data[1] == 0xd8)
			{
				return "jpg";
			}
			else
				return null;
		}
		
		public void  Resize(int width, int height)
		{
			Resize(width, height, 0, 0, GetWidth(), GetHeight());
		}
		
		public void  Resize(int width, int height, int srcX, int srcY, int srcWidth, int srcHeight)
		{
			// An atlased image shares its texture, so resizing it is refused.
			if (atlasRegion_ != null)
			{
				throw new System.Exception("アトラス化されています");
			}
			IApplication.GetCurrentApp().RunOnUiThread(() =>
			{
				Texture2D img = GetTexture2D();
				if (img == null)
				{
					return ;
				}
				Color[] srcColors = new Color[height * width];
				for (int dy = 0; dy < height; dy++)
				{
					for (int dx = 0; dx < width; dx++)
					{
						// Each destination pixel samples the source rectangle bilinearly; integer
						// division happens first, so width 2 from srcWidth 4 samples srcX and
						// srcX+2.
						float x = ((float) (srcX + dx * srcWidth / width)) / ((float) img.width);
						float y = ((float) (img.height - (srcY + (height - dy) * srcHeight / height))) / ((float) img.height);
						ref Color colorValue = ref srcColors[dy * width + dx];
						colorValue = img.GetPixelBilinear(x, y);
					}
				}
				// The pixel totals are adjusted by the area difference, so the eviction limits see
				// the new size.
				sourceImagePixels_ = sourceImagePixels_ - img.width * img.height + width * height;
				if (Config.COUNT_ENABLE)
				{
					Config.createImageArea_ = Config.createImageArea_ - img.width * img.height + width * height;
				}
				Texture2D dstImage = new Texture2D(width, height, img.format, false);
				dstImage.filterMode = img.filterMode;
				dstImage.SetPixels(srcColors);
				dstImage.Apply();
				image_ = dstImage;
				width_ = width;
				height_ = height;
			}, true);
		}
		
		public void  SetFilterMode(Filter filterMode)
		{
			IApplication.GetCurrentApp().RunOnUiThread(() =>
			{
				Texture2D img = GetTexture2D();
				if (img == null)
				{
					return ;
				}
				// This affects only the loaded texture; a later Use decodes with requestFilter_
				// again.
				img.filterMode = (FilterMode) filterMode;
			}, true);
		}

		public void SetWrapMode(bool repeat)
		{
			IApplication.GetCurrentApp().RunOnUiThread(() =>
			{
				Texture2D img = GetTexture2D();
				if (img == null)
				{
					return ;
				}
				// A texture decoded later by Use starts with Clamp again, so this must be
				// reapplied after a reload.
				img.wrapMode = repeat ? TextureWrapMode.Repeat : TextureWrapMode.Clamp;
			}, true);
		}
		
		// 有効期限切れの画像を破棄
		public static void UnuseExpirationImages()
		{
			// The walk runs backwards because Dispose and Unuse remove entries during the loop.
			for (int index = sourceImageList_.Size() - 1; index >= 0; index--)
			{
				Image image = (Image) sourceImageList_.elementData[index];
				int validateFrames = image.localSourceImageValidateFrames_;
				if (validateFrames == - 1)
				{
					validateFrames = sourceImageValidateFrames_;
				}
				// Example: a limit of 30, current count 100 and image stamp 60 give age 40 > 30,
				// so the image expires; locked images never expire here.
				if (validateFrames > 0 && !image.lockExpiration_ && Config.checkCount_ - image.checkCount_ > validateFrames)
				{
					if (image.isCreateImage_ || image.isForceExpiration_)
					{
						image.Dispose();
					}
					else
					{
						image.Unuse();
					}
				}
			}
		}
		
		// クリア
		public void  Clear(int color)
		{
			Color c = Graphics.ArgbToColor(color);
			Texture2D img = GetTexture2D();
			if (img == null)
			{
				return ;
			}
			int width = GetWidth();
			int height = GetHeight();
			// The whole texture is covered, so no row flip is needed.
			for (int dy = 0; dy < height; dy++)
			{
				for (int dx = 0; dx < width; dx++)
				{
					img.SetPixel(dx, dy, c);
				}
			}
			img.Apply();
		}
		
		// 範囲を指定してクリア
		public void  Clear(int x, int y, int width, int height, int color)
		{
			Color c = Graphics.ArgbToColor(color);
			Texture2D img = GetTexture2D();
			if (img == null)
			{
				return ;
			}
			for (int dy = 0; dy < height; dy++)
			{
				for (int dx = 0; dx < width; dx++)
				{
					// The row flip maps the rectangle's top-down rows to Unity rows.
					img.SetPixel(x + dx, img.height - 1 - (y + dy), c);
				}
			}
			img.Apply();
		}
		
		public Result SetImageAtlasId(int id)
		{
			// Atlas operations fail while the manager is disabled.
			if (!atlasMan_.enable_)
			{
				return Result.Failure;
			}
			// UseしていないImageですと問題
			CheckUse();
			// The image is detached from any current atlas before the new id is applied.
			atlasMan_.AtlasToImage(this);
			imageAtlasId_ = id;
			// -1 only detaches and succeeds; a real id without a loaded texture fails.
			if (id != - 1 && object.ReferenceEquals(image_, null) == false)
			{
				return atlasMan_.ImageToAtlas(id, this);
			}
			else if (id == - 1)
			{
				return Result.Success;
			}
			else
			{
				return Result.Failure;
			}
		}
		
		public void  SetExpiration(bool yes, int validateFrames = - 1)
		{
			// Images with no reload source are marked for Dispose on expiry. They join the list
			// only when expiring and loaded, and leave it when expiry is turned off.
			if (src_ == null && file_ == null && !isCreateImage_)
			{
				isForceExpiration_ = true;
				if (yes)
				{
					// リストに追加されていない場合はリストに追加
					if (!sourceImageList_.Contains(this) && !object.ReferenceEquals(image_, null))
					{
						sourceImageList_.Add(this);
						checkCount_ = Config.checkCount_;
					}
				}
				else
				{
					// リストに含まれている場合はリストから除外
					sourceImageList_.Remove(this);
				}
			}
			lockExpiration_ = !yes;
			// -1 defers to the global frame limit.
			localSourceImageValidateFrames_ = validateFrames;
		}
		
		public bool IsExpiration()
		{
			return ! lockExpiration_;
		}
		
		public void SetStandardResolution(int width, int height)
		{
			standardWidth_ = width;
			standardHeight_ = height;
		}
		
		public static void SetSourceImageMaxCount(int max)
		{
			// Zero disables the count limit used by Use's eviction.
			sourceImageMaxCount_ = max;
		}
		
		public static void SetSourceImageMaxPixels(int max)
		{
			sourceImageMaxPixels_ = max;
		}

		public static void SetSourceImageValidateFrames(int frames)
		{
			sourceImageValidateFrames_ = frames;
		}
		
		public void  SetName(string name)
		{
			name_ = name;
		}
		
		public string GetName()
		{
			return name_;
		}
		
		public override string ToString()
		{
			return "[" + name_ + "] " + base.ToString();
		}
		
		internal struct TextRenderTask
		{
			public string Text;

			public float X;

			public float Y;

			public int Anchor;

			public int Color;

			public Font Font;
			
			public TextRenderTask(string text, float x, float y, int anchor, int color, Font font)
			{
				this.Text = text;
				this.X = x;
				this.Y = y;
				this.Anchor = anchor;
				this.Color = color;
				this.Font = font;
			}
		}
		internal struct BalloonRenderTask
		{
			public Balloon Balloon;
			
			public float X;
			
			public float Y;
			
			public Offscreen Offscreen;
			
			public BalloonRenderTask(Balloon balloon, float x, float y, Offscreen offscreen)
			{
				this.Balloon = new Balloon(balloon);
				this.X = x;
				this.Y = y;
				this.Offscreen = offscreen;
			}
		}
		
		internal struct TouchTask
		{
			public SurfaceBase Surface;
			
			public TouchComponent Component;
			
			public TouchTask(SurfaceBase surface, TouchComponent component)
			{
				Surface = surface;
				Component = component;
				
				// The surface scale is a percentage, so 150 becomes 1.5. The 0.01 absorbs float
				// error before truncation: x 33 becomes 49.51, then 49. The component is scaled in
				// place, so two tasks built on one component scale it twice.
				float ratio = Surface.GetScaleRatio() / 100f;
				
				Component.x = (int) (Component.x * ratio + 0.01f);
				Component.y = (int) (Component.y * ratio + 0.01f);
				Component.width = (int) (Component.width * ratio + 0.01f);
				Component.height = (int) (Component.height * ratio + 0.01f);
			}
		}
		
		private delegate Image CreateAsyncMethod();
		
		internal static long asyncImageTime_ = 0;
		
		private static readonly object asyncImageLock_ = new object();
		
		private void  createAsyncImage(CreateAsyncMethod method)
		{
			JThread thread = new JThread(new System.Threading.ThreadStart(delegate()
			{
				// The worker waits until the accumulated UI time is under 10 ms, then holds the
				// lock so only one factory call at a time runs on the UI thread.
				JThread.Sleep(50L);
				
				while (true)
				{
					if (asyncImageTime_ < 10)
						break;
					JThread.Sleep(10L);
				}
				lock (asyncImageLock_)
				{
					long start = JSystem.CurrentTimeMillis();
					
					IApplication.GetCurrentApp().RunOnUiThread(() =>
					{
						// The factory's image is copied field by field into this placeholder,
						// which until then has zero size and no texture.
						Image image = method();
						this.name_ = image.name_;
						this.width_ = image.width_;
						this.height_ = image.height_;
						this.format_ = image.format_;
						this.filter_ = image.filter_;
						this.requestFormat_ = image.requestFormat_;
						this.requestFilter_ = image.requestFilter_;
						this.src_ = image.src_;
						this.optSrc_ = image.optSrc_;
						this.file_ = image.file_;
						this.paletteFile_ = image.paletteFile_;
						this.rsId_ = image.rsId_;
						this.rcId_ = image.rcId_;
						this.useBin_ = image.useBin_;
						this.lockExpiration_ = image.lockExpiration_;
						this.standardWidth_ = image.standardWidth_;
						this.standardHeight_ = image.standardHeight_;
						this.optimize_ = image.optimize_;
						this.optimizeEx_ = image.optimizeEx_;
						this.optimizeAccess_ = image.optimizeAccess_;
						this.optimizeAccessL_ = image.optimizeAccessL_;
						this.optimizeWidthNum_ = image.optimizeWidthNum_;
						this.optimizeHeightNum_ = image.optimizeHeightNum_;
						this.optimizePass_ = image.optimizePass_;
						this.optimizeSeb_ = image.optimizeSeb_;
						this.optimizeSebEx_ = image.optimizeSebEx_;
						this.images_ = image.images_;
						this.optimizeBlockWidth_ = image.optimizeBlockWidth_;
						this.optimizeBlockHeight_ = image.optimizeBlockHeight_;
						this.checkCount_ = image.checkCount_;
						this.transparentColor_ = image.transparentColor_;
						this.isDisposed_ = image.isDisposed_;
						this.isCreateImage_ = image.isCreateImage_;
						this.isForceExpiration_ = image.isForceExpiration_;
						this.alpha_ = image.alpha_;
						this.alphaType_ = image.alphaType_;
						this.renderQueue_ = image.renderQueue_;
						this.imageAtlasId_ = image.imageAtlasId_;
						this.image_ = image.image_;
					}, true);
					
					// The time spent on the UI thread is added to asyncImageTime_, which gates
					// later async loads.
					long diff = JSystem.CurrentTimeMillis() - start;
					if (diff > 0)
						asyncImageTime_ += diff;
				}
			}));
			thread.Start();
		}
		
		private static Image CreateAsyncImage(CreateAsyncMethod method)
		{
			Image asyncImage = new Image();
			// The empty image is returned at once and fills in when the background thread
			// finishes.
			asyncImage.createAsyncImage(method);
			return asyncImage;
		}
		
		internal void  CheckUse()
		{
			if ((Object)image_ == (Object)null)
			{
				// Loading is skipped when a valid atlas region already supplies the pixels; a
				// failed Use is logged, not rethrown.
				if (atlasRegion_ == null || !atlasRegion_.IsValid())
				{
					try
					{
						Use();
					}
					catch (System.Exception e)
					{
						if (Config.PRINT)
							Log.Info("imageCheckUse", e);
					}
				}
			}
		}
		
		// ファイル名からオプションファイル名を取得する。
		public static string GetOptionFile(string file)
		{
			if (file == null)
				return null;
			
			// ファイル「,」ファイルの場合
			string[] ss = file.Split(new char[] {','});
			// Only the part before the first comma is used, and its extension is replaced:
			// "img/a.gif,b" gives "img/a.opt". The first part must contain a dot.
			file = ss[0];
			
			int fd = file.LastIndexOf('.');
			return file.Substring(0, fd) + ".opt";
		}
		
		/// <summary>
		/// Non-default values are cast straight to Unity's FilterMode, whose Point, Bilinear and
		/// Trilinear values match; Default must be resolved before the cast.
		/// </summary>
		public enum Filter : int
		{
			Default = - 1,
			Point = 0,
			Bilinear = 1,
			Trilinear = 2,
		}
		
		/// <summary>
		/// Non-default values are cast straight to Unity's TextureFormat, whose numbering they
		/// match; Default must be resolved first.
		/// </summary>
		public enum Format : int
		{
			Default = - 1,
			ARGB32 = 5,
			ARGB4444 = 2,
			RGB24 = 3,
			RGB565 = 7,
		}
		
		public enum Result : int
		{
			Success = 0,
			Failure = 1,
			Over = 2,
		}
	}
}
