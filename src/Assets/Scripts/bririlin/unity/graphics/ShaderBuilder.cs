/*
 * Turns a Graphics drawing state into a fixed-function Unity shader. Init reads the Graphics
 * object, optional image, vertex colors and alpha into the public flags. GetNameId packs those
 * flags into a NAMEBIT_ bit set, and that bit set alone drives GetName (a cached "Bririlin/..."
 * name) and GetCode (ShaderLab source filled in from string templates). ToShader compiles that
 * source at runtime, and Equals/GetHashCode compare builders by the name. OutputShaders walks a
 * tree of flag alternatives built from the nested Node class and writes the source of each
 * combination to persistent storage.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using bririlin.unity.ui;
using bririlin.unity.io;
using bririlin.unity.util;
using Graphics = bririlin.unity.ui.Graphics;

namespace bririlin.unity.graphics
{
	public class ShaderBuilder
	{
		/// <summary>
		/// Bits of the id built by GetNameId and decoded by GetName and GetCode; INDEX0 to INDEX2
		/// select the ADD or SUB blend variant.
		/// </summary>
		const int NAMEBIT_GUI					= 0x00001	;
		const int NAMEBIT_SETCLIP				= 0x00002	;
		const int NAMEBIT_USECLIP				= 0x00004	;
		const int NAMEBIT_MASKMODE				= 0x00008	;
		const int NAMEBIT_TEXTURE				= 0x00010	;
		const int NAMEBIT_BLEND					= 0x00020	;
		const int NAMEBIT_ADD					= 0x00040	;
		const int NAMEBIT_SUB					= 0x00080	;
		const int NAMEBIT_OPAQUE				= 0x00100	;
		const int NAMEBIT_TRANSPARENT			= 0x00200	;
		const int NAMEBIT_ALPHATEST				= 0x00400	;
		const int NAMEBIT_OPATRANS1				= 0x00800	;
		const int NAMEBIT_OPATRANS2				= 0x01000	;
		const int NAMEBIT_INDEX0				= 0x02000	;
		const int NAMEBIT_INDEX1				= 0x04000	;
		const int NAMEBIT_INDEX2				= 0x08000	;
		const int NAMEBIT_UNTICOLOR				= 0x10000	;
		const int NAMEBIT_CLEAR_COLOR			= 0x20000	;
		const int NAMEBIT_CLEAR_DEPTH			= 0x40000	;
		const int NAMEBIT_CLEAR_STENCIL			= 0x80000	;
		/// <summary>
		/// OR of the three CLEAR_ bits (0x20000 | 0x40000 | 0x80000 = 0xE0000), used to test
		/// whether any clear is requested.
		/// </summary>
		const int NAMEBIT_CLEAR					= 0xE0000	;

		//attributes
		public bool setClip		;
		/// <summary>
		/// Copied from g.clipEnable_; in GetCode it becomes a stencil test that lets drawing land
		/// only where the stencil is nonzero.
		/// </summary>
		public bool useClip		;
		/// <summary>
		/// True only while a figure clip is being set in mask mode; the clip shape then writes
		/// stencil 0 and erases the area instead of adding to it.
		/// </summary>
		public bool maskMode	;
		public bool useTexture	;
		public bool useBlendColor;
		/// <summary>
		/// Operator and ratios as read from Graphics, except that Init rewrites ADD with src &gt;=
		/// 255 and dst 0 to BRIRILIN_NORMAL.
		/// </summary>
		public int renderOperator;
		public int renderSrcAlpha;
		public int renderDstAlpha;
		public bool isGUI		;
		/// <summary>
		/// Image alpha class that selects opaque, alpha-test or transparent output; stays -1 when
		/// there is no image and nothing overrides it.
		/// </summary>
		public int alphaType	;
		public int opaTransOrder;
		/// <summary>
		/// When set, the shader skips vertex colors and outputs the plain texture.
		/// </summary>
		public bool untiColor	;
		public bool clearDepth	;
		public bool clearColor	;
		public bool clearStencil;

		public ShaderBuilder(){}

		//build funcs
		static Dictionary<int, string> nameCache_ = new Dictionary<int, string>();

		/// <summary>
		/// Forwards with no vertex colors, so the per-color check that can clear untiColor is
		/// skipped.
		/// </summary>
		public void Init(Graphics g, Image img = null, float alpha = 1
			, bool clipRegion = false
			, int opaTransOrder = -1
			, bool clearDepth = false 
			, bool clearColor = false
			, bool clearStencil = false)
		{
			Init(g, img, null
				, alpha	, clipRegion, opaTransOrder
				, clearDepth, clearColor, clearStencil);
		}
		/// <summary>
		/// Must run before GetNameId, GetName, GetCode or ToShader, which read only the fields set
		/// here.
		/// </summary>
		public void Init(Graphics g, Image img, Color[] colors
			, float alpha = 1, bool clipRegion = false
			, int opaTransOrder = -1
			, bool clearDepth = false 
			, bool clearColor = false
			, bool clearStencil = false)
		{
			// An active figure clip forces the clip-writing path whatever the caller passed.
			if(g.setFigureClip_ == true)
			{
				clipRegion = true;
			}

			useTexture = (img != null);
			renderOperator = g.renderOperator_;
			renderSrcAlpha = g.renderSrcRatio_;
			renderDstAlpha = g.renderDstRatio_;
			isGUI = g.IsRenderGUIMode();
			// The rewritten operator also feeds the untiColor and alphaType decisions below.
			if(renderOperator == Graphics.ADD)
			{
				//加算255%バグ回避の為、ブレンドモードを通常にする。backgroundのフリーズ対策
				if(renderSrcAlpha >= 255 && renderDstAlpha == 0)
				{
					renderOperator = Graphics.BRIRILIN_NORMAL;
				}
			}
			// The blend color applies only to normal drawing, never to a pass that writes the
			// clip.
			useBlendColor = (!clipRegion && g.blendMode_ == Graphics.BLEND_COLOR);
			setClip = clipRegion;
			useClip = g.clipEnable_;
			maskMode = (setClip && g.setFigureClip_ && g.isFigureClipMask_);
			// Every condition must hold; the vertex colors' alpha channels are not checked
			// afterwards.
			untiColor = ((!setClip && img != null && alpha >= 0.99f && renderOperator == Graphics.BRIRILIN_NORMAL
						&& renderSrcAlpha >= 0xff && g.blendMode_ == Graphics.BLEND_NORMAL));

			//カラーが1未満なら最適化オプションを外す
			if(untiColor && colors != null)
			{
				// One vertex such as (1, 1, 0.5) is enough to keep vertex colors in the shader.
				foreach(var c in colors)
				{
					if(c.r < 1 || c.g < 1 || c.b < 1)
					{
						untiColor = false;
						break;
					}
				}
			}

			this.clearColor = clearColor;
			this.clearDepth = clearDepth;
			this.clearStencil = clearStencil;

			alphaType = -1;

			if(img != null)
			{
				alphaType = img.GetAlphaType();
			}

			// The steps below run in order and later ones win: an ALPHA_NORMAL image forced to
			// ALPHA_TCOLOR by OPAQUE order still ends as ALPHA_TRANSLUCENT when alpha is 0.5.
			this.opaTransOrder = opaTransOrder;
			if(opaTransOrder == Graphics.StageData.OPAQUE)
			{
				alphaType = Image.ALPHA_TCOLOR;
			}
			else if(opaTransOrder == Graphics.StageData.TRANS)
			{
				alphaType = Image.ALPHA_TRANSLUCENT;
			}

			// ADD and SUB are always translucent, so their non-GUI ids always carry
			// NAMEBIT_TRANSPARENT.
			if(renderOperator != Graphics.BRIRILIN_NORMAL)
			{
				alphaType = Image.ALPHA_TRANSLUCENT;
			}

			// Below 0.01, only ALPHA_NORMAL changes, to ALPHA_TCOLOR; from 0.01 to 0.99, any type
			// becomes ALPHA_TRANSLUCENT; above 0.99, the type stays as it is.
			if(alpha < 0.01f)
			{
				if(alphaType == Image.ALPHA_NORMAL)
				{
					alphaType = Image.ALPHA_TCOLOR;
				}
			}
			else if(alpha <= 0.99f)
			{
				if(alphaType != Image.ALPHA_TRANSLUCENT)
				{
					alphaType = Image.ALPHA_TRANSLUCENT;
				}
			}
		}
		
		/// <summary>
		/// Compiles a new shader from the generated source on every call.
		/// </summary>
		public Shader ToShader()
		{
			if(bririlin.common.cfg.Config.PRINT)
			{
				Log.Info("ｼｪｰﾀﾞｰのﾗﾝﾀｲﾑ生成:" + GetName());
			}
			// The temporary material exists only to compile the source; its shader is kept after
			// the material is destroyed.
			var mat = new UnityEngine.Material(GetCode());
			var s = mat.shader;
			UnityEngine.Object.Destroy(mat);
			return s;
		}
		public string GetCode()
		{
			return GetCode(GetNameId());
		}

		/// <summary>
		/// Builds ShaderLab text from a bit set through one of three templates: clear, clip
		/// writing, or normal drawing. Each branch sets the fragment strings, and the shared
		/// Replace calls at the end fill the placeholders; placeholders a template lacks are simply
		/// not found.
		/// </summary>
		static string GetCode(int nameId)
		{
			string template = null;
			string name		= GetName(nameId);
			string clip		= "";
			string alpha    = "";
			string tex	    = "";
			// Defaults that GUI ids keep, because only non-GUI ids change depth, queue and render
			// type below.
			string depth	= "ZWrite Off";
			string bind		= "";
			string queue    = "Geometry";
			string tag_render = "Opaque";
			string prop_blend = "";
			string prop_color = "";
			string blend	= "";
			int boost = 0;

			//クリア
			if((nameId & NAMEBIT_CLEAR) != 0)
			{
				//クリア指定
				string colorMask = "";
				string depth_ = "ZWrite Off";
				string stencil = "";
				// The clear pass uses ZTest Always to cover everything; color writes are masked
				// out unless color is cleared, depth is written only for a depth clear, and the
				// stencil is reset to 0 only for a stencil clear.
				if((nameId & NAMEBIT_CLEAR_COLOR) == 0)
				{
					colorMask = "ColorMask 0";
				}
				if((nameId & NAMEBIT_CLEAR_DEPTH) != 0)
				{
					depth_ = "ZWrite On";
				}
				if((nameId & NAMEBIT_CLEAR_STENCIL) != 0)
				{
					stencil = "Stencil { Ref 0 Comp always Pass replace }";
				}

				depth = depth_;

				bind += @"
				BindChannels {
					Bind 'vertex', vertex
					Bind 'color', color
				}";

				template = @"
				Shader '<name>' {
			        SubShader {
			            Tags {'Queue'='Geometry' 'IgnoreProjector'='True' 'RenderType'='Opaque'}
                        Pass {
                            Lighting Off <depth> Cull Off ZTest Always
			                <colorMask>
                            <bind>
			                <stencil>
                        }
			        }
			    }";

				template = template.Replace("<colorMask>", colorMask);
				template = template.Replace("<stencil>", stencil);
			}
			else if((nameId & NAMEBIT_SETCLIP) != 0)
			{
				// Clip shapes write 1 into the stencil, or 0 in mask mode, which clears an area
				// back to hidden.
				string stencilRef = "1";
				if((nameId & NAMEBIT_MASKMODE) != 0)
				{
					//非表示にする
					stencilRef = "0";
				}
				// Blend Zero One leaves the color buffer unchanged, and the alpha test drops
				// pixels below 0.01, so only visible texture pixels write the stencil.
				template = @"
				Shader '<name>' {
			        Properties {
			            _MainTex ('Base (RGB)', 2D)  = 'white' {}
			        }
			        SubShader {
			            Tags {'Queue'='Transparent' 'IgnoreProjector'='True' 'RenderType'='Transparent'}
                        Pass {
                            Lighting Off ZWrite Off Cull Off
                            Blend Zero One
                            AlphaTest GEqual 0.01
                            Stencil { Ref <stencil> Comp always Pass replace }
                            <tex>
                        }
			        }
			    }";
				if((nameId & NAMEBIT_TEXTURE) != 0)
				{
					tex = "SetTexture [_MainTex] { combine texture }";
				}

				template = template.Replace("<stencil>", stencilRef);
			}
			else
			{
					// Ref 0 NotEqual passes only where the stencil is nonzero, meaning inside
					// areas that clip passes wrote with 1.
					if((nameId & NAMEBIT_USECLIP) != 0)
					{
						clip = "Stencil { Ref 0 Comp NotEqual }";
					}
					// The bindings are left out only for UNTICOLOR, whose single texture stage
					// does not use the vertex color.
					if((nameId & NAMEBIT_UNTICOLOR) == 0)
					{
						bind += @"
						BindChannels {
							Bind 'vertex', vertex
							Bind 'texcoord', texcoord
							Bind 'color', color
						}";
					}

					if((nameId & NAMEBIT_GUI) == 0)
					{
						// TRANSPARENT skips depth writes and sorts in the Transparent queue;
						// ALPHATEST writes depth and discards pixels below 0.01; all other non-GUI
						// ids draw as opaque geometry.
						if((nameId & NAMEBIT_TRANSPARENT) != 0)
						{
							alpha = "";
							depth = "ZWrite Off";
							queue = "Transparent";
							tag_render = "Transparent";
						}
						else if((nameId & NAMEBIT_ALPHATEST) != 0)
						{
							depth = "ZWrite On";
							alpha = "AlphaTest GEqual 0.01";
							queue = "AlphaTest";
							tag_render = "TransparentCutout";
						}
						else
						{
							depth = "ZWrite On";
							queue = "Geometry";
							tag_render = "Opaque";
						}
						if((nameId & NAMEBIT_INDEX2) != 0)
						{
							boost -= 1;
						}

						// These order bits replace any alpha test set above: OPATRANS1 keeps only
						// pixels with alpha above 0.99, and OPATRANS2 keeps only those at or below
						// it.
						if((nameId & NAMEBIT_OPATRANS1) != 0)
						{
							alpha = "AlphaTest Greater 0.99";
						}else
						if((nameId & NAMEBIT_OPATRANS2) != 0)
						{
							alpha = "AlphaTest LEqual  0.99";
						}
					}

					if((nameId & NAMEBIT_TEXTURE) != 0)
					{
						// Without a texture, no SetTexture stage is emitted, so the output color
						// comes from the vertex color alone.
						if((nameId & NAMEBIT_BLEND) == 0)
						{
							if((nameId & NAMEBIT_UNTICOLOR) == 0)
							{
								tex = "SetTexture [_MainTex] { combine texture * primary }";
							}
							else
							{
								tex = "SetTexture [_MainTex] { combine texture }";
							}
						}
						else
						{
							// The three stages tint by _BlendColor using the texture's alpha, lerp
							// between that tint and the plain texture by _BlendAlpha, then
							// multiply by the vertex color.
							prop_blend = @"
							_BlendColor ('BlendColor', Color) = (1,1,1,1)
							_BlendAlpha ('BlendAlpha', Range(0,1)) = 1
							";

							tex = @"
							SetTexture [_MainTex] {
								ConstantColor [_BlendColor]
								combine constant * texture alpha
							}

							SetTexture [_MainTex] {
								ConstantColor (1,1,1,[_BlendAlpha])
								combine previous lerp(constant) texture
							}

							SetTexture [_MainTex] {
								combine previous * primary
							}
							";
						}
					}
					// INDEX0 is ordinary alpha blending, INDEX1 adds source times alpha, and
					// INDEX2 only darkens the destination by the source alpha; SUB uses RevSub to
					// subtract the source from the destination.
					if((nameId & NAMEBIT_ADD) != 0)
					{
						if((nameId & NAMEBIT_INDEX0) != 0)
						{
							blend = "Blend SrcAlpha OneMinusSrcAlpha, One OneMinusSrcAlpha";
						}else
						if((nameId & NAMEBIT_INDEX1) != 0)
						{
							blend = "Blend SrcAlpha One";
						}else
						if((nameId & NAMEBIT_INDEX2) != 0)
						{
							blend = "Blend Zero OneMinusSrcAlpha, One OneMinusSrcAlpha";
						}
					}
					else if((nameId & NAMEBIT_SUB) != 0)
					{
						if((nameId & NAMEBIT_INDEX0) != 0)
						{
							blend = "Blend SrcAlpha One, One OneMinusSrcAlpha BlendOp RevSub";
						}else
						if((nameId & NAMEBIT_INDEX1) != 0)
						{
							blend = "Blend SrcAlpha One BlendOp RevSub";
						}else
						if((nameId & NAMEBIT_INDEX2) != 0)
						{
							blend = "Blend Zero OneMinusSrcAlpha, One OneMinusSrcAlpha";
						}
					}
					else if((nameId & NAMEBIT_OPAQUE) != 0 )
					{
						blend = "Blend Off";
					}
					else
					{
						blend = "Blend SrcAlpha OneMinusSrcAlpha, One OneMinusSrcAlpha";
					}

					// The number carries its own minus sign: a boost of -1 on a Transparent id
					// gives the queue "Transparent-1".
					if(boost != 0)
					{
						queue = queue + (boost <= 0 ? "" : "+") + boost;
					}

					template = @"
					Shader '<name>' {
				        Properties {
				            _MainTex ('Base (RGB)', 2D)  = 'white' {}
                        <prop_color>
                        <prop_blend>
				        }
				        SubShader {
				            Tags {'Queue'='<tag_queue>' 'IgnoreProjector'='True' 'RenderType'='<tag_render>'}
                            Pass {
                                Lighting Off <depth> Cull Off
                                <alpha>
                                <blend>
                                <clip>
                                <bind>
                                <tex>
                            }
				        }
				    }";
			}
			// Fragments start with a line break from their verbatim literals, and TrimStart
			// removes it before insertion.
			template = template.Replace("<name>", name.TrimStart(new char[]{'\r', '\n'}));

			template = template.Replace("<prop_blend>", prop_blend.TrimStart(new char[]{'\r', '\n'}));
			template = template.Replace("<prop_color>", prop_color.TrimStart(new char[]{'\r', '\n'}));
			template = template.Replace("<tag_queue>", queue.TrimStart(new char[]{'\r', '\n'}));
			template = template.Replace("<tag_render>", tag_render.TrimStart(new char[]{'\r', '\n'}));
			template = template.Replace("<depth>", depth.TrimStart(new char[]{'\r', '\n'}));
			template = template.Replace("<alpha>", alpha.TrimStart(new char[]{'\r', '\n'}));
			template = template.Replace("<blend>", blend.TrimStart(new char[]{'\r', '\n'}));
			template = template.Replace("<clip>",  clip.TrimStart(new char[]{'\r', '\n'}));
			template = template.Replace("<bind>",  bind.TrimStart(new char[]{'\r', '\n'}));
			template = template.Replace("<tex>",   tex.TrimStart(new char[]{'\r', '\n'}));

			// The templates use single quotes, and every one becomes the double quote ShaderLab
			// strings need; generated names contain no quotes.
			template = template.Replace("'", "\"");

			return template;
		}

		public string GetName()
		{
			return GetName(GetNameId());
		}

		/// <summary>
		/// Names are cached by bit set in a static dictionary shared by all builders. Example:
		/// GUI|TEXTURE|ADD|INDEX1 gives "Bririlin/GUI/Texture-Add1", and CLEAR_COLOR|CLEAR_DEPTH
		/// gives "Bririlin/Clear/ColorDepth".
		/// </summary>
		static string GetName(int nameBits)
		{
			var nameId = nameBits;
			string name = null;
			if(nameCache_.TryGetValue(nameId, out name))
			{
				return name;
			}

			name = "Bririlin/";

			if((nameId & NAMEBIT_CLEAR) != 0)
			{
				name += "Clear/";
				if((nameId & NAMEBIT_CLEAR_COLOR) != 0)
				{
					name += "Color";
				}
				if((nameId & NAMEBIT_CLEAR_DEPTH) != 0)
				{
					name += "Depth";
				}
				if((nameId & NAMEBIT_CLEAR_STENCIL) != 0)
				{
					name += "Stencil";
				}
			}
			else
			{
				if((nameId & NAMEBIT_GUI) != 0)
				{
					name += "GUI/";
				}
				if((nameId & NAMEBIT_SETCLIP) != 0)
				{
					if((nameId & NAMEBIT_MASKMODE) != 0)
					{
						name += "Mask/";
					}
					else
					{
						name += "Clip/";
					}
				}
				if((nameId & NAMEBIT_UNTICOLOR) != 0)
				{
					name += "Unc/";
				}
				if((nameId & NAMEBIT_USECLIP) != 0)
				{
					name += "Clipped";
				}
				if((nameId & NAMEBIT_TEXTURE) != 0)
				{
					name += "Texture";
				}
				else
				{
					name += "Shape";
				}
				if((nameId & NAMEBIT_BLEND) != 0)
				{
					name += "Blend";
				}
				if((nameId & NAMEBIT_ADD) != 0)
				{
					name += "-Add";
				}
				if((nameId & NAMEBIT_SUB) != 0)
				{
					name += "-Sub";
				}
				if((nameId & NAMEBIT_INDEX0) != 0)
				{
					name += "0";
				}
				if((nameId & NAMEBIT_INDEX1) != 0)
				{
					name += "1";
				}
				if((nameId & NAMEBIT_INDEX2) != 0)
				{
					name += "2";
				}
				if((nameId & NAMEBIT_OPAQUE) != 0)
				{
					name += "-Opaque";
				}
				if((nameId & NAMEBIT_TRANSPARENT) != 0)
				{
					name += "-Trans";
				}
				if((nameId & NAMEBIT_ALPHATEST) != 0)
				{
					name += "-Alpha";
				}
				if((nameId & NAMEBIT_OPATRANS1) != 0)
				{
					name += "OT1";
				}
				if((nameId & NAMEBIT_OPATRANS2) != 0)
				{
					name += "OT2";
				}
			}

			nameCache_[nameId] = name;

			return name;
		}

		/// <summary>
		/// Packs the fields into the bit set that names and generates the shader.
		/// </summary>
		public int GetNameId()
		{
			int nameId = 0;
			
			if(clearDepth)
			{
				nameId |= NAMEBIT_CLEAR_DEPTH;
			}
			if(clearColor)
			{
				nameId |= NAMEBIT_CLEAR_COLOR;
			}
			if(clearStencil)
			{
				nameId |= NAMEBIT_CLEAR_STENCIL;
			}

			// Any clear request returns only the clear bits and ignores every other field.
			if(nameId != 0)
			{
				return nameId;
			}

			if(isGUI)
			{
				nameId |= NAMEBIT_GUI;
			}

			if(useTexture)
			{
				nameId |= NAMEBIT_TEXTURE;
			}

			//クリッピング
			if(setClip)
			{
				// The clip-writing pass ignores the blend color, operator and alpha bits;
				// GetCode's SETCLIP template does not use them.
				nameId |= NAMEBIT_SETCLIP;
				if(maskMode)
				{
					nameId |= NAMEBIT_MASKMODE;
				}
			}
			else
			{
				if(useClip)
				{
					nameId |= NAMEBIT_USECLIP;
				}
				if(useBlendColor)
				{
					nameId |= NAMEBIT_BLEND;
				}
				if(untiColor)
				{
					nameId |= NAMEBIT_UNTICOLOR;
				}

				//レンダリングモード
				if(renderOperator == Graphics.ADD)
				{
					nameId |= NAMEBIT_ADD;

					// The three cases select the blends that GetCode emits for INDEX0, INDEX1 and
					// INDEX2.
					if(renderSrcAlpha + renderDstAlpha == Graphics.ALPHA_MAX)
					{
						nameId |= NAMEBIT_INDEX0;
					}
					else if(renderDstAlpha == Graphics.ALPHA_MAX)
					{
						nameId |= NAMEBIT_INDEX1;
					}
					else
					{
						nameId |= NAMEBIT_INDEX2;
					}
				}
				else if(renderOperator == Graphics.SUB)
				{
					nameId |= NAMEBIT_SUB;

					// SUB picks INDEX1 whenever src is positive but the ratios do not sum to
					// ALPHA_MAX.
					if(renderSrcAlpha + renderDstAlpha == Graphics.ALPHA_MAX)
					{
						nameId |= NAMEBIT_INDEX0;
					}
					else if(renderSrcAlpha > 0)
					{
						nameId |= NAMEBIT_INDEX1;
					}
					else
					{
						nameId |= NAMEBIT_INDEX2;
					}
				}
				else
				{
					// Only an ALPHA_NORMAL type under the normal operator gets NAMEBIT_OPAQUE,
					// which GetCode turns into Blend Off.
					if(alphaType == Image.ALPHA_NORMAL)
					{
						nameId |= NAMEBIT_OPAQUE;
					}
				}

				// GUI ids get no queue, alpha-test or order bits.
				if(!isGUI)
				{
					if(alphaType == Image.ALPHA_TRANSLUCENT)
					{
						nameId |= NAMEBIT_TRANSPARENT;
					}
					else if(alphaType == Image.ALPHA_TCOLOR)
					{
						nameId |= NAMEBIT_ALPHATEST;
					}

					if(opaTransOrder == Graphics.StageData.OPAQUE)
					{
						nameId |= NAMEBIT_OPATRANS1;
					}

					if(opaTransOrder == Graphics.StageData.TRANS)
					{
						nameId |= NAMEBIT_OPATRANS2;
					}
				}
			}

			return nameId;
		}

		/// <summary>
		/// Matches a Shader or a string by the generated name; any other object falls back to
		/// reference equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			string name = GetName();
			if(obj != null){
				if(obj is Shader){
					return name.Equals(((Shader)obj).name);
				}
				if(obj is string){
					return name.Equals((string)obj);
				}
			}
			return base.Equals(obj);
		}

		/// <summary>
		/// Hashes the same name that Equals compares.
		/// </summary>
		public override int GetHashCode()
		{
			string name = GetName();
			return name.GetHashCode();
		}

		/// <summary>
		/// Each Node holds one level of alternative flags; a chain of levels ORs one choice from
		/// every level, and each leaf combination becomes a file.
		/// </summary>
		public static void OutputShaders()
		{
			// Add returns the child, so Clip is the {0, MASKMODE} node under the SETCLIP node;
			// Top() later climbs back to SETCLIP.
			var Clip = Node.New(NAMEBIT_SETCLIP).Add(0, NAMEBIT_MASKMODE);
			var Clipped = Node.New(0, NAMEBIT_USECLIP);

			// ADD and SUB always take an index, and the Unti level never sets BLEND and UNTICOLOR
			// together, which matches Init.
			var Out = Node.New(NAMEBIT_INDEX0, NAMEBIT_INDEX1, NAMEBIT_INDEX2);
			var Ala = Node.New(0, NAMEBIT_TRANSPARENT, NAMEBIT_ALPHATEST);
			var OT = Node.New(0, NAMEBIT_OPATRANS1, NAMEBIT_OPATRANS2);
			var Unti = Node.New(0, NAMEBIT_BLEND, NAMEBIT_UNTICOLOR);

			var root = new Node();

			// The clear chain has three levels of three choices, giving 27 paths. They OR down to
			// 7 distinct bit sets, so some files are written more than once.
			root.Add(
				Node.New(NAMEBIT_CLEAR_COLOR
						, NAMEBIT_CLEAR_DEPTH
						, NAMEBIT_CLEAR_STENCIL)
					.Add(NAMEBIT_CLEAR_COLOR
						, NAMEBIT_CLEAR_DEPTH
						, NAMEBIT_CLEAR_STENCIL)
					.Add(NAMEBIT_CLEAR_COLOR
						, NAMEBIT_CLEAR_DEPTH
						, NAMEBIT_CLEAR_STENCIL)
					.Top()
				,
				Node.New(NAMEBIT_GUI).Add(0, NAMEBIT_TEXTURE).Add
				(
					Node.New(Clip).Top()
					,
					Node.New(Clipped).Add(Unti).Add
					(
						Node.New(NAMEBIT_ADD, NAMEBIT_SUB).Add(Out).Top()
						,
						Node.New(NAMEBIT_OPAQUE, 0).Top()
					).Top()
				).Top()
				,
				Node.New(0).Add(0, NAMEBIT_TEXTURE).Add
				(
					Node.New(Clip).Top()
					,
					Node.New(Clipped).Add(Unti).Add
					(
						Node.New(NAMEBIT_ADD, NAMEBIT_SUB).Add(Out).Add(Ala).Add(OT).Top()
						,
						Node.New(NAMEBIT_OPAQUE, 0).Add(Ala).Add(Ala).Add(OT).Top()
					).Top()
				).Top()
			);
			
			OutputShaders(root, 0);

		}

		/// <summary>
		/// For each alternative, ORs its flag into the accumulated flag and either writes a leaf
		/// shader or recurses into every child.
		/// </summary>
		static void OutputShaders(Node node, int flag)
		{
			for(int i = 0; i < node.Flags.Length; i++)
			{
				int nodeFlag = flag | node.Flags[i];
				if(node.Nodes.Count == 0)
				{
					string name = GetName(nodeFlag);
					string code = GetCode(nodeFlag);
					string path = "shader/" + name + ".shader";

					code = code.Replace("\t", "    ");

					string[] lines = code.Split(new char[]{'\n'});

					string codeText = string.Empty;

					// Re-indents by brace depth: a line starting with '}' is outdented first, then
					// each other brace on the line adjusts the depth. "Stencil { ... }" nets zero.
					int indent = 0;

					for(int j = 0; j < lines.Length; j++)
					{
						if(lines[j].Trim().Length == 0)
						{
							continue;
						}

						string line = lines[j] = lines[j].Trim();

						if(line.Length > 0 && line[0] == '}')
						{
							indent--;
						}
						
						for(int k = 0; k < indent; k++)
						{
							lines[j] = "\t" + lines[j];
						}

						for(int k = 0; k < line.Length; k++)
						{
							if(line[k] == '{')
							{
								indent++;
							}
							if(line[k] == '}' && k > 0)
							{
								indent--;
							}
						}

						if(codeText.Length > 0)
						{
							codeText += "\n";
						}
						codeText += lines[j];
					}

					// The path is "shader/" plus the name, including the name's slashes.
					Storage.Write(Storage.DOMAIN_PERSISTENT
							, Storage.FILEOPT_NONE, path, Encoding.UTF8.GetBytes(codeText));
				}else
				{
					foreach(var n in node.Nodes)
					{
						OutputShaders(n, nodeFlag);
					}
				}
			}
		}

		/// <summary>
		/// Alternatives tree for OutputShaders; a node created without flags has the single
		/// alternative 0.
		/// </summary>
		class Node
		{
			public Node Parent;
			public int[] Flags = new int[1];
			public List<Node> Nodes = new List<Node>();
			public Node(params int[] flags)
			{
				if(flags != null && flags.Length > 0)
				{
					Flags = new int[flags.Length];
					System.Array.Copy(flags, Flags, Flags.Length);
				}
			}
			/// <summary>
			/// Replaces all children with clones and returns this node instead of a child.
			/// </summary>
			public Node Add(params Node[] nodes)
			{
				Nodes.Clear();

				if(nodes == null)
				{
					return this;
				}

				for(int i = 0; i < nodes.Length; i++)
				{
					Nodes.Add(nodes[i].Clone());
				}

				return this;
			}
			/// <summary>
			/// Attaches a clone under this node and returns the clone, so chained calls descend one
			/// level.
			/// </summary>
			public Node Add(Node node)
			{
				node = node.Clone();
				node.Parent = this;
				Nodes.Add(node);
				return node;
			}

			/// <summary>
			/// Creates a child with the given alternatives and returns it, so chained calls
			/// descend.
			/// </summary>
			public Node Add(params int[] flags)
			{
				Node node = New(flags);
				Nodes.Add(node);
				node.Parent = this;
				return node;
			}

			public static Node New(params int[] flags)
			{
				return new Node(flags);
			}

			/// <summary>
			/// Deep-copies the flags and children, and keeps the source node's Parent.
			/// </summary>
			public static Node New(Node copy)
			{
				Node node = new Node(copy.Flags);
				node.Parent = copy.Parent;
				for(int i = 0; i < copy.Nodes.Count; i++)
				{
					node.Nodes.Add(copy.Nodes[i].Clone());
				}
				return node;
			}

			public Node Clone()
			{
				return New(this);
			}

			/// <summary>
			/// Climbs Parent links to the head of a chain so the whole chain can be passed as one
			/// branch.
			/// </summary>
			public Node Top()
			{
				Node n = this;
				while(n.Parent != null)
				{
					n = n.Parent;
				}
				return n;
			}
		}
	}
}
