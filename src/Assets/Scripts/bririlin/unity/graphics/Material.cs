/*
 * Wraps a Unity material built from a shader and an optional image. The Unity material is created
 * lazily by GetMaterial, or copied up front when built from an existing material. The render queue
 * is the shader's queue plus an offset and is recomputed whenever the offset is set. Dispose
 * destroys the Unity material; a later GetMaterial call creates a fresh one from the shader.
 */
using UnityEngine;
using bririlin.unity.ui;

namespace bririlin.unity.graphics
{
	/// <summary>
	/// マテリアル.
	/// </summary>
	public class Material : System.IDisposable
	{
		private Shader shader_;
		private Image image_;

		private global::UnityEngine.Material material_;
		private int hashCode_;

		internal string key_;
		internal int NotAccessFrame;
		internal bool UntiColor = false;

		private int renderQueueOffset_;
		private int renderQueue_;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="shader">シェーダー.</param>
		/// <param name="image">イメージ.</param>
		public Material(Shader shader, Image image = null)
		{
			this.shader_ = shader;
			this.image_ = image;
			this.key_ = this.shader_.name;
			// Assigning through the property rather than the field makes the setter compute
			// renderQueue_ from the shader.
			this.RenderQueueOffset = 0;
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="material">Unityマテリアル.</param>
		/// <param name="image">イメージ.</param>
		public Material(global::UnityEngine.Material material, Image image = null)
		{
			this.shader_ = material.shader;
			this.image_ = image;
			this.key_ = this.shader_.name;
			this.RenderQueueOffset = 0;
			// The copy is what this wrapper owns, so Dispose destroys it and leaves the caller's
			// material alone.
			this.material_ = new global::UnityEngine.Material(material);
			if (this.image_ != null) {
				this.material_.mainTexture = this.image_.GetImage();
			}
		}

		internal int RenderQueueOffset {
			get {
				return this.renderQueueOffset_;
			}
			set {
				this.renderQueueOffset_ = value;
				// For example, shader queue 3000 with offset 5 gives 3005. The shader's queue is
				// read only here, when the offset is set.
				this.renderQueue_ = this.shader_.renderQueue + this.renderQueueOffset_;
			}
		}

		internal int RenderQueue {
			get {
				return this.renderQueue_;
			}
		}

		public bool IsDisposed {
			get {
				// This is also true before the first GetMaterial call when the shader constructor
				// was used.
				return this.material_ == null;
			}
		}

		/// <summary>
		/// シェーダー取得.
		/// </summary>
		/// <returns>シェーダー.</returns>
		public global::UnityEngine.Shader GetShader()
		{
			return this.shader_;
		}

		/// <summary>
		/// イメージ取得.
		/// </summary>
		/// <returns>イメージ.</returns>
		public Image GetImage()
		{
			return this.image_;
		}

		/// <summary>
		/// マテリアル取得.
		/// </summary>
		/// <returns>Unityマテリアル.</returns>
		public global::UnityEngine.Material GetMaterial()
		{
			if (this.material_ == null) {
				this.material_ = new global::UnityEngine.Material(this.shader_);
			}
			// The texture is reassigned on every call, so the material picks up the image's
			// current texture.
			if (this.image_ != null) {
				this.material_.mainTexture = this.image_.GetImage();
			}
			return this.material_;
		}

		/// <summary>
		/// 有効化.
		/// </summary>
		/// <returns>無効かどうか.</returns>
		/// <param name="pass">パス番号.</param>
		public bool SetPass(int pass)
		{
			var mat = this.GetMaterial();
			return mat.SetPass(0);
		}

		public override bool Equals (object obj)
		{
			return ReferenceEquals(this, obj);
		}
		
		public override int GetHashCode ()
		{
			return this.hashCode_;
		}

		/// <summary>
		/// 破棄.
		/// </summary>
		public void Dispose()
		{
			GameObject.Destroy(this.material_);
			this.material_ = null;
		}
	}
}
