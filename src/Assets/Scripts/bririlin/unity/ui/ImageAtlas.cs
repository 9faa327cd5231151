/*
 * Packs many images into one transparent texture and copies them back out. CreateImageAtlas builds
 * the texture, a per-column skyline (heightMap_) and a grid of 32-pixel cells listing the
 * rectangles near each cell. Pack places a region in one of two ways: it reuses a freed space left
 * by RemoveAtlas, or it puts the region on the lowest skyline point whose one-pixel margin touches
 * no placed, hinted or freed rectangle. Placed images release their own texture, and AtlasToImage
 * rebuilds that texture from atlas pixels. Compaction repacks every region after changes, while
 * GetHint and SetHint save and restore positions as text for Reset and Pack to reuse.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace bririlin.unity.ui
{
	using bririlin.common.cfg;
	using bririlin.unity.util;
	using bririlin.unity.graphics;

using Color = UnityEngine.Color;
using Texture2D = UnityEngine.Texture2D;
using GMath = System.Math;

/**
 * 複数のイメージを1つの大きなイメージにまとめる機能を提供するクラス。
 * <p>
 * ImageAtlasは{@link Image}をパッキングする事で1枚の大きなイメージを作る仕組みです。<p>
 * {@link ImageAtlasManager}により管理され、通常アプリケーションが使用する事はありません。
 */
public class ImageAtlas
{
	/// <summary>
	/// Side of one grid cell in pixels; bspMap_ is sized by dividing the atlas by these, e.g. a
	/// 256x128 atlas gets 4 rows of 8 cells.
	/// </summary>
	private const int BSP_WIDTH = 32;
	private const int BSP_HEIGHT = 32;
	private const int MARGIN = 1;

	private int id_;
	/// <summary>
	/// Every image handed to Pack, placed or not; a region whose placement failed stays here with
	/// Valid false until Compaction or RemoveAtlas.
	/// </summary>
	internal Dictionary<Image, AtlasRegion> regions_;
	/// <summary>
	/// Free rectangles left where removed images sat. Each is also in bspMap_ with Valid true, so
	/// skyline placement avoids it and only the best-fit search in Pack reuses it.
	/// </summary>
	private List<AtlasRegion> spaces_;
	private Image imgAtlas_;
	/// <summary>
	/// Skyline with one point per atlas column: X is the column and Y the first free row. Pack
	/// keeps it sorted by Y*100+X, so the array index is not the column.
	/// </summary>
	private HeightPoint[] heightMap_;
	/// <summary>
	/// Set whenever Pack or RemoveAtlas changes the layout; Compaction does nothing while it is
	/// false.
	/// </summary>
	private bool change_;
	/// <summary>
	/// Indexed [row][column]; each list holds the regions, spaces and hints whose area plus margin
	/// touches that cell, so Pack only tests nearby rectangles.
	/// </summary>
	private List<AtlasRegion>[][] bspMap_;
	/// <summary>
	/// Scratch list reused by Pack; only its first bspNum entries belong to the current test, later
	/// ones are stale.
	/// </summary>
	private List<AtlasRegion> bspList_;
	/// <summary>
	/// Positions loaded by SetHint, keyed by "name,width,height"; an X of -1 marks an image to keep
	/// out of the atlas.
	/// </summary>
	private Dictionary<string, AtlasRegion> hintRegions_;
	/// <summary>
	/// Skyline saved with the hints, copied into heightMap_ by SetHint and Reset.
	/// </summary>
	private HeightPoint[] hintHeightMap_;

	private ImageAtlas(int id)
	{
		this.id_ = id;
	}

	internal static ImageAtlas CreateImageAtlas(
		int id, int width, int height,
		Image.Format format, Image.Filter filterMode)
	{
		width = Image.GetPowerOf2Value(width);
		height = Image.GetPowerOf2Value(height);

		if(format == Image.Format.Default){
			format = Image.Format.ARGB32;
		}

		if(filterMode == Image.Filter.Default){
			filterMode = Image.DEFAULT_FILTER;
		}

		ImageAtlas atlas = new ImageAtlas(id);

		// Image.Format and Image.Filter are cast straight to Unity's enums, so their numeric
		// values must match; Clamp wrap stops edge sampling from pulling in the opposite side.
		atlas.imgAtlas_ = (Image)IApplication.GetCurrentApp().RunOnUiThread(
			()=>{
				Texture2D tex = new Texture2D(width, height, (UnityEngine.TextureFormat)format, false);
				tex.wrapMode = UnityEngine.TextureWrapMode.Clamp;
				tex.filterMode = (UnityEngine.FilterMode)filterMode;
				return new Image(tex);
			}, true);
		atlas.imgAtlas_.SetName("ImageAtlas" + atlas.id_);
		atlas.imgAtlas_.Clear(Graphics.GetColorOfRGB(0, 0, 0, 0));

		atlas.regions_ = new Dictionary<Image, AtlasRegion>();
		atlas.hintRegions_ = new Dictionary<string, AtlasRegion>();
		atlas.hintHeightMap_ = new HeightPoint[0];

		atlas.spaces_ = new List<AtlasRegion>();

		// Every column starts at row 0, so the first image packed lands at the top-left corner.
		atlas.heightMap_ = new HeightPoint[width];
		for(int i=0; i<atlas.heightMap_.Length; i++){
			atlas.heightMap_[i] = new HeightPoint(i, 0);
		}

		atlas.bspMap_ = new List<AtlasRegion>[height / BSP_HEIGHT][];
		for(int i=0; i<atlas.bspMap_.Length; i++){
			atlas.bspMap_[i] = new List<AtlasRegion>[width / BSP_WIDTH];
			for(int j=0; j<atlas.bspMap_[i].Length; j++){
				atlas.bspMap_[i][j] = new List<AtlasRegion>();
			}
		}
		atlas.bspList_ = new List<AtlasRegion>();

		return atlas;
	}

	/// <summary>
	/// Disposing each region clears its Image.atlasRegion_ link. Atlas pixels are left as they are,
	/// and the skyline returns to one row-0 point per column in column order.
	/// </summary>
	internal void Reset()
	{
		foreach(AtlasRegion region in regions_.Values){
			region.Dispose();
		}
		regions_.Clear();

		spaces_.Clear();

		for(int i=0; i<bspMap_.Length; i++){
			for(int j=0; j<bspMap_[i].Length; j++){
				bspMap_[i][j].Clear();
			}
		}
		for(int i=0; i<heightMap_.Length; i++){
			heightMap_[i].Set(i, 0);
		}

		// With hints loaded, hinted rectangles go back into the grid and the saved skyline is
		// restored, so later Pack calls rebuild the same layout; hints with X -1 occupy nothing
		// and are not registered.
		if(hintRegions_.Count > 0){
			foreach(AtlasRegion region in hintRegions_.Values){
				if(region.X != -1){
					RegistBSP(region);
				}
			}
			for(int i=0; i<heightMap_.Length && i<hintHeightMap_.Length; i++){
				heightMap_[i].X = hintHeightMap_[i].X;
				heightMap_[i].Y = hintHeightMap_[i].Y;
			}
		}

		change_ = false;
	}

	internal void Dispose()
	{
		// Hints are cleared first so the Reset below registers none of them.
		hintRegions_.Clear();

		// Unless the app is terminating, each atlased image gets its own texture back before its
		// region is dropped.
		if(!IApplication.GetCurrentApp().IsTermination()){
			AtlasToImages();
		}

		Reset();

		if(imgAtlas_ != null){
			imgAtlas_.Dispose();
		}
		imgAtlas_ = null;
	}

	/**
	 * アトラスを圧縮します。
	 */
	public void Compaction()
	{
		// Skipped when the manager has atlasing off; the repack runs on the UI thread and stops
		// early if nothing was placed or removed since the last pack.
		if(!ImageAtlasManager.GetInstance().enable_){
			return;
		}

		IApplication.GetCurrentApp().RunOnUiThread(
			()=>{
				if(!change_){
					return;
				}

				try{
					// UI only

					foreach(AtlasRegion region in regions_.Values){
						if(region.IsValid()){
							region.Pixels = imgAtlas_.GetNativePixels(region.X, region.Y, region.Width, region.Height);
						} else {
							region.Pixels = region.Image.GetNativePixels(0, 0, region.Width, region.Height);
						}
					}

					AtlasRegion[] regions = System.Linq.Enumerable.ToArray(regions_.Values);
					float[] sortValues = new float[regions.Length];
					int i;
					for(i=0; i<regions.Length; i++){
						// The bubble sort below puts larger keys first, so tall images pack first,
						// e.g. 16 wide by 40 tall (4016) before 60 wide by 30 tall (3060).
						sortValues[i] = regions[i].Height * 100 + regions[i].Width;
					}
					for(i=0; i<sortValues.Length-1; i++){
						for(int j=sortValues.Length-1; j>i; j--){
							if(sortValues[j-1] < sortValues[j]){
								float sv = sortValues[j];
								AtlasRegion region = regions[j];
								sortValues[j] = sortValues[j-1];
								regions[j] = regions[j-1];
								sortValues[j-1] = sv;
								regions[j-1] = region;
							}
						}
					}

					// All layout state is wiped, freed spaces included, because every region is
					// placed again from scratch.
					for(i=0; i<heightMap_.Length; i++){
						heightMap_[i].Set(i, 0);
					}
					spaces_.Clear();

					for(i=0; i<bspMap_.Length; i++){
						for(int j=0; j<bspMap_[i].Length; j++){
							bspMap_[i][j].Clear();
						}
					}

					for(i=0; i<regions.Length; i++){
						regions[i].Valid = false;
					}
					imgAtlas_.Clear(Graphics.GetColorOfRGB(0, 0, 0, 0));

					// A region failing the first pass had its own texture rebuilt from the
					// captured pixels by Pack. It is retried after RaiseHeightMap flattens the
					// skyline to its highest row.
					int waitCompactionCount = 0;
					for(int k=0; k<regions.Length; k++){
						Pack(regions[k]);
						if(!regions[k].IsValid()){
							waitCompactionCount ++;
						}
					}

					if(waitCompactionCount > 0){
						RaiseHeightMap();
						for(int k=0; k<regions.Length; k++){
							if(!regions[k].IsValid()){
								Pack(regions[k]);
							}
						}
					}

					change_ = false;
				}catch(OutOfMemoryException){
					if(Config.PRINT){
						Log.Info("ImageAtlas.Compaction : OutOfMemory");
					}
				}finally{
					foreach(AtlasRegion region in regions_.Values){
						region.Pixels = null;
					}
					imgAtlas_.Apply();
				}
			}, true);
	}

	/**
	 * イメージをアトラスします。
	 */
	internal AtlasRegion ImageToAtlas(Image image)
	{
		AtlasRegion atlasRegion = null;

		// An image already in regions_ returns its existing region even if it was never placed, so
		// a failed image is not retried until Compaction; Apply uploads only when pixels were
		// written.
		if(!regions_.TryGetValue(image, out atlasRegion)){
			atlasRegion = Pack(image);
			if(atlasRegion.IsValid()){
				imgAtlas_.Apply();
			}
		}

		return atlasRegion;
	}

	/**
	 * イメージのアトラスを解除します
	 */
	internal void AtlasToImages()
	{
		// Copied to an array first because AtlasToImage removes entries from regions_ during the
		// loop.
		AtlasRegion[] regions = System.Linq.Enumerable.ToArray(regions_.Values);
		for(int i=0; i<regions.Length; i++){
			AtlasToImage(regions[i].Image);
		}
	}
	internal void AtlasToImage(Image image)
	{
		if(image == null){
			return;
		}

		AtlasRegion region = null;
		if(!image.IsDisposed && regions_.TryGetValue(image, out region) && region.IsValid()){
			// Only an image whose texture Pack released needs rebuilding; it gets a point-filtered
			// ARGB32 texture holding its atlas pixels.
			if(image.image_ == null){
				Color[] pixels = imgAtlas_.GetNativePixels(region.X, region.Y, region.Width, region.Height);
				image.image_ = new Texture2D(region.Width, region.Height, UnityEngine.TextureFormat.ARGB32, false);
				image.SetFilterMode(Image.Filter.Point);
				image.SetNativePixels(0, 0, region.Width, region.Height, pixels);
				image.Apply();
			}
		}

		// Runs whether or not the region was placed, so the image always leaves the atlas.
		RemoveAtlas(image);
	}

	internal void RemoveAtlas(Image image)
	{
		// Uses the image's own atlasRegion_ link; when that is null the dictionary entry is still
		// removed and imageAtlasId_ reset.
		AtlasRegion region = image.atlasRegion_;
		if(region != null && region.IsValid()){
			// The freed area becomes a space with Valid true and no atlas. It takes the old
			// region's slot in each grid cell, so skyline placement keeps avoiding it while Pack's
			// best-fit search can reuse it.
			AtlasRegion space = new AtlasRegion(null);
			space.X = region.X;
			space.Y = region.Y;
			space.Width = region.Width;
			space.Height = region.Height;
			space.Valid = true;
			spaces_.Add(space);

			Rectangle rect = GetBspRect(region.X, region.Y, region.Width, region.Height);
			for(int y=rect.top; y<=rect.bottom; y++){
				for(int x=rect.left; x<=rect.right; x++){
					int idx = bspMap_[y][x].IndexOf(region);
					if(idx != -1){
						bspMap_[y][x][idx] = space;
					}
				}
			}

			// The area is cleared to transparent and change_ set so a later Compaction repacks.
			imgAtlas_.Clear(region.X, region.Y, region.Width, region.Height, Graphics.GetColorOfRGB(0, 0, 0, 0));
			change_ = true;
		}

		if(region != null){
			region.Dispose();
		}
		regions_.Remove(image);
		image.imageAtlasId_ = -1;
	}

	private AtlasRegion Pack(Image image, int width = 0, int height = 0, Color[] pixels = null)
	{
		// Zero width or height means the image's own size.
		if(width == 0){
			width = image.GetWidth();
		}
		if(height == 0){
			height = image.GetHeight();
		}

		image.GetAlphaType();

		AtlasRegion region = new AtlasRegion(this);
		region.Image = image;
		region.Width = width;
		region.Height = height;
		// Dictionary.Add throws on an image already present, so callers must check regions_ first
		// as ImageToAtlas does.
		regions_.Add(image, region);
		image.atlasRegion_ = region;

		Pack(region);

		return region;
	}
	private void Pack(AtlasRegion region)
	{
		int atlasWidth = imgAtlas_.GetWidth();
		int atlasHeight = imgAtlas_.GetHeight();

		if(hintRegions_.Count > 0){
			// The key matches what SetHint builds from a GetHint line. A hit fixes the position
			// without searching, and X -1 leaves the region unplaced on purpose. The hinted
			// rectangle is already in the grid from SetHint or Reset, so it is not registered
			// again.
			string key = region.Image.GetName() + "," + region.Width + "," + region.Height;
			AtlasRegion hintRegion = null;
			if(hintRegions_.TryGetValue(key, out hintRegion)){
				region.X = hintRegion.X;
				region.Y = hintRegion.Y;
				region.Hint = true;
				if(hintRegion.X == -1){
					region.Valid = false;
					return;
				}

				if(region.Pixels == null){
					region.Pixels = region.Image.GetNativePixels(0, 0, region.Width, region.Height);
				}
				imgAtlas_.SetNativePixels(region.X, region.Y, region.Width, region.Height, region.Pixels);
				region.Pixels = null;

				region.Valid = true;
				if(region.Image.image_ != null){
					region.Image.Release();
				}
				return;
			}
		}
		region.Valid = false;

		bool f;
		int spaceMin = int.MaxValue;
		int spaceIdx = -1;
		for(int i=0; i<spaces_.Count; i++){
			if(spaces_[i].Width < region.Width || spaces_[i].Height < region.Height){
				continue;
			}
			// Best fit among spaces big enough: score is spare width times spare height times
			// 1001, accepted below 5000, so the product must be at most 4. A 34x33 space for 32x32
			// scores 2002 and is taken; zero spare on one side scores 0 whatever the other side.
			int sw = spaces_[i].Width - region.Width;
			int sh = spaces_[i].Height - region.Height;
			int sz = sw * sh * 1000 + (sw*sh);
			if(sz < spaceMin){
				spaceMin = sz;
				spaceIdx = i;
			}
		}

		if(spaceMin < 5000){
			region.X = spaces_[spaceIdx].X;
			region.Y = spaces_[spaceIdx].Y;

			if(region.Pixels == null){
				region.Pixels = region.Image.GetNativePixels(0, 0, region.Width, region.Height);
			}
			imgAtlas_.SetNativePixels(region.X, region.Y, region.Width, region.Height, region.Pixels);

			// The whole space is consumed even if the image is smaller; its grid entries go
			// because the region is registered in its place below.
			UnregistBSP(spaces_[spaceIdx]);
			spaces_.RemoveAt(spaceIdx);
			f = true;
		} else {
			f = false;
		}

		if(!f){
			// Points are tried lowest first. One is skipped if the image would pass the right or
			// bottom edge, e.g. 32 wide at X 240 in a 256 atlas needs columns up to 271.
			for(int i=0; i<heightMap_.Length; i++){
				HeightPoint pt = heightMap_[i];

				if(atlasWidth <= pt.X + region.Width - 1 || atlasHeight <= pt.Y + region.Height - 1){
					continue;
				}

				// Collects each distinct rectangle from the covered cells; one spanning several
				// cells is kept once.
				int bspNum = 0;
				Rectangle rect = GetBspRect(pt.X, pt.Y, region.Width, region.Height);
				for(int y=rect.top; y<=rect.bottom; y++){
					for(int x=rect.left; x<=rect.right; x++){
						for(int idx=0; idx<bspMap_[y][x].Count; idx++){
							bool alreadyRegist = false;
							for(int k=0; k<bspNum; k++){
								if(bspList_[k] == bspMap_[y][x][idx]){
									alreadyRegist = true;
									break;
								}
							}
							if(alreadyRegist){
								continue;
							}
							if(bspNum >= bspList_.Count){
								bspList_.Add(null);
							}
							bspList_[bspNum] = bspMap_[y][x][idx];
							bspNum ++;
						}
					}
				}

				// check adjacency
				int cx = pt.X - 1;
				// The candidate grows one pixel on every side, so any valid region, freed space or
				// hint within a pixel blocks the point, leaving at least a 1-pixel gap between
				// images.
				int cy = pt.Y - 1;
				int cw = region.Width + 2; // margin
				int ch = region.Height + 2; // margin

				f = true;
				for(int k=0; k<bspNum; k++){
					AtlasRegion r = bspList_[k];
					if(r.Valid || r.Hint){
						if(cx <= r.X + r.Width - 1 && cy <= r.Y + r.Height - 1 && cx + cw - 1 >= r.X && cy + ch - 1 >= r.Y){
							f = false;
							break;
						}
					}
				}
				if(!f){
					continue;
				}

				region.X = pt.X;
				region.Y = pt.Y;

				if(region.Pixels == null){
					region.Pixels = region.Image.GetNativePixels(0, 0, region.Width, region.Height);
				}
				imgAtlas_.SetNativePixels(region.X, region.Y, region.Width, region.Height, region.Pixels);

				// Points under the image rise to one row past its bottom, e.g. 10 tall at Y 0 sets
				// them to 11. Re-sorting by Y*100+X keeps low points first: (X 3, Y 10) has key
				// 1003 and comes before (X 0, Y 11) with key 1100.
				for(int j=0; j<heightMap_.Length; j++){
					if(region.X <= heightMap_[j].X && heightMap_[j].X <= region.X + region.Width - 1){
						heightMap_[j].Set(region.Y + region.Height + 1);
					}
				}
				HeightPoint[] hptArry = heightMap_;
				ArrayUtil.QuickSort(hptArry, (pt1, pt2)=>{
					return pt1.Y * 100 + pt1.X - (pt2.Y * 100 + pt2.X);
				});

				// The first point that fits is taken.
				break;
			}

		} //if(!f)

		// With no usable skyline point, any space big enough is used regardless of its score.
		if(!f && spaceIdx != -1){
			region.X = spaces_[spaceIdx].X;
			region.Y = spaces_[spaceIdx].Y;

			if(region.Pixels == null){
				region.Pixels = region.Image.GetNativePixels(0, 0, region.Width, region.Height);
			}
			imgAtlas_.SetNativePixels(region.X, region.Y, region.Width, region.Height, region.Pixels);

			UnregistBSP(spaces_[spaceIdx]);
			spaces_.RemoveAt(spaceIdx);
			f = true;
		}

		// Once placed, the image's own texture is released since the atlas holds its pixels, and
		// the region enters the grid.
		if(f){
			region.Pixels = null;
			region.Valid = true;
			if(region.Image.image_ != null){
				region.Image.Release();
			}
			RegistBSP(region);
		}

		// アトラス失敗
		if(!f && region.Pixels != null && region.Image.image_ == null){
			// Pixels can only be present here when Compaction captured them, so an image whose
			// texture was released gets a new point-filtered texture instead of losing its
			// contents.
			region.Image.image_ = new Texture2D(region.Width, region.Height, UnityEngine.TextureFormat.ARGB32, false);
			region.Image.SetFilterMode(Image.Filter.Point);
			region.Image.SetNativePixels(0, 0, region.Width, region.Height, region.Pixels);
			region.Pixels = null;
			region.Image.Apply();
		}

		region.Pixels = null;
		// Set even on failure, so Compaction will retry unplaced regions.
		change_ = true;
	}
	internal void RaiseHeightMap()
	{
		// Every point is lifted to the highest row and the array is put back in column order, so
		// the following Pack calls place images below all existing content, left to right.
		int max = 0;
		for(int i=0; i<heightMap_.Length; i++){
			if(heightMap_[i].Y > max){
				max = heightMap_[i].Y;
			}
		}
		for(int i=0; i<heightMap_.Length; i++){
			heightMap_[i].Y = max;
		}
		HeightPoint[] hptArry = heightMap_;
		ArrayUtil.QuickSort(hptArry, (pt1, pt2)=>{
			return pt1.X - pt2.X;
		});
	}

	/// <summary>
	/// One skyline entry: X is a column and Y the first row a new image may start at there, margin
	/// included.
	/// </summary>
	class HeightPoint
	{
		public int X;
		public int Y;

		public HeightPoint(int x, int y)
		{
			Set(x, y);
		}

		public void Set(int x, int y)
		{
			this.X = x;
			this.Y = y;
		}

		public void Set(int y)
		{
			this.Y = y;
		}
	}

	/// <summary>
	/// Holds a placed or pending image, a freed space (Atlas and Image null, Valid true) or a hint
	/// (Image null, Hint true); lists and the grid match regions by reference.
	/// </summary>
	internal class AtlasRegion : IDisposable
	{
		public ImageAtlas Atlas;
		public Image Image;
		public int X;
		public int Y;
		public int Width;
		public int Height;
		public Color[] Pixels;
		public bool Valid;
		public bool Hint;

		internal AtlasRegion(ImageAtlas atlas)
		{
			this.Atlas = atlas;
		}

		internal bool IsValid()
		{
			return this.Valid;
		}

		/// <summary>
		/// Unlinks the image first so no image is left pointing at a disposed region.
		/// </summary>
		public void Dispose()
		{
			if(Image != null){
				Image.atlasRegion_ = null;
			}
			Atlas = null;
			Image = null;
			Pixels = null;
			Valid = false;
			Hint = false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// Adds the region to every cell GetBspRect covers; UnregistBSP removes it from the same cells,
	/// so X, Y, Width and Height must not change while it is registered.
	/// </summary>
	private void RegistBSP(AtlasRegion region)
	{
		Rectangle rect = GetBspRect(region.X, region.Y, region.Width, region.Height);
		for(int y=rect.top; y<=rect.bottom; y++){
			for(int x=rect.left; x<=rect.right; x++){
				bspMap_[y][x].Add(region);
			}
		}
	}
	private void UnregistBSP(AtlasRegion region)
	{
		Rectangle rect = GetBspRect(region.X, region.Y, region.Width, region.Height);
		for(int y=rect.top; y<=rect.bottom; y++){
			for(int x=rect.left; x<=rect.right; x++){
				bspMap_[y][x].Remove(region);
			}
		}
	}

	/// <summary>
	/// Inclusive overlap test; touching edges do not hit, e.g. x1 0 with w1 10 against x2 10 fails
	/// because 0+10-1 = 9 &lt; 10.
	/// </summary>
	private static bool CheckHitRect(int x1, int y1, int w1, int h1, int x2, int y2, int w2, int h2)
	{
		return x1 <= x2 + w2 - 1 && y1 <= y2 + h2 - 1 && x1 + w1 - 1 >= x2 && y1 + h1 - 1 >= y2;
	}
	
	private Rectangle GetBspRect_Result = new Rectangle();
	/// <summary>
	/// Inclusive cell range for the rectangle widened a pixel each way and rounded up on the far
	/// side. For example, x 0 with width 32 gives columns (0-1)/32 = 0 through (0+32+1+31)/32 = 2;
	/// the result is clamped into the grid.
	/// </summary>
	private Rectangle GetBspRect(int x, int y, int width, int height)
	{
		Rectangle rect = GetBspRect_Result;

		rect.left = (x-1) / BSP_WIDTH;
		rect.top = (y-1) / BSP_HEIGHT;
		rect.right = (x+width+1 + BSP_WIDTH-1) / BSP_WIDTH;
		rect.bottom = (y+height+1 + BSP_HEIGHT-1) / BSP_HEIGHT;

		if(rect.left < 0){
			rect.left = 0;
		}
		if(rect.top < 0){
			rect.top = 0;
		}
		if(rect.right >= bspMap_[0].Length){
			rect.right = bspMap_[0].Length - 1;
		}
		if(rect.bottom >= bspMap_.Length){
			rect.bottom = bspMap_.Length - 1;
		}

		return rect;
	}

	/// <summary>
	/// アトラス用イメージの内部情報を取得する
	/// </summary>
	public Image GetImage()
	{
		return imgAtlas_;
	}

	/// <summary>
	/// アトラス情報を取得
	/// </summary>
	public void GetAtlasInfo(out int totalPixels, out int usedPixels, out int fragmentPixels, out int totalImages, out int atlasImages)
	{
		// fragmentPixels sums freed spaces not yet reused; usedPixels and atlasImages count placed
		// regions only, while totalImages counts unplaced ones too.
		totalPixels = imgAtlas_.GetWidth() * imgAtlas_.GetHeight();

		totalImages = regions_.Count;

		fragmentPixels = 0;
		for(int i=0; i<spaces_.Count; i++){
			fragmentPixels += spaces_[i].Width * spaces_[i].Height;
		}

		usedPixels = 0;
		atlasImages = 0;
		foreach(AtlasRegion reg in regions_.Values){
			if(reg.IsValid()){
				usedPixels += reg.Width * reg.Height;
				atlasImages ++;
			}
		}
	}

	/// <summary>
	/// アトラスのヒントを取得する
	/// </summary>
	public string GetHint()
	{
		// Lines: skyline count, one "X,Y" per point in current order, count of named regions, then
		// "name,X,Y,width,height" each, with -1,-1 for unplaced images. Unnamed images are left
		// out because hints are matched by name.
		List<string> buff = new List<string>();

		buff.Add(""+heightMap_.Length);
		foreach(HeightPoint pt in heightMap_){
			buff.Add(""+pt.X + "," + pt.Y);
		}
		{
			List<AtlasRegion> regs = new List<AtlasRegion>();
			foreach(AtlasRegion reg in regions_.Values){
				if(reg.Image.GetName() == null || reg.Image.GetName().Length <= 0){
					if(Config.PRINT){
						Log.Info("GetHint : 名前が設定されてないイメージがあります");
					}
					continue;
				}
				regs.Add(reg);
			}
			buff.Add(""+regs.Count);
			foreach(AtlasRegion reg in regs){
				if(reg.IsValid()){
					buff.Add(reg.Image.GetName() + "," + reg.X + "," + reg.Y + "," + reg.Width + "," + reg.Height);
				} else {
					buff.Add(reg.Image.GetName() + "," + (-1) + "," + (-1) + "," + reg.Width + "," + reg.Height);
				}
			}
		}

		StringBuilder sb = new StringBuilder();
		for(int i=0; i<buff.Count; i++){
			if(i != 0){
				sb.Append("\n");
			}
			sb.Append(buff[i]);
		}
		return sb.ToString();
	}

	/// <summary>
	/// アトラスのヒントを指定する
	/// </summary>
	public void SetHint(string data)
	{
		// Hints are cleared before Reset so it registers none and drops every current region; the
		// new hints then reserve their rectangles and restore the saved skyline.
		hintRegions_.Clear();

		Reset();

		try{
			string[] lines = data.Split('\n');
			int lineIdx = 0;
			int num = int.Parse(lines[lineIdx++]);

			hintHeightMap_ = new HeightPoint[num];
			for(int i=0; i<num; i++){
				string[] strs = lines[lineIdx++].Split(',');
				if(i < hintHeightMap_.Length){
					hintHeightMap_[i] = new HeightPoint(int.Parse(strs[0]), int.Parse(strs[1]));
				}
			}

			num = int.Parse(lines[lineIdx++]);
			for(int i=0; i<num; i++){
				string[] strs = lines[lineIdx++].Split(',');
				// The key leaves out the position so Pack can match by name and size; a repeated
				// key replaces the earlier entry in the dictionary.
				string hint = strs[0] + "," + strs[3] + "," + strs[4];
				AtlasRegion region = new AtlasRegion(this);
				region.Image = null;
				region.X = int.Parse(strs[1]);
				region.Y = int.Parse(strs[2]);
				region.Width = int.Parse(strs[3]);
				region.Height = int.Parse(strs[4]);
				region.Valid = false;
				region.Hint = true;
				hintRegions_[hint] = region;
				if(region.X != -1){
					RegistBSP(region);
				}
			}

			for(int i=0; i<heightMap_.Length && i<hintHeightMap_.Length; i++){
				heightMap_[i].X = hintHeightMap_[i].X;
				heightMap_[i].Y = hintHeightMap_[i].Y;
			}
		}catch(Exception e){
			Log.Info(e);
			hintRegions_.Clear();
		}
	}

	/// <summary>
	/// アトラスのPNGをバイト配列で返す
	/// </summary>
	public byte[] GetPng()
	{
		// Encodes the atlas texture, with whatever freed or cleared areas it holds.
		Texture2D tex = (Texture2D)imgAtlas_.GetImage();
		return tex.EncodeToPNG();
	}

	/// <summary>
	/// アトラスにパッキングしやすいように並び替えを行う
	/// </summary>
	public static Image[] SortForAtlas(Image[] images)
	{
		// Sorts the given array in place and returns it, largest Height*100+Width first. Nulls and
		// images with imageAtlasId_ -1 keep key 0 and sink to the end; equal keys keep their order
		// because only strictly smaller neighbors swap.
		int[] sortValues = new int[images.Length];
		for(int i=0; i<images.Length; i++){
			if(images[i] != null && images[i].imageAtlasId_ != -1){
				sortValues[i] = images[i].GetHeight() * 100 + images[i].GetWidth();
			}
		}

		for(int i=0; i<sortValues.Length-1; i++){
			for(int j=sortValues.Length-1; j>i; j--){
				if(sortValues[j-1] < sortValues[j]){
					Image img = images[j];
					images[j] = images[j-1];
					images[j-1] = img;

					int m = sortValues[j];
					sortValues[j] = sortValues[j-1];
					sortValues[j-1] = m;
				}
			}
		}

		return images;
	}
}
}
