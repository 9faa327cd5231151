/*
 * Keeps one lazily created shared instance that caches shaders by name; Find serves cached entries
 * first, otherwise asks Shader.Find and stores any hit through Regist.
 */
using System.Collections.Generic;
using UnityEngine;

namespace bririlin.unity.graphics
{
	/// <summary>
	/// シェーダー管理用
	/// </summary>
	public class ShaderManager
	{
		static ShaderManager instance_;

		Dictionary<string, Shader> shaders_ = new Dictionary<string, Shader>();

		protected ShaderManager(){

		}

		/// <summary>
		/// インスタンスを返す。未生成なら生成する
		/// </summary>
		/// <returns>返り値はインスタンスを返す</returns>
		public static ShaderManager GetInstance()
		{
			if( instance_ == null )
				instance_ = new ShaderManager();
			return instance_;
		}

		public Shader Find(string name)
		{
			Shader s = null;
			if(shaders_.TryGetValue(name, out s))
			{
				return s;
			}
			s = Shader.Find(name);
			// A null result is not cached, so a missing name repeats the engine search on each
			// call.
			if(s != null)
			{
				Regist(s);
			}
			return s;
		}

		public void Regist(Shader shader)
		{
			// Keyed by the shader's own name, so a later shader with that name replaces the
			// earlier entry.
			shaders_[shader.name] = shader;
		}
	}
}
