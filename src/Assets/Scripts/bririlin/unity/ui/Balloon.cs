/*
 * Draws a speech balloon: a nine-slice frame taken from frames 0–8 of a Seb, an optional tail from
 * frame 9, and shadowed text, with optional icons or a callback in the gaps beside the text.
 * Init(string) builds the default look from the current app's resources, and Init(Balloon) copies
 * another balloon's whole state. SetSpace, SetTail, SetShadow, AddMask and SetClip adjust that
 * state before Draw. On non-GUI graphics, Draw only queues a render task that holds a scaled,
 * clipped balloon. On GUI graphics it lays out the box, shrinks or clips it against the clip
 * rectangle and the masks, then draws the frame, the text and the extras.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using bririlin.unity.graphics;
using bririlin.unity.math;
using bririlin.unity.native;
using bririlin.unity.util;
using UnityEngine;

namespace bririlin.unity.ui
{
	public class Balloon
	{
		public string Text
		{
			get
			{
				return text_;
			}
			set
			{
				// Draw passes Text through Language.LT again on every call.
				text_ = Language.LT(value, string.Empty);
			}
		}

		public int TextColor { get; set; }

		public float Scale { get; set; }

		public Seb Seb { get; set; }

		public int FontSize { get; set; }

		/// <summary>
		/// The mask list is refilled into this instance's own list, so later AddMask calls on
		/// either balloon do not change the other.
		/// </summary>
		public Balloon(Balloon balloon)
		{
			Init(balloon);
		}

		public Balloon(string text = "", int color = -15972869)
		{
			Init(text, color);
		}

		/// <summary>
		/// Resets every layout setting, so a reused balloon keeps no masks, clip or side spaces
		/// from earlier use. The app must already have a current IApplication, because the default
		/// Seb comes from its resource table.
		/// </summary>
		public void Init(string text, int color = -15972869)
		{
			IApplication currentApp = IApplication.GetCurrentApp();
			ResourceManager resource = currentApp.GetResource();
			Text = text;
			TextColor = color;
			shadowColor_ = -5460820;
			isShadow_ = true;
			Scale = 1f;
			scale2_ = 1f;
			isTail_ = true;
			leftSpaceSeb_ = null;
			rightSpaceSeb_ = null;
			leftSpace_ = 0;
			rightSpace_ = 0;
			topSpace_ = 0;
			bottomSpace_ = 0;
			render_ = null;
			isClip_ = false;
			Seb = resource.seb[3];
			FontSize = 9;
			maskList_.Clear();
		}

		public void Init(Balloon from)
		{
			Text = from.Text;
			TextColor = from.TextColor;
			shadowColor_ = from.shadowColor_;
			isShadow_ = from.isShadow_;
			Scale = from.Scale;
			scale2_ = from.scale2_;
			isTail_ = from.isTail_;
			leftSpaceSeb_ = from.leftSpaceSeb_;
			leftSpaceSebFrame_ = from.leftSpaceSebFrame_;
			rightSpaceSeb_ = from.rightSpaceSeb_;
			rightSpaceSebFrame_ = from.rightSpaceSebFrame_;
			leftSpace_ = from.leftSpace_;
			rightSpace_ = from.rightSpace_;
			topSpace_ = from.topSpace_;
			bottomSpace_ = from.bottomSpace_;
			render_ = from.render_;
			isClip_ = from.isClip_;
			Seb = from.Seb;
			FontSize = from.FontSize;
			// Copies the clip values with Set instead of taking the other balloon's rectangle
			// object.
			clip_.Set(from.clip_);
			maskList_.Clear();
			maskList_.AddRange(from.maskList_);
		}

		internal void AddMask(int x, int y, int width, int height)
		{
			// Stores the right and bottom edges rather than sizes. AddMask(10, 20, 30, 40) stores
			// the rectangle (10, 20, 40, 60).
			maskList_.Add(new Rectangle(x, y, x + width, y + height));
		}

		internal void SetClip(int x, int y, int width, int height)
		{
			// Uses the same edge form as AddMask. Draw reads clip_ only while isClip_ is set.
			clip_.Set((float)x, (float)y, (float)(x + width), (float)(y + height));
			isClip_ = true;
		}

		/// <summary>
		/// Gives the gaps as plain pixel widths and clears both side Sebs, so nothing is drawn in
		/// the gaps unless render draws there.
		/// </summary>
		public void SetSpace(int left, int right, int top = 0, int bottom = 0, BalloonRender render = null)
		{
			leftSpace_ = left;
			rightSpace_ = right;
			topSpace_ = top;
			bottomSpace_ = bottom;
			render_ = render;
			leftSpaceSeb_ = null;
			rightSpaceSeb_ = null;
		}

		public void SetSpace(Seb leftSeb, int leftFrame, Seb rightSeb, int rightFrame, int top = 0, int bottom = 0, BalloonRender render = null)
		{
			leftSpace_ = 0;
			rightSpace_ = 0;
			topSpace_ = top;
			bottomSpace_ = bottom;
			render_ = render;
			leftSpaceSeb_ = leftSeb;
			leftSpaceSebFrame_ = leftFrame;
			rightSpaceSeb_ = rightSeb;
			rightSpaceSebFrame_ = rightFrame;
			// Each gap is one pixel wider than the Seb frame's bounding width (index 2). A width
			// of 12 gives a gap of 13, and a null Seb leaves that gap at 0.
			if (leftSeb != null)
			{
				leftSpace_ = leftSeb.GetBoundingRect(leftSpaceSebFrame_)[2] + 1;
			}
			if (rightSeb != null)
			{
				rightSpace_ = rightSeb.GetBoundingRect(rightSpaceSebFrame_)[2] + 1;
			}
		}

		public void SetTail(bool show)
		{
			isTail_ = show;
		}

		public void SetShadow(bool show, int color = -5460820)
		{
			isShadow_ = show;
			shadowColor_ = color;
		}

		public void Draw(Graphics g, float x, float y)
		{
			// With the identity matrix, the clip and mask rectangles are compared without any
			// transform.
			Draw(g, x, y, Matrix4x4.identity);
		}

		public void Draw(Graphics g, float x, float y, Matrix4x4 matrix)
		{
			Text = Language.LT(Text, string.Empty);
			// Non-GUI graphics only record a task for later drawing. If the graphics has no
			// render_, the balloon is dropped.
			if (!g.IsGUI())
			{
				if (g.render_ != null)
				{
					// Measures how the GUI transform stretches a 60×20 reference box and keeps the
					// larger axis factor. A result of 120×30 gives 2 and 1.5, so the task's Scale
					// is multiplied by 2.
					int guiWidth = 60;
					int guiHeight = 20;
					RectangleF transRectGUI = g.GetTransRectGUI(0f, 0f, (float)guiWidth, (float)guiHeight, Draw_tmp);
					float scaleX = transRectGUI.Width() / (float)guiWidth;
					float scaleY = transRectGUI.Height() / (float)guiHeight;
					float scale = scaleX >= scaleY ? scaleX : scaleY;
					Image.BalloonRenderTask task = new Image.BalloonRenderTask(this, x, y, g.offscreen_);
					task.Balloon.Scale *= scale;
					// The task's balloon gets the graphics clip if clipping is on, and otherwise
					// the image clip. The image clip's float values are truncated to ints.
					if (g.IsClipEnable())
					{
						int[] clip = g.GetClip();
						if (clip != null)
						{
							task.Balloon.SetClip(clip[0], clip[1], clip[2], clip[3]);
						}
					}
					else
					{
						float[] imageClip = g.GetImageClip();
						if (imageClip != null)
						{
							task.Balloon.SetClip((int)imageClip[0], (int)imageClip[1], (int)imageClip[2], (int)imageClip[3]);
						}
					}
					g.render_.balloonRenderTasks_.Add(task);
				}
				return;
			}
			float originX = x;
			float originY = y;
			g.PushMatrix(Matrix.ScaleTemporary(Scale * scale2_, Scale * scale2_, 0f, 0f));
			g.BeginLocalCoordination(ref x, ref y);
			g.PushFont(FontSize);
			Seb seb = Seb;
			Font font = g.GetFont(null);
			int textWidth = font.StringWidth(Text);
			// Integer division rounds the inner width down to an even number. A text width of 20
			// gives 17/2*2 = 16. A width of 0 gives -3/2*2 = -2, which is clamped to 0.
			int innerWidth = (textWidth - 3) / 2 * 2;
			if (innerWidth < 0)
			{
				innerWidth = 0;
			}
			Image[] images = null;
			int leftWidth = 0;
			int rightWidth = 0;
			int topHeight = 0;
			int bottomHeight = 0;
			// Frame 0 (top-left) supplies the left width and top height, frame 2 the right width,
			// and frame 6 the bottom height. With no Seb the border is zero-sized and no frame is
			// drawn.
			if (seb != null)
			{
				images = seb.manager_.img;
				leftWidth = seb.GetBoundingRect(0)[2];
				rightWidth = seb.GetBoundingRect(2)[2];
				topHeight = seb.GetBoundingRect(0)[3];
				bottomHeight = seb.GetBoundingRect(6)[3];
			}
			int boxWidth = leftWidth + leftSpace_ + innerWidth + rightSpace_ + rightWidth;
			// The height holds no text height. The text sits inside the top and bottom borders
			// plus the spaces.
			int boxHeight = topHeight + topSpace_ + bottomSpace_ + bottomHeight;
			// Centres the box on x above the anchor point. With x = 100 and boxWidth 41, boxWidth
			// / 2 is 20, so boxX is 79.
			float boxX = x - boxWidth / 2 - 1f;
			float boxY = y - boxHeight - 2f;
			float boxLeft = boxX;
			float boxTop = boxY;
			float boxRight = boxX + boxWidth;
			float boxBottom = boxY + boxHeight;
			if (isTail_)
			{
				// Extends the box downward so the tail's area is covered by the clipping bounds.
				boxBottom += 2f;
			}
			boxLeft /= Scale;
			boxTop /= Scale;
			boxRight /= Scale;
			boxBottom /= Scale;
			// The clip limits start 200 units beyond each side of the box and are then pulled in
			// by the clip rectangle and the masks.
			float lim_x = boxLeft - 200f;
			float lim_y = boxTop - 200f;
			float lim_right = boxRight + 200f;
			float lim_bottom = boxBottom + 200f;
			// The clip corners are transformed by matrix and brought into the box's space by
			// dividing by Scale twice and subtracting the scaled origin. The limits and the box
			// are then narrowed to the intersection. If the intersection is empty, the left and
			// top limits collapse onto the right and bottom.
			if (isClip_)
			{
				Vector3 vector = matrix.MultiplyPoint(new Vector3(clip_.left, clip_.top));
				Vector3 vector2 = matrix.MultiplyPoint(new Vector3(clip_.right, clip_.bottom));
				RectangleF tmp = Draw_tmp;
				tmp.Set(vector.x / Scale / Scale - originX / Scale / Scale / scale2_, vector.y / Scale / Scale - originY / Scale / Scale / scale2_, vector2.x / Scale / Scale - originX / Scale / Scale / scale2_, vector2.y / Scale / Scale - originY / Scale / Scale / scale2_);
				if (tmp.right < lim_right)
				{
					lim_right = tmp.right;
				}
				if (tmp.bottom < lim_bottom)
				{
					lim_bottom = tmp.bottom;
				}
				if (lim_x < tmp.left)
				{
					lim_x = tmp.left;
				}
				if (lim_y < tmp.top)
				{
					lim_y = tmp.top;
				}
				if (lim_right < lim_x)
				{
					lim_x = lim_right;
				}
				if (lim_bottom < lim_y)
				{
					lim_y = lim_bottom;
				}
				if (boxLeft < lim_x)
				{
					boxLeft = lim_x;
				}
				if (boxTop < lim_y)
				{
					boxTop = lim_y;
				}
				if (boxRight > lim_right)
				{
					boxRight = lim_right;
				}
				if (boxBottom > lim_bottom)
				{
					boxBottom = lim_bottom;
				}
			}
			bool masked = false;
			// A mask that overlaps the box trims the box from one side if it spans three of the
			// box's edges, and otherwise hides the whole balloon. Example: a mask covering the
			// left, right and top edges but not the bottom moves the box top down to the mask's
			// bottom. A mask lying beyond exactly one side only tightens the clip limit on that
			// side.
			using (List<Rectangle>.Enumerator enumerator = maskList_.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Rectangle current = enumerator.Current;
					Vector3 vector3 = matrix.MultiplyPoint(new Vector3((float)current.left, (float)current.top));
					Vector3 vector4 = matrix.MultiplyPoint(new Vector3((float)current.right, (float)current.bottom));
					RectangleF tmp2 = Draw_tmp;
					tmp2.Set(vector3.x / Scale / Scale - originX / Scale / Scale / scale2_, vector3.y / Scale / Scale - originY / Scale / Scale / scale2_, vector4.x / Scale / Scale - originX / Scale / Scale / scale2_, vector4.y / Scale / Scale - originY / Scale / Scale / scale2_);
					if (BririlinMath.CheckHitRect(boxLeft, boxTop, boxRight - boxLeft, boxBottom - boxTop, tmp2.left, tmp2.top, tmp2.Width(), tmp2.Height()))
					{
						bool inLeft = tmp2.left <= boxLeft && boxLeft <= tmp2.right;
						bool inRight = tmp2.left <= boxRight && boxRight <= tmp2.right;
						bool inTop = tmp2.top <= boxTop && boxTop <= tmp2.bottom;
						bool inBottom = tmp2.top <= boxBottom && boxBottom <= tmp2.bottom;
						int insideCount = 0;
						if (inLeft)
						{
							insideCount++;
						}
						if (inRight)
						{
							insideCount++;
						}
						if (inTop)
						{
							insideCount++;
						}
						if (inBottom)
						{
							insideCount++;
						}
						if (insideCount == 3)
						{
							if (!inBottom)
							{
								boxTop = (lim_y = tmp2.bottom);
							}
							if (!inTop)
							{
								boxBottom = (lim_bottom = tmp2.top);
							}
							if (!inLeft)
							{
								boxRight = (lim_right = tmp2.left);
							}
							if (!inRight)
							{
								boxLeft = (lim_x = tmp2.right);
							}
						}
						else
						{
							masked = true;
						}
					}
					else
					{
						bool outLeft = tmp2.right < boxLeft;
						bool outRight = boxRight < tmp2.left;
						bool outTop = tmp2.bottom < boxTop;
						bool outBottom = boxBottom < tmp2.top;
						int outsideCount = 0;
						if (outLeft)
						{
							outsideCount++;
						}
						if (outRight)
						{
							outsideCount++;
						}
						if (outTop)
						{
							outsideCount++;
						}
						if (outBottom)
						{
							outsideCount++;
						}
						if (outsideCount == 1)
						{
							if (outLeft && tmp2.right > lim_x)
							{
								lim_x = tmp2.right;
							}
							if (outRight && tmp2.left < lim_right)
							{
								lim_right = tmp2.left;
							}
							if (outTop && tmp2.bottom > lim_y)
							{
								lim_y = tmp2.bottom;
							}
							if (outBottom && tmp2.top < lim_bottom)
							{
								lim_bottom = tmp2.top;
							}
						}
					}
				}
			}
			// A masked balloon draws nothing, but the pops below still run, so the font,
			// coordinate and matrix stacks stay balanced.
			if (!masked)
			{
				// Converts the limits back to drawing space for ClipRect. PopClip near the end of
				// this block undoes the clip.
				lim_x = lim_x * Scale + originX;
				lim_y = lim_y * Scale + originY;
				lim_right = lim_right * Scale + originX;
				lim_bottom = lim_bottom * Scale + originY;
				g.ClipRect(lim_x - originX, lim_y - originY, lim_right - lim_x, lim_bottom - lim_y, true);
				// Gap positions are shifted by half of what the even-rounding removed, matching
				// where the text starts.
				float leftSpaceX = boxX + leftWidth - (textWidth - innerWidth) / 2f;
				float rightSpaceX = boxX + (float)boxWidth - (float)rightWidth - (float)rightSpace_ + (textWidth - innerWidth) / 2f;
				float frameY = boxY;
				if (seb != null)
				{
					// Corners 0, 2, 6 and 8 are drawn once. Edges 1, 3, 5 and 7 and centre 4 are
					// tiled, and -1 tells DrawRepeat to use the sprite's own size on that axis.
					seb.DrawFrame(g, boxX, boxY, images, 0, -1);
					DrawRepeat(g, boxX + leftWidth, boxY, boxWidth - leftWidth - rightWidth, -1, seb, 1);
					seb.DrawFrame(g, boxX + boxWidth - rightWidth, boxY, images, 2, -1);
					DrawRepeat(g, boxX, boxY + topHeight, -1, boxHeight - topHeight - bottomHeight, seb, 3);
					DrawRepeat(g, boxX + leftWidth, boxY + topHeight, boxWidth - leftWidth - rightWidth, boxHeight - topHeight - bottomHeight, seb, 4);
					DrawRepeat(g, boxX + boxWidth - rightWidth, boxY + topHeight, -1, boxHeight - topHeight - bottomHeight, seb, 5);
					seb.DrawFrame(g, boxX, boxY + boxHeight - bottomHeight, images, 6, -1);
					DrawRepeat(g, boxX + leftWidth, boxY + boxHeight - bottomHeight, boxWidth - leftWidth - rightWidth, -1, seb, 7);
					seb.DrawFrame(g, boxX + boxWidth - rightWidth, boxY + boxHeight - bottomHeight, images, 8, -1);
					if (isTail_)
					{
						seb.DrawFrame(g, x - 5f, y - 6f, images, 9, -1);
					}
				}
				// From here boxY is the text top: 4 units plus topSpace_ below the frame top.
				// frameY keeps the frame top for the callback rectangles.
				boxY = y - boxHeight + 2f + topSpace_;
				float textX = boxX + leftWidth + leftSpace_ - (textWidth - innerWidth) / 2f;
				// Centres sizes other than 9 vertically. A FontSize of 7 moves the text down by 1.
				float textY = boxY + (float)(9 - FontSize) / 2f;
				// Any '<' in the text routes drawing through DrawString2 instead of DrawString.
				bool hasTag = Enumerable.Contains<char>(Text, '<');
				// The shadow is drawn with pictographs turned off and color tags removed, so it
				// comes out in one color. Pictograph visibility is restored afterwards. Unless the
				// device is weak, a second pass at a 0.25 offset thickens the shadow.
				if (isShadow_)
				{
					bool pictographVisible = TextLayout.IsPictographVisible();
					TextLayout.SetPictographVisible(false);
					g.SetColor(shadowColor_);
					string shadowText = TextLayout.RemoveColorTag(Text);
					if (BririlinPlugin.IsWeakDrawDevice())
					{
						if (hasTag)
						{
							g.DrawString2(shadowText, textX, textY + 0.5f);
						}
						else
						{
							g.DrawString(shadowText, textX, textY + 0.5f);
						}
					}
					else
					{
						if (hasTag)
						{
							g.DrawString2(shadowText, textX, textY + 0.5f);
							g.DrawString2(shadowText, textX, textY + 0.25f);
						}
						else
						{
							g.DrawString(shadowText, textX, textY + 0.5f);
							g.DrawString(shadowText, textX, textY + 0.25f);
						}
					}
					TextLayout.SetPictographVisible(pictographVisible);
				}
				g.SetColor(TextColor);
				if (hasTag)
				{
					g.DrawString2(Text, textX, textY);
				}
				else
				{
					g.DrawString(Text, textX, textY);
				}
				if (leftSpaceSeb_ != null)
				{
					short[] boundingRect = leftSpaceSeb_.GetBoundingRect(leftSpaceSebFrame_);
					// Subtracting the bounding-rect origin puts the icon's visible box at the
					// gap's x, centred vertically on the font height.
					leftSpaceSeb_.DrawFrame(g, leftSpaceX - (float)boundingRect[0], boxY - (float)boundingRect[1] + ((float)font.GetHeight() - (float)boundingRect[3]) / 2f, leftSpaceSeb_.manager_.img, leftSpaceSebFrame_, -1);
				}
				if (rightSpaceSeb_ != null)
				{
					short[] boundingRect2 = rightSpaceSeb_.GetBoundingRect(rightSpaceSebFrame_);
					rightSpaceSeb_.DrawFrame(g, rightSpaceX - (float)boundingRect2[0] + 1f, boxY - (float)boundingRect2[1] + ((float)font.GetHeight() - (float)boundingRect2[3]) / 2f, rightSpaceSeb_.manager_.img, rightSpaceSebFrame_, -1);
				}
				if (render_ != null)
				{
					// Each gap rectangle runs from 4 units above the end of the top border to 5
					// units below the start of the bottom border.
					leftSpaceRect_.Set(leftSpaceX, frameY + (float)topHeight - 4f, leftSpaceX + (float)leftSpace_, frameY + (float)boxHeight - (float)bottomHeight + 5f);
					rightSpaceRect_.Set(rightSpaceX, frameY + (float)topHeight - 4f, rightSpaceX + (float)rightSpace_, frameY + (float)boxHeight - (float)bottomHeight + 5f);
					render_.Invoke(g, boxY, leftSpaceRect_, rightSpaceRect_);
				}
				g.PopClip();
			}
			g.PopFont();
			g.EndLocalCoordination();
			g.PopMatrix();
		}

		/// <summary>
		/// sprite[1] selects the image, [2] and [3] give the source position, and [4] and [5] give
		/// the tile size. Tiles are laid row by row, and the last tile in a row or column is cut
		/// short. A width of 25 with 10-wide tiles gives tiles of 10, 10 and 5.
		/// </summary>
		private void DrawRepeat(Graphics g, float x, float y, int width, int height, Seb seb, int frame)
		{
			int[] sprite = seb.GetSprite(frame, 0);
			if (width == -1)
			{
				width = sprite[4];
			}
			if (height == -1)
			{
				height = sprite[5];
			}
			int offsetY = 0;
			while (offsetY < height)
			{
				int tileHeight = height - offsetY;
				if (tileHeight > sprite[5])
				{
					tileHeight = sprite[5];
				}
				int offsetX = 0;
				while (offsetX < width)
				{
					int tileWidth = width - offsetX;
					if (tileWidth > sprite[4])
					{
						tileWidth = sprite[4];
					}
					g.DrawImage(seb.manager_.img[sprite[1]], x + (float)offsetX, y + (float)offsetY, sprite[2], sprite[3], tileWidth, tileHeight);
					offsetX += tileWidth;
				}
				offsetY += tileHeight;
			}
		}

		private static float Clamp(float val, float min, float max)
		{
			if (val > max)
			{
				val = max;
			}
			if (val < min)
			{
				val = min;
			}
			return val;
		}

		private static float ClampMin(float val, float min)
		{
			if (val < min)
			{
				return min;
			}
			return val;
		}

		private static float ClampMax(float val, float max)
		{
			if (val > max)
			{
				return max;
			}
			return val;
		}

		/// <summary>
		/// COLOR_BLUE matches the default text color of the constructor and Init, and COLOR_SHADOW
		/// matches the default shadow color.
		/// </summary>
		public const int COLOR_BLUE = -15972869;

		public const int COLOR_RED = -51144;

		public const int COLOR_BLACK = -14803426;

		public const int COLOR_SHADOW = -5460820;

		private string text_;

		private bool isTail_;

		private int leftSpace_;

		private int rightSpace_;

		private int topSpace_;

		private int bottomSpace_;

		private bool isClip_;

		private int shadowColor_;

		private bool isShadow_;

		private Seb leftSpaceSeb_;

		private int leftSpaceSebFrame_;

		private Seb rightSpaceSeb_;

		private int rightSpaceSebFrame_;

		private BalloonRender render_;

		private List<Rectangle> maskList_ = new List<Rectangle>();

		private RectangleF clip_ = new RectangleF();

		/// <summary>
		/// Multiplied with Scale in the drawing matrix. Init sets it to 1, and the copy Init copies
		/// it from the source balloon.
		/// </summary>
		internal float scale2_;

		private RectangleF leftSpaceRect_ = new RectangleF();

		private RectangleF rightSpaceRect_ = new RectangleF();

		/// <summary>
		/// One scratch rectangle shared by every balloon. Its contents hold only until the next
		/// Set.
		/// </summary>
		private static RectangleF Draw_tmp = new RectangleF();

		/// <summary>
		/// Called after the text is drawn, with the text top y and the left and right gap
		/// rectangles.
		/// </summary>
		public delegate void BalloonRender(Graphics g, float y, RectangleF left, RectangleF right);
	}
}
