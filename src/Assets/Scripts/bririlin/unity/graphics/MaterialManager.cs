/*
 * Caches drawing materials per image, so each combination of image, generated shader and draw
 * settings shares one material. Entries live in a map from image to string key, with a null image
 * stored under a shared placeholder. The Graphics-based overloads funnel into one method that
 * describes the shader with a shared ShaderBuilder, builds the key and creates the shader and
 * material on a miss. Every lookup there resets an entry's idle counter, which
 * RemoveInvalidMaterials advances on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using bririlin.unity.ui;
using Graphics = bririlin.unity.ui.Graphics;

namespace bririlin.unity.graphics
{
	/// <summary>
	/// マテリアル管理.
	/// </summary>
	public class MaterialManager
	{
		/// <summary>
		/// Created lazily by GetInstance; the constructor is protected.
		/// </summary>
		private static MaterialManager instance_ = null;
		/// <summary>
		/// Stands in for a null image, since Dictionary keys cannot be null.
		/// </summary>
		private static Image empty_ = new Image();

		/// <summary>
		/// The outer key is the image; the inner key is a shader name plus blend, queue or argument
		/// suffixes.
		/// </summary>
		private Dictionary<Image, Dictionary<string, Material>> materlas_ = new Dictionary<Image, Dictionary<string, Material>>();

		protected MaterialManager()
		{
		}

		public static MaterialManager GetInstance()
		{
			if (instance_ == null) {
				instance_ = new MaterialManager();
			}
			return instance_;
		}

		/// <summary>
		/// One builder shared by every call, which Init reinitialises each time, so its state holds
		/// only within a single GetMaterial call.
		/// </summary>
		private static ShaderBuilder GetMaterial_sb = new ShaderBuilder();

		/// <summary>
		/// マテリアル取得.
		/// </summary>
		/// <returns>マテリアル.</returns>
		/// <param name="g">グラフィックス.</param>
		/// <param name="image">イメージ.</param>
		/// <param name="colors">色リスト.</param>
		public Material GetMaterial(Graphics g, Image image, Color[] colors, bool clipRegion = false)
		{
			// Takes the first alpha in [0.01, 0.99) and stops. An alpha below 0.01 is remembered
			// but scanning continues, and all-opaque colors leave 1. Example: alphas {1, 0.005,
			// 0.5} give 0.5, while {0.005, 1} give 0.005.
			float alpha = 1.0f;
			for (int i = 0; i < colors.Length; i++) {
				Color c = colors[i];
				if (c.a < 0.01f) {
					alpha = c.a;
				} else if (c.a < 0.99f) {
					alpha = c.a;
					break;
				}
			}
			return this.GetMaterial(g, image, colors, alpha,
				clipRegion, -1, false, false, false);
		}

		/// <summary>
		/// マテリアル取得.
		/// </summary>
		/// <returns>マテリアル.</returns>
		/// <param name="g">グラフィックス.</param>
		public Material GetMaterial(Graphics g, bool clearDepth, bool clearColor, bool clearStencil)
		{
			return this.GetMaterial(g, null, 1, false, -1,
				clearDepth, clearColor, clearStencil);
		}

		/// <summary>
		/// マテリアル取得.
		/// </summary>
		/// <returns>マテリアル.</returns>
		/// <param name="g">グラフィックス.</param>
		/// <param name="image">イメージ.</param>
		/// <param name="alpha">アルファ値(0 - 1).</param>
		/// <param name="clipRegion">クリップ領域を使用する.</param>
		/// <param name="opaTransOrder">半透明化したときに前後を描き分ける場合.</param>
		public Material GetMaterial(Graphics g, Image image = null, float alpha = 1.0f,
			bool clipRegion = false, int opaTransOrder = -1,
			bool clearDepth = false, bool clearColor = false, bool clearStencil = false)
		{
			return this.GetMaterial(g, image, null, alpha,
				clipRegion, opaTransOrder, clearDepth, clearColor, clearStencil);
		}

		/// <summary>
		/// マテリアル取得.
		/// </summary>
		/// <returns>マテリアル.</returns>
		/// <param name="g">グラフィックス.</param>
		/// <param name="image">イメージ.</param>
		/// <param name="colors">色リスト.</param>
		/// <param name="alpha">アルファ値(0 - 1).</param>
		/// <param name="clipRegion">クリップ領域を使用する.</param>
		/// <param name="opaTransOrder">半透明化したときに前後を描き分ける場合.</param>
		public Material GetMaterial(Graphics g, Image image, Color[] colors, float alpha,
			bool clipRegion, int opaTransOrder,
			bool clearDepth, bool clearColor, bool clearStencil)
		{
			Image img = image == null ? empty_ : image;

			// A figure clip set on the Graphics forces the clip-region variant even if the caller
			// passed false.
			if (g.setFigureClip_) {
				clipRegion = true;
			}

			ShaderBuilder builder = GetMaterial_sb;
			builder.Init(g, image, colors, alpha,
				clipRegion, opaTransOrder,
				clearDepth, clearColor, clearStencil);
			string name = builder.GetName();
			Dictionary<string, Material> map;
			if (!this.materlas_.TryGetValue(img, out map)) {
				this.materlas_[img] = map = new Dictionary<string, Material>();
			}
			string key = name;
			// Additive blending without a clip stores the blend color in the material's properties
			// below, so each blend color needs its own entry.
			if (!clipRegion && g.blendMode_ == BlendMode.Add) {
				Color c = g.blendColor_;
				key = key + ":" + c.ToString();
			}
			int renderQueueOffset = g.GetRenderQueue();
			// Example: an offset of 2 appends ",q+2" and -1 appends ",q-1"; zero adds nothing.
			if (renderQueueOffset != 0) {
				key = key + ",q" + (renderQueueOffset > 0 ? "+" : "") + renderQueueOffset;
			}
			Material mat = null;
			if (!map.TryGetValue(key, out mat)) {
				var shaderManager = ShaderManager.GetInstance();
				// Reuses a shader registered under this name; otherwise the builder generates one
				// and registers it.
				Shader shader = shaderManager.Find(name);
				if (shader == null) {
					shader = builder.ToShader();
					shaderManager.Regist(shader);
				}
				map[key] = mat = new Material(shader, image);
				mat.key_ = key;
				mat.UntiColor = builder.untiColor;
				mat.RenderQueueOffset = renderQueueOffset;
				if (!clipRegion && g.blendMode_ == BlendMode.Add) {
					var m = mat.GetMaterial();
					Color c = g.blendColor_;
					m.SetFloat("_BlendAlpha", c.a);
					m.SetColor("_BlendColor", new Color(c.r, c.g, c.b, 1));
				}
			}
			// Reset on both hit and creation so RemoveInvalidMaterials does not dispose a material
			// still being requested.
			mat.NotAccessFrame = 0;
			return mat;
		}

		/// <summary>
		/// マテリアル取得.
		/// </summary>
		/// <returns>マテリアル.</returns>
		/// <param name="shader">シェーダー.</param>
		/// <param name="image">イメージ.</param>
		/// <param name="args">シェーダーに渡すパラメータのリスト.</param>
		public Material GetMaterial(Shader shader, Image image, params object[] args)
		{
			Image img = image == null ? empty_ : image;

			string name = shader.name;
			Dictionary<string, Material> map;
			if (!this.materlas_.TryGetValue(img, out map)) {
				this.materlas_[img] = map = new Dictionary<string, Material>();
			}
			// Every argument, name or value, is appended through its string form, so arguments
			// with matching text share one material.
			string key = name;
			for (int i = 0; i < args.Length; i++) {
				key += ":" + args[i];
			}
			Material mat = null;
			// On a hit the arguments are not reapplied; they take effect only when the material is
			// created.
			if (map.TryGetValue(key, out mat)) {
				mat.NotAccessFrame = 0;
				return mat;
			}
			var shaderManager = ShaderManager.GetInstance();
			if (!shaderManager.Find(shader.name)) {
				shaderManager.Regist(shader);
			}
			map[key] = mat = new Material(shader, image);
			mat.key_ = key;
			var m = mat.GetMaterial();
			// args is read as name/value pairs, so it must have an even length; values of unlisted
			// types are ignored.
			for (int i = 0; i < args.Length; i += 2) {
				string name0 = (string)args[i];
				object value0 = args[i + 1];
				if (value0 is int) {
					m.SetInt(name0, (int)value0);
				} else if (value0 is float) {
					m.SetFloat(name0, (float)value0);
				} else if (value0 is Color) {
					m.SetColor(name0, (Color)value0);
				} else if (value0 is Vector4) {
					m.SetVector(name0, (Vector4)value0);
				} else if (value0 is Matrix4x4) {
					m.SetMatrix(name0, (Matrix4x4)value0);
				} else if (value0 is Texture) {
					m.SetTexture(name0, (Texture)value0);
				} else if (value0 is Image) {
					m.SetTexture(name0, ((Image)value0).GetImage());
				} else if (value0 is ComputeBuffer) {
					m.SetBuffer(name0, (ComputeBuffer)value0);
				}
			}
			return mat;
		}

		/// <summary>
		/// マテリアル取得.
		/// </summary>
		/// <returns>マテリアル.</returns>
		/// <param name="material">Unityマテリアル.</param>
		/// <param name="image">イメージ.</param>
		public Material GetMaterial(Material material, Image image)
		{
			Image img = image == null ? empty_ : image;
			Dictionary<string, Material> map;
			if (!this.materlas_.TryGetValue(img, out map)) {
				this.materlas_[img] = map = new Dictionary<string, Material>();
			}
			Material cached;
			// Looked up under the source material's key, so each image gets its own copy.
			if (map.TryGetValue(material.key_, out cached)) {
				cached.NotAccessFrame = 0;
				return cached;
			}
			var m = new Material(material.GetMaterial(), image);
			map[material.key_] = m;
			m.RenderQueueOffset = material.RenderQueueOffset;
			return m;
		}

		/// <summary>
		/// マテリアルの無効化.
		/// </summary>
		public void RemoveInvalidMaterials()
		{
			int n = IApplication.GetCurrentApp().GetTotalFrames();
			List<Image> removeKeyList = null;
			// Whole images are collected in removeKeyList and removed after the loop, because the
			// dictionary cannot change while it is enumerated.
			foreach (Image key in this.materlas_.Keys) {
				if (key != null && key != empty_ && key.IsDisposed) {
					var map = this.materlas_[key];
					foreach (var p in map) {
						p.Value.Dispose();
					}
					if (removeKeyList == null) {
						removeKeyList = new List<Image>();
					}
					removeKeyList.Add(key);
				} else {
					var map = this.materlas_[key];
					string removeKey = null;
					foreach (var p in map) {
						p.Value.NotAccessFrame++;
						// A material is disposed after more than 50 calls without access, or at
						// 500 or more when UntiColor is set. The break leaves the enumeration
						// before the map is modified, so at most one material per image goes per
						// call.
						if (p.Value.NotAccessFrame > 50) {
							bool dispose = true;
							if (p.Value.UntiColor && p.Value.NotAccessFrame < 500) {
								dispose = false;
							}
							if (dispose) {
								p.Value.Dispose();
								removeKey = p.Key;
								break;
							}
						}
					}
					if (removeKey != null) {
						map.Remove(removeKey);
					}
				}
			}
			if (removeKeyList != null) {
				foreach (Image key in removeKeyList) {
					this.materlas_.Remove(key);
				}
			}
		}

		public void Clear()
		{
			// Disposes every cached material, including those under the placeholder, then empties
			// the cache.
			foreach (Image key in this.materlas_.Keys) {
				var map = this.materlas_[key];
				foreach (var p in map) {
					p.Value.Dispose();
				}
			}
			this.materlas_.Clear();
		}
	}
}
