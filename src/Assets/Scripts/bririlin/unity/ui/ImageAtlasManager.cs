/*
 * Keeps one lazily created instance holding a list of ImageAtlas slots, where the index is the
 * atlas id and a null slot means that id has no atlas. Creating, disposing and compacting atlases,
 * and moving single images into or out of them, is done in lambdas handed to
 * IApplication.GetCurrentApp().RunOnUiThread. The batch ImageToAtlas sorts images and places each
 * one through Image.SetImageAtlasId. Images that come back Over are retried after RaiseHeightMap,
 * then spill into the following ids up to a maximum count. SavePng writes each non-empty atlas as
 * a png, its hint text and a list of images whose region is not valid. When enable_ is false,
 * CreateImageAtlas and Compaction return at once.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace bririlin.unity.ui
{
	using Config = bririlin.common.cfg.Config;
	using Storage = bririlin.unity.io.Storage;
	using Log = bririlin.unity.util.Log;

	public class ImageAtlasManager : IDisposable
	{
		/// <summary>
		/// Created on the first GetInstance call and returned by every later one.
		/// </summary>
		private static ImageAtlasManager instance_ = null;

		/// <summary>
		/// Slots are nulled but never removed, so an id keeps pointing at the same index after
		/// disposal.
		/// </summary>
		private List<ImageAtlas> imageAtlas_ = new List<ImageAtlas>();

		/// <summary>
		/// Set through SetEnable; when false, CreateImageAtlas and Compaction do nothing.
		/// </summary>
		internal bool enable_ = true;

		private ImageAtlasManager()
		{
			return;
		}

		public static ImageAtlasManager GetInstance()
		{
			if(instance_ == null)
			{
				instance_ = new ImageAtlasManager();
			}
			return instance_;
		}

		public void Dispose()
		{
			IApplication.GetCurrentApp().RunOnUiThread(() => {
				// Walks the slots backward, disposing each atlas and nulling its slot while
				// keeping Count, so later CreateImageAtlas calls refill the same ids.
				for(int ii=imageAtlas_.Count-1; ii >= 0; ii--)
				{
					if(imageAtlas_[ii] != null)
					{
						imageAtlas_[ii].Dispose();
					}
					imageAtlas_[ii] = null;
				}
			}, true);
			return;
		}

		public void Dispose(int id)
		{
			IApplication.GetCurrentApp().RunOnUiThread(() => {
				// Ids outside the list are ignored.
				if(id<0 || id >= imageAtlas_.Count)
				{
					return;
				}
				if(imageAtlas_[id] != null)
				{
					imageAtlas_[id].Dispose();
					imageAtlas_[id] = null;
				}
			}, true);
			return;
		}

		public void CreateImageAtlas(int id, int width=512, int height=512, Image.Format format=Image.Format.ARGB32, Image.Filter filterMode=Image.Filter.Default)
		{
			if(enable_ == false)
			{
				return;
			}
			// Pads with null slots before the deferred work so imageAtlas_[id] exists inside the
			// lambda; id must not be negative. E.g. with Count 1 and id 3, slots 1, 2 and 3 are
			// added.
			while(id >= imageAtlas_.Count)
			{
				imageAtlas_.Add(null);
			}

			IApplication.GetCurrentApp().RunOnUiThread(() => {
				if(format==Image.Format.Default)
				{
					format=Image.Format.ARGB32;
				}
				if(filterMode==Image.Filter.Default)
				{
					filterMode=Image.DEFAULT_FILTER;
				}

				// An existing atlas first hands its images back through AtlasToImages. If width,
				// height and format all match, it is Reset and its texture reused with the new
				// filter; otherwise it is disposed and rebuilt. E.g. a 512x512 atlas asked for
				// 1024x1024 is rebuilt.
				if(imageAtlas_[id] != null)
				{
					Image current = imageAtlas_[id].GetImage();
					imageAtlas_[id].AtlasToImages();
					if(current.GetWidth()==width && current.GetHeight()==height && current.format_==format)
					{
						imageAtlas_[id].Reset();
						current.SetFilterMode(filterMode);
					}
					else
					{
						imageAtlas_[id].Dispose();
						imageAtlas_[id] = null;
					}
				}
				if(imageAtlas_[id] == null)
				{
					imageAtlas_[id] = ImageAtlas.CreateImageAtlas(id, width, height, format, filterMode);
				}
			}, true);
		}

		public void Compaction(int id=-1)
		{
			if(enable_ == false)
			{
				return;
			}
			IApplication.GetCurrentApp().RunOnUiThread(() => {
				// -1 compacts every atlas; any other id indexes the list directly, so it must be
				// in range.
				if(id == -1)
				{
					for(int ii=0; ii < imageAtlas_.Count; ii++)
					{
						if(imageAtlas_[ii] != null)
						{
							imageAtlas_[ii].Compaction();
						}
					}
				}
				else if(imageAtlas_[id] != null)
				{
					imageAtlas_[id].Compaction();
				}
			}, true);
		}

		public int GetAtlasCount()
		{
			return imageAtlas_.Count;
		}

		public ImageAtlas GetAtlas(int id)
		{
			return imageAtlas_[id];
		}

		internal Image.Result ImageToAtlas(int id, Image image)
		{
			return (Image.Result) IApplication.GetCurrentApp().RunOnUiThread(
				(IApplication.UIMethod)(() => {
					try
					{
						// A missing atlas is first made at the default 512x512 ARGB32.
						if(id >= imageAtlas_.Count || imageAtlas_[id] == null)
						{
							CreateImageAtlas(id);
						}
						ImageAtlas.AtlasRegion region = imageAtlas_[id].ImageToAtlas(image);
						if(region == null)
						{
							return Image.Result.Failure;
						}
						// A region carrying Hint counts as Success even when not valid; any other
						// invalid region gives Over, which the batch ImageToAtlas retries.
						if(region.Hint)
						{
							return Image.Result.Success;
						}
						else if(region.IsValid() == false)
						{
							return Image.Result.Over;
						}
						return Image.Result.Success;
					}
					catch(Exception e)
					{
						// Any exception becomes Failure and is logged only when Config.PRINT is
						// set.
						if(Config.PRINT) {
							Log.Info(e);
						}
						return Image.Result.Failure;
					}
				}), true);
		}

		internal void AtlasToImage(Image image)
		{
			IApplication.GetCurrentApp().RunOnUiThread(() => {
				if(image.atlasRegion_ != null)
				{
					// When image_ is null, the atlas's AtlasToImage is called; otherwise the image
					// is only taken out with RemoveAtlas.
					if(object.ReferenceEquals(image.image_, null))
					{
						image.atlasRegion_.Atlas.AtlasToImage(image);
					}
					else
					{
						image.atlasRegion_.Atlas.RemoveAtlas(image);
					}
				}
			}, true);
		}

		internal void RemoveAtlas(Image image)
		{
			IApplication.GetCurrentApp().RunOnUiThread(() => {
				if(image.atlasRegion_ == null)
				{
					return;
				}
				image.atlasRegion_.Atlas.RemoveAtlas(image);
			}, true);
		}

		public void SetEnable(bool enable)
		{
			enable_ = enable;
		}

		public void SavePng()
		{
			// Deletes the "atlas/" path and writes it with null data before writing any atlas
			// files.
			Storage.Delete(1, "atlas/");
			Storage.Write(1, false, "atlas/", null);
			foreach(ImageAtlas atlas in imageAtlas_)
			{
				// Null atlases and atlases with no regions write nothing.
				if(atlas == null || atlas.regions_.Count <= 0)
				{
					continue;
				}
				string name = "atlas/" + atlas.GetImage().GetName();
				Storage.Write(1, false, name+".png", atlas.GetPng());
				Storage.Write(1, false, name+".txt", Encoding.UTF8.GetBytes(atlas.GetHint()));
				string over = string.Empty;
				// Names of images whose region has Valid false go one per line into name_over.txt,
				// which is written only when at least one exists.
				foreach(ImageAtlas.AtlasRegion ar in atlas.regions_.Values)
				{
					if(ar != null && ar.Valid == false)
					{
						if(over.Length > 0)
						{
							over += "\n";
						}
						over += ar.Image.GetName();
					}
				}
				if(over.Length > 0)
				{
					Storage.Write(1, false, name+"_over.txt", Encoding.UTF8.GetBytes(over));
				}
			}
		}


		public void ImageToAtlas(int id, int size, Image[] images, string hint=null)
		{
			// Single-atlas form, with max set to 1.
			this.ImageToAtlas(id, 1, size, images, hint);
		}

		public void ImageToAtlas(int id, int max, int size, Image[] images, string hint=null)
		{
			if(size <= 0)
			{
				size = 512;
			}
			// Last id images may spill into; e.g. id 2 with max 3 allows atlases 2, 3 and 4.
			int end = id + max - 1;
			CheckAtlas(id, size);
			if(hint != null)
			{
				GetAtlas(id).SetHint(hint);
			}

			List<Image> list = new List<Image>();
			// Each image is first tried in the starting atlas, in SortForAtlas order; those
			// answering Over are kept for retry.
			foreach(Image image in ImageAtlas.SortForAtlas(images))
			{
				if(image == null) {
					continue;
				}
				Image.Result ret = image.SetImageAtlasId(id);
				if(ret == Image.Result.Over)
				{
					list.Add(image);
				}
			}
			// For each atlas, over 1 means RaiseHeightMap and then a retry. If images are still
			// left, the next id is made current with over 0 and tried once without raising, after
			// which over goes back to 1. With max 1, the loop stops after one raised retry, and
			// images still Over stay unplaced.
			for(int over=1; list.Count > 0; )
			{
				if(over == 1)
				{
					GetAtlas(id).RaiseHeightMap();
				}
				List<Image> retry = list;
				list = new List<Image>();
				foreach(Image image in retry)
				{
					Image.Result ret = image.SetImageAtlasId(id);
					if(ret == Image.Result.Over)
					{
						list.Add(image);
					}
				}
				if(list.Count <= 0) {
					break;
				}
				if(over == 0) {
					over = 1;
				}
				else if(over == 1) {
					id++;
					if(id > end) {
						break;
					}
					CheckAtlas(id, size);
					over = 0;
				}
			}
		}

		private void CheckAtlas(int id, int size)
		{
			// Recreates when the slot is missing or the atlas is not size by size, but format is
			// not compared. A size of 0 or less skips the size check and creates at 512;
			// CreateImageAtlas then decides whether to reuse or rebuild.
			bool recreate = false;
			if(id >= imageAtlas_.Count || imageAtlas_[id] == null)
			{
					recreate = true;
			}
			else if(size > 0)
			{
				ImageAtlas atlas = imageAtlas_[id];
				Image image = atlas.GetImage();
				if(image.GetWidth() != size || image.GetHeight() != size)
				{
						recreate = true;
				}
			}
			if(recreate == true)
			{
				if(size <= 0)
				{
					size = 512;
				}
				CreateImageAtlas(id, size, size);
			}
		}
	}
}
