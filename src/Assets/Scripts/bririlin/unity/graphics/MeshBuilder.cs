/*
 * Collects geometry into per-layer vertex and index buffers and copies them into Unity meshes. The
 * layer comes from the manager's CurrentDepthLayer. ReadyAddition, or each AddQuad, moves to a
 * fresh group when the current one is full, lowers the manager's CurrentDepth by one step, and
 * records the group's vertex count as head. AddVertex and the index methods then append data, with
 * indices taken relative to that head, and ConvertMesh copies the trimmed arrays into the group's
 * Mesh. Reset rewinds the counts but keeps the arrays for reuse, while Group.UpdateRemoveMesh
 * compacts the buffers after index positions are queued for removal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using bririlin.unity.ui;

namespace bririlin.unity.graphics
{

	public class MeshBuilder : IDisposable
	{
		private MeshManager meshMan;

		/// <summary>
		/// Keyed by depth layer number. Layer 0 is made in the constructor, and other layers are
		/// created on first use by GetLayer.
		/// </summary>
		internal Dictionary<int, Layer> layers = new Dictionary<int, Layer>();
		/// <summary>
		/// Set only by ReadyAddition and the two full AddQuad overloads. AddVertex, CheckAndExpand
		/// and the index methods read it, so one of those must run first.
		/// </summary>
		internal Layer currentLayer;

		/// <summary>
		/// When false, the color arrays are never grown or written and ConvertMesh leaves the mesh
		/// colors unset.
		/// </summary>
		internal bool vertexColor;
		internal int emptyFrames;

		/// <summary>
		/// Running sum of the final z of every vertex written since Reset, after scaling and depth
		/// offset.
		/// </summary>
		internal float DepthTotal;


		// ジオメトリの深度の範囲が広ければ広いほどz-fightingが起こりやすいため
		// なるべく狭い範囲に収めたい。
		private float DEPTH_SCALE; // 0にはしない。
		// 深度ずらしの量。なるべく少ない方が良いけど、ずらしが足りないと描画順が崩れる。
		private float DEPTH_STEP;

		/// <summary>
		/// The scale is 1 when the depth buffer has more than 16 bits and 1024 otherwise, but it is
		/// forced to 1024 when the manager has no offscreen target.
		/// </summary>
		public MeshBuilder(MeshManager meshMan, bool vertexColor)
		{
			this.meshMan = meshMan;
			this.vertexColor = vertexColor;

			layers[0] = new Layer(this,0);

			DEPTH_SCALE = 
				(meshMan.GetGraphics().GetDepthBits() > 16 ? 1 : 1024);

			if (meshMan.offscreen_ == null)
			{
				DEPTH_SCALE = 1024;
			}

			// The step is a tenth of the scale: 0.1 at scale 1, or 102.4 at scale 1024.
			DEPTH_STEP = 0.1f * DEPTH_SCALE;

			Reset();
		}

		/// <summary>
		/// Zeroes the counts, head and current group of every layer but keeps the arrays, meshes
		/// and extra groups, so the next pass overwrites them in place without reallocating.
		/// CurrentDepth on the manager is left untouched.
		/// </summary>
		public void Reset()
		{
			foreach (var layer in layers.Values)
			{
				layer.currentGroup = 0;
				foreach (var group in layer.groups)
				{
					group.vertexCount = 0;
					group.indexCount = 0;
					group.head = 0;
				}
			}
			DepthTotal = 0;
		}

		/// <summary>
		/// Call before each primitive built from AddVertex and the index methods, because the later
		/// index arguments are offsets from the head set here. Each call lowers CurrentDepth by one
		/// step, so each primitive's vertices sit one step below the previous primitive's.
		/// </summary>
		public void ReadyAddition()
		{
			CheckAndExpandGroup();
			meshMan.CurrentDepth -= DEPTH_STEP;

			this.currentLayer = GetLayer();
			currentLayer.Current.head = currentLayer.Current.vertexCount;
		}

		/// <summary>
		/// Moves to the next group once the current one holds 60000 vertices or 55000 indices. The
		/// test runs before adding, so a group can pass those counts by the size of one primitive.
		/// Groups left over from earlier passes are reused before a new one is appended.
		/// </summary>
		protected void CheckAndExpandGroup()
		{
			var layer = GetLayer();
			
			if (layer.Current == null)
			{
				return;
			}
			
			var group = layer.Current;

			if (group.vertexCount >= 60000 || group.indexCount >= 55000)
			{
				if (layer.currentGroup + 1 >= layer.groups.Count)
				{
					layer.groups.Add(new Group(this));
				}
				layer.currentGroup++;
				group = layer.Current;
			}
			group.change = true;
		}

		/// <summary>
		/// Grows the vertex, texcoord and (when enabled) color arrays together to the needed size
		/// plus half the current count. For example, 100 vertices with capacity 100 and add 4 gives
		/// 154. Index arrays are grown separately by each index method.
		/// </summary>
		protected void CheckAndExpand(int add)
		{
			var layer = currentLayer;
			var group = layer.Current;

			if (group.verticies.Length < group.vertexCount + add)
			{
				int newsize = group.vertexCount + add + (group.vertexCount / 2);

				var source = new Vector3[newsize];
				var tex = new Vector2[newsize];
				Array.Copy(group.verticies, 0, source, 0, group.verticies.Length);
				Array.Copy(group.texcoords, 0, tex, 0, group.texcoords.Length);

				group.verticies = source;
				group.texcoords = tex;
				if (vertexColor)
				{
					var color = new Color[newsize];
					Array.Copy(group.colors, 0, color, 0, group.colors.Length);
					group.colors = color;
				}

			}
		}

		/// <summary>
		/// Overloads without uv use (0,0), and those without color use white. The color is stored
		/// only when vertexColor is set.
		/// </summary>
		public void AddVertex(float x, float y, float z, Color color)
		{
			AddVertex(x,y,z,0,0,color);
		}
		public void AddVertex(Vector3 vertex, Color color)
		{
			AddVertex(vertex.x, vertex.y, vertex.z, 0,0,color);
		}
		public void AddVertex(float x, float y, float z, float u, float v)
		{
			AddVertex(x,y,z,u,v,Color.white);
		}
		public void AddVertex(Vector3 vertex, float u, float v)
		{
			AddVertex(vertex.x, vertex.y, vertex.z, u, v, Color.white);
		}
		/// <summary>
		/// Does not change the group, head or depth; the vertex shares those of the last
		/// ReadyAddition or AddQuad.
		/// </summary>
		public void AddVertex(float x, float y, float z, float u, float v, Color color)
		{
			var layer = currentLayer;
			var group = layer.Current;

			// The group is captured before growth, but growth replaces the arrays on that same
			// group object, so the writes below land in the new arrays.
			CheckAndExpand(1);


			group.verticies[group.vertexCount].x = x;
			group.verticies[group.vertexCount].y = y;
			// The z value is scaled, then offset. For example, z 0.5 at scale 1024 with
			// CurrentDepth -204.8 gives 512 - 204.8 = 307.2.
			group.verticies[group.vertexCount].z = z * DEPTH_SCALE + meshMan.CurrentDepth;
			group.texcoords[group.vertexCount].x = u;
			group.texcoords[group.vertexCount].y = v;
			if (vertexColor)
			{
				group.colors[group.vertexCount] = color;
			}

			DepthTotal += group.verticies[group.vertexCount].z;
			group.vertexCount++;

		}

		public void AddVertex(Vector3 vertex, float u, float v, Color color)
		{
			AddVertex(vertex.x, vertex.y, vertex.z, u, v, color);
		}

		public void AddQuad(Vector3[] vertices, float tu, float tv, float tw, float th)
		{
			AddQuad(vertices,tu,tv,tw,th,Color.white);
		}

		/// <summary>
		/// Does the ReadyAddition steps itself. It reserves room for four vertices and its indices
		/// refer to head through head+3, so vertices is expected to hold four corners.
		/// </summary>
		public void AddQuad(Vector3[] vertices, float tu, float tv, float tw, float th, Color color)
		{
			CheckAndExpandGroup();
			meshMan.CurrentDepth -= DEPTH_STEP;

			Layer layer = currentLayer = GetLayer();
			var group = layer.Current;

			CheckAndExpand(4);

			group.head = group.vertexCount;
			for (int i = 0; i < vertices.Length; i++)
			{
				group.verticies[group.vertexCount].x = vertices[i].x;
				group.verticies[group.vertexCount].y = vertices[i].y;
				group.verticies[group.vertexCount].z =
					vertices[i].z * DEPTH_SCALE + meshMan.CurrentDepth;

				group.texcoords[group.vertexCount].x = tu;
				group.texcoords[group.vertexCount].y = tv;

				// Texcoords by corner: 0 is (tu, tv+th), 1 is (tu+tw, tv+th), 2 is (tu+tw, tv),
				// and 3 is (tu, tv).
				if (i == 1 || i == 2)
				{
					group.texcoords[group.vertexCount].x += tw;
				}

				if (i == 0 || i == 1)
				{
					group.texcoords[group.vertexCount].y += th;
				}

				if (vertexColor)
				{
					group.colors[group.vertexCount] = color;
				}

				DepthTotal += group.verticies[group.vertexCount].z;
				group.vertexCount++;
			}

			// Grows to the needed size plus 6 spare plus half the current count. For example, 12
			// used with capacity 12 gives 12+6+6+6 = 30.
			if (group.indicies.Length < group.indexCount + 6)
			{
				var newsize = group.indexCount + 6 + 6 + group.indexCount / 2;
				var newtris = new int[newsize];
				Array.Copy(group.indicies, 0, newtris, 0, group.indicies.Length);
				group.indicies = newtris;
			}

			// When recording is active, the group, the start position and the count of these
			// indices are registered before they are written. UpdateRemoveMesh later rewrites such
			// start positions.
			if (meshMan.meshRecord_ != null)
			{
				meshMan.meshRecord_.Add(group, group.indexCount, 6);
			}
			// Two triangles fan from the first corner: (0,1,2) and (0,2,3), offset by head.
			group.indicies[group.indexCount] = group.head;
			group.indicies[group.indexCount + 1] = group.head + 1;
			group.indicies[group.indexCount + 2] = group.head + 2;
			group.indicies[group.indexCount + 3] = group.head;
			group.indicies[group.indexCount + 4] = group.head + 2;
			group.indicies[group.indexCount + 5] = group.head + 3;
			group.indexCount += 6;
		}

		/// <summary>
		/// Unlike the array overload, z here is CurrentDepth alone with no scaled component.
		/// Corners run left-top, right-top, right-bottom, left-bottom, with v at tv+th on the top
		/// edge and tv on the bottom.
		/// </summary>
		public void AddQuad(RectangleF dst, float tu, float tv, float tw, float th, Color color)
		{
			CheckAndExpandGroup();
			meshMan.CurrentDepth -= DEPTH_STEP;

			Layer layer = currentLayer = GetLayer();
			var group = layer.Current;
			CheckAndExpand(4);

			group.head = group.vertexCount;

			float z = meshMan.CurrentDepth;
			// All four corners share z, so the depth total is added once for the four.
			DepthTotal += z * 4;
			group.verticies[group.vertexCount].x = dst.left;
			group.verticies[group.vertexCount].y = dst.top;
			group.verticies[group.vertexCount].z = z;
			group.texcoords[group.vertexCount].x = tu;
			group.texcoords[group.vertexCount].y = tv + th;
			if (vertexColor)
			{
				group.colors[group.vertexCount] = color;
			}
			group.vertexCount++;

			group.verticies[group.vertexCount].x = dst.right;
			group.verticies[group.vertexCount].y = dst.top;
			group.verticies[group.vertexCount].z = z;
			group.texcoords[group.vertexCount].x = tu + tw;
			group.texcoords[group.vertexCount].y = tv + th;
			if (vertexColor)
			{
				group.colors[group.vertexCount] = color;
			}
			group.vertexCount++;

			group.verticies[group.vertexCount].x = dst.right;
			group.verticies[group.vertexCount].y = dst.bottom;
			group.verticies[group.vertexCount].z = z;
			group.texcoords[group.vertexCount].x = tu + tw;
			group.texcoords[group.vertexCount].y = tv;
			if (vertexColor)
			{
				group.colors[group.vertexCount] = color;
			}
			group.vertexCount++;

			group.verticies[group.vertexCount].x = dst.left;
			group.verticies[group.vertexCount].y = dst.bottom;
			group.verticies[group.vertexCount].z = z;
			group.texcoords[group.vertexCount].x = tu;
			group.texcoords[group.vertexCount].y = tv;
			if (vertexColor)
			{
				group.colors[group.vertexCount] = color;
			}
			group.vertexCount++;

			if (group.indicies.Length < group.indexCount + 6)
			{
				var newsize = group.indexCount + 6 + 6 + group.indexCount / 2;
				var newtris = new int[newsize];
				Array.Copy(group.indicies, 0, newtris, 0, group.indicies.Length);
				group.indicies = newtris;
			}

			if (meshMan.meshRecord_ != null)
			{
				meshMan.meshRecord_.Add(group, group.indexCount, 6);
			}
			group.indicies[group.indexCount] = group.head;
			group.indicies[group.indexCount + 1] = group.head + 1;
			group.indicies[group.indexCount + 2] = group.head + 2;
			group.indicies[group.indexCount + 3] = group.head;
			group.indicies[group.indexCount + 4] = group.head + 2;
			group.indicies[group.indexCount + 5] = group.head + 3;
			group.indexCount += 6;
		}

		public void AddQuad(RectangleF dst, float tu, float tv, float tw, float th)
		{
			AddQuad(dst,tu,tv,tw,th,Color.white);
		}

		/// <summary>
		/// The stored value is relative to head. For example, head 40 and tris 2 store 42. Growth
		/// adds one plus 6 spare plus half the current count.
		/// </summary>
		public void AddIndex(int tris)
		{
			var layer = currentLayer;
			var group = layer.Current;

			if (group.indicies.Length < group.indexCount + 1)
			{
				var newsize = group.indexCount + 1 + 6 + group.indexCount / 2;
				var newtris = new int[newsize];
				Array.Copy(group.indicies, 0, newtris, 0, group.indicies.Length);
				group.indicies = newtris;
			}

			if (meshMan.meshRecord_ != null)
			{
				meshMan.meshRecord_.Add(group, group.indexCount, 1);
			}
			group.indicies[group.indexCount] = group.head + tris;
			group.indexCount++;


		}

		/// <summary>
		/// Records the whole batch as one entry and then writes each value offset by head.
		/// </summary>
		public void AddIndicies(params int[] tris)
		{
			var layer = currentLayer;
			var group = layer.Current;

			if (group.indicies.Length < group.indexCount + tris.Length)
			{
				var newsize = group.indexCount + tris.Length + 6 + group.indexCount / 2;
				var newtris = new int[newsize];
				Array.Copy(group.indicies, 0, newtris, 0, group.indicies.Length);
				group.indicies = newtris;
			}

			if (meshMan.meshRecord_ != null)
			{
				meshMan.meshRecord_.Add(group, group.indexCount, tris.Length);
			}
			for (int i=0;i<tris.Length;i++)
			{
				group.indicies[group.indexCount] = group.head + tris[i];
				group.indexCount++;
			}
		}

		/// <summary>
		/// Only the first count entries of tris are used, so tris must hold at least count values.
		/// </summary>
		public void AddIndicies(int[] tris, int count)
		{
			var layer = currentLayer;
			var group = layer.Current;

			if (group.indicies.Length < group.indexCount + count)
			{
				var newsize = group.indexCount + count + 6 + group.indexCount / 2;
				var newtris = new int[newsize];
				Array.Copy(group.indicies, 0, newtris, 0, group.indicies.Length);
				group.indicies = newtris;
			}

			if (meshMan.meshRecord_ != null)
			{
				meshMan.meshRecord_.Add(group, group.indexCount, count);
			}
			for (int i = 0; i < count; i++)
			{
				group.indicies[group.indexCount] = group.head + tris[i];
				group.indexCount++;
			}
		}
		/// <summary>
		/// Adds the triangle head, head+1, head+2 for three vertices added after ReadyAddition.
		/// </summary>
		public void AddTriangleIndicies()
		{
			var layer = currentLayer;
			var group = layer.Current;

			if (group.indicies.Length < group.indexCount + 3)
			{
				var newsize = group.indexCount + 3 + 6 + group.indexCount / 2;
				var newtris = new int[newsize];
				Array.Copy(group.indicies, 0, newtris, 0, group.indicies.Length);
				group.indicies = newtris;
			}

			if (meshMan.meshRecord_ != null)
			{
				meshMan.meshRecord_.Add(group, group.indexCount, 3);
			}
			group.indicies[group.indexCount++] = group.head;
			group.indicies[group.indexCount++] = group.head + 1;
			group.indicies[group.indexCount++] = group.head + 2;
		}

		/// <summary>
		/// Same two-triangle fan as AddQuad, for four vertices added after ReadyAddition.
		/// </summary>
		public void AddQuadIndicies()
		{
			var layer = currentLayer;
			var group = layer.Current;

			if (group.indicies.Length < group.indexCount + 6)
			{
				var newsize = group.indexCount + 6 + 6 + group.indexCount / 2;
				var newtris = new int[newsize];
				Array.Copy(group.indicies, 0, newtris, 0, group.indicies.Length);
				group.indicies = newtris;
			}

			if (meshMan.meshRecord_ != null)
			{
				meshMan.meshRecord_.Add(group, group.indexCount, 6);
			}
			group.indicies[group.indexCount++] = group.head;
			group.indicies[group.indexCount++] = group.head + 1;
			group.indicies[group.indexCount++] = group.head + 2;
			group.indicies[group.indexCount++] = group.head;
			group.indicies[group.indexCount++] = group.head + 2;
			group.indicies[group.indexCount++] = group.head + 3;
		}

		/// <summary>
		/// Returns null when no layer with that number has been created. Only the layer's current
		/// group is converted.
		/// </summary>
		public Mesh ConvertMesh(int layer = 0)
		{
			foreach (var pair in layers)
			{
				if (pair.Key == layer)
				{
					return ConvertMesh(pair.Value);
				}
			}

			return null;
		}


		internal Mesh ConvertMesh(Layer layer)
		{
			if (layer == null)
			{
				return null;
			}
			return ConvertMesh(layer.Current);
		}


		internal Mesh ConvertMesh(Group group)
		{
			if (group == null)
			{
				return null;
			}
			// The triangles list is reused: it is trimmed to indexCount and then overwritten or
			// extended, so it is not reallocated on each call.
			while (group.triangles.Count > group.indexCount)
			{
				group.triangles.RemoveAt(group.triangles.Count - 1);
			}

			for (int num = 0; num < group.indexCount; num++)
			{
				if (num < group.triangles.Count)
				{
					group.triangles[num] = group.indicies[num];
				}
				else
				{
					group.triangles.Add(group.indicies[num]);
				}
			}
			// The mesh is cleared before the new vertices are set, so old triangles never point
			// past the new vertex count.
			group.mesh.Clear();

			group.mesh.vertices = Trim(group.verticies, group.vertexCount);
			group.mesh.uv = Trim(group.texcoords, group.vertexCount);
			if (vertexColor)
			{
				group.mesh.colors = Trim(group.colors, group.vertexCount);
			}
			group.mesh.SetTriangles(group.triangles, 0);
			return group.mesh;
		}

		/// <summary>
		/// Returns a new array of exactly count elements. When source is shorter, the tail keeps
		/// default values.
		/// </summary>
		private static T[] Trim<T>(T[] source, int count)
		{
			var result = new T[count];
			Array.Copy(source, 0, result, 0, Math.Min(count, source.Length));
			return result;
		}

		/// <summary>
		/// Returns the current group's mesh as last built, without rebuilding it.
		/// </summary>
		public Mesh GetMesh(int layer = 0)
		{
			foreach (var pair in layers)
			{
				if (pair.Key == layer)
				{
					return pair.Value.Current.mesh;
				}
			}
			return null;
		}

		/// <summary>
		/// Sums the indices of all groups in all layers and divides by three. For example, two
		/// quads give 12 indices, which is 4 triangles.
		/// </summary>
		public int GetTriangleCount()
		{
			int result = 0;
			foreach (var layer in layers)
			{
				foreach (var group in layer.Value.groups)
				{
					result += group.indexCount;
				}
			}

			return result / 3;
		}

		public int GetVertexCount()
		{
			int result = 0;
			foreach (var layer in layers)
			{
				foreach (var group in layer.Value.groups)
				{
					result += group.vertexCount;
				}
			}

			return result;
		}

		/// <summary>
		/// Equality is by reference only.
		/// </summary>
		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Destroys the meshes of all groups and releases their buffers.
		/// </summary>
		public void Dispose()
		{
			foreach (var layer in this.layers.Values)
			{
				foreach (var group in layer.groups)
				{
					if (group.mesh != null)
					{
						UnityEngine.Object.Destroy(group.mesh);
					}
					group.mesh = null;
					group.verticies = null;
					group.texcoords = null;
					group.colors = null;
					group.indicies = null;
					group.triangles = null;
				}
			}
		}

		public bool HasVertexColor()
		{
			return vertexColor;
		}

		/// <summary>
		/// The first use of a depth layer number creates that layer with one empty group.
		/// </summary>
		private Layer GetLayer()
		{
			Layer layer;
			if (!layers.TryGetValue(meshMan.CurrentDepthLayer, out layer))
			{
				layer = new Layer(this,meshMan.CurrentDepthLayer);
				layers[meshMan.CurrentDepthLayer] = layer;
			}
			return layer;
		}

		/// <summary>
		/// Arrays are capacities, and vertexCount and indexCount mark how much of them is valid.
		/// head is the vertex index where the primitive being added starts.
		/// </summary>
		internal class Group
		{
			internal MeshBuilder builder;

			internal int vertexCount;
			internal int indexCount;
			internal bool vertexColor;
			internal int head;
			internal bool change;

			internal Mesh mesh = new Mesh();
			internal Vector3[] verticies = new Vector3[0];
			internal Vector2[] texcoords = new Vector2[0];
			internal Color[] colors = new Color[0];
			internal int[] indicies = new int[0];
			internal List<int> triangles = new List<int>();
			internal List<int> removeIndicies = new List<int>();

			internal Group(MeshBuilder mb)
			{
				this.builder = mb;
				vertexColor = mb.vertexColor;
				// Marks the mesh as frequently updated, since it is rebuilt from these buffers.
				mesh.MarkDynamic();
			}

			/// <summary>
			/// Only queues the index position. The compaction itself happens in UpdateRemoveMesh,
			/// and the manager's AlterStaticMesh flag is raised.
			/// </summary>
			internal void RemoveIndex(int index)
			{
				removeIndicies.Add(index);
				change = true;
				builder.meshMan.AlterStaticMesh = true;
			}
			/// <summary>
			/// Drops the vertices referenced by the queued index positions, compacts the vertex and
			/// index arrays in place, and renumbers the start positions held in the MeshRecord
			/// entries for this group.
			/// </summary>
			public void UpdateRemoveMesh(List<MeshRecord> list)
			{
				if (removeIndicies.Count <= 0)
				{
					return;
				}
				// Maps each old vertex to its new position, with -1 marking vertices to drop.
				int[] aIndices = new int[vertexCount];

				for (int i = 0; i < removeIndicies.Count; i++)
				{
					aIndices[indicies[removeIndicies[i]]] = -1;
				}
				int num = 0;
				// Survivors keep their order. For example, with five vertices and 1 and 3 dropped,
				// the map is 0→0, 2→1, 4→2, and vertexCount becomes 3.
				for (int i = 0; i < vertexCount; i++)
				{
					if (aIndices[i] != -1)
					{
						aIndices[i] = num;
						verticies[num] = verticies[i];
						if (texcoords != null && i < texcoords.Length)
						{
							texcoords[num] = texcoords[i];
						}
						if (colors != null && i < colors.Length)
						{
							colors[num] = colors[i];
						}
						num++;
					}
				}
				vertexCount = num;
				// Bubble sort puts the queued positions in ascending order for the passes below.
				for (int i = 0; i < removeIndicies.Count - 1; i++)
				{
					for (int j = removeIndicies.Count - 1; j > i; j--)
					{
						if (removeIndicies[j - 1] > removeIndicies[j])
						{
							int value = removeIndicies[j];
							removeIndicies[j] = removeIndicies[j - 1];
							removeIndicies[j - 1] = value;
						}
					}
				}
				// One slot per index position, holding a record's int[] whose first element is
				// that position.
				List<int[]> list2 = new List<int[]>();
				for (int i = 0; i < indexCount; i++)
				{
					list2.Add(null);
				}
				for (int i = 0; i < list.Count; i++)
				{
					for (int k = 0; k < list[i].Groups.Count; k++)
					{
						if (list[i].Groups[k] == this)
						{
							list2[list[i].Indicies[k][0]] = list[i].Indicies[k];
						}
					}
				}
				// Removes from the highest position down, so earlier positions do not shift before
				// they are removed.
				for (int i = removeIndicies.Count - 1; i >= 0; i--)
				{
					list2.RemoveAt(removeIndicies[i]);
				}
				for (int i = 0; i < list2.Count; i++)
				{
					if (list2[i] != null)
					{
						list2[i][0] = i;
					}
				}
				// Walks the old indices, skipping queued positions and remapping the rest through
				// the vertex map. This empties the queue. For example, queued positions 2 and 5
				// out of 6 keep 0, 1, 3 and 4.
				int num2 = removeIndicies[0];
				num = 0;
				for (int i = 0; i < indexCount; i++)
				{
					if (i == num2)
					{
						removeIndicies.RemoveAt(0);
						if (removeIndicies.Count > 0)
						{
							num2 = removeIndicies[0];
						}
					}
					else
					{
						indicies[num] = aIndices[indicies[i]];
						num++;
					}
				}
				indexCount = num;
			}
		}

		/// <summary>
		/// Holds the groups for one depth layer. currentGroup picks the one being filled and
		/// returns to 0 on Reset.
		/// </summary>
		internal class Layer
		{
			private const int DEPTH_MAX = 1498976;

			internal int layer;
			internal int currentGroup;
			internal List<Group> groups = new List<Group>();


			internal Layer(MeshBuilder mb, int layer)
			{
				this.layer = layer;
				groups.Add(new Group(mb));
			}

			/// <summary>
			/// Sums the used index counts across all groups of this layer.
			/// </summary>
			internal int GetIndexCount()
			{
				int ct = 0;
				for (int i = 0; i < groups.Count; i++)
				{
					ct += groups[i].indexCount;
				}
				return ct;
			}


			/// <summary>
			/// CheckAndExpandGroup appends a group before advancing, which keeps currentGroup
			/// within the list.
			/// </summary>
			internal Group Current
			{
				get
				{
					return groups[currentGroup];
				}
			}
		}
	}
}
