/*
 * Keeps one mesh builder per material, ordered by render queue, and each frame turns the non-empty
 * builder layers into a sorted list of LayerMesh entries that are drawn either as Unity meshes
 * (when an Offscreen is given) or as immediate-mode GL triangles. A frame runs in this order:
 * BeginMesh drops builders whose material or image is disposed, resets the rest and resets the
 * depth state. Drawing code then calls GetMeshBuilder and SetDepth. EndMesh retires long-empty
 * builders and rebuilds the layer list, and RenderMesh draws it. SetDepth turns caller depths into
 * a descending CurrentDepth around DEPTH_MAX / 2 and records the frontmost value in frontDepth_.
 * EndAlterRender is a second rebuild path that reconverts only changed groups.
 */
using UnityEngine;
using bririlin.unity.ui;
using bririlin.unity.form;
using bririlin.unity.util;
using System.Collections.Generic;

namespace bririlin.unity.graphics
{
    public class MeshManager
    {
        /// <summary>
        /// Half of this, 750000, is the bound of the depth range returned by GetDepthMax and
        /// GetDepthBack.
        /// </summary>
        internal const int DEPTH_MAX = 0xB71B0 * 2;          // 1500000
        
        /// <summary>
        /// Holds the same pairs as sortedMeshList_, and every add or remove is applied to both so
        /// the two stay in step.
        /// </summary>
        internal Dictionary<Material, MeshBuilder> meshList_ = new Dictionary<Material, MeshBuilder>();
        /// <summary>
        /// Kept in ascending material RenderQueue order by GetMeshBuilder; UpdateLayerMeshes walks
        /// this list, not the dictionary.
        /// </summary>
        internal List<KeyValuePair<Material, MeshBuilder>> sortedMeshList_ = new List<KeyValuePair<Material, MeshBuilder>>();
        internal bririlin.unity.ui.Graphics graphics_;

        internal bool dynamic_;
        internal Offscreen offscreen_;
        /// <summary>
        /// True when the depth buffer has 16 bits or fewer; SetDepth and GetDepthBack then scale by
        /// Offscreen.lowDepthScaling_.
        /// </summary>
        internal bool isLowDepth_;
        /// <summary>
        /// Smallest CurrentDepth recorded by SetDepth since the last BeginMesh; SetDepthFront jumps
        /// back to it.
        /// </summary>
        internal float frontDepth_;
        internal float CurrentDepth;
        internal int CurrentDepthLayer;
        
        /// <summary>
        /// Pairs a material with one builder layer and a combined sort key for ordering the draw
        /// list.
        /// </summary>
        internal class LayerMesh
        {
            public Material Material;
            public MeshBuilder.Layer Layer;
            public int Queue;
            
            public LayerMesh() {}
            
            public void Init(Material material, MeshBuilder.Layer layer) {
                this.Material = material;
                this.Layer = layer;
                // The layer number dominates the key while RenderQueue stays below 100000, e.g.
                // layer 2 with RenderQueue 3000 gives 203000, which sorts after layer 1 with
                // RenderQueue 4000 (104000).
                this.Queue = ((layer.layer * 100000) + this.Material.RenderQueue);
            }
        }
        /// <summary>
        /// Pooled entries reused across frames; only the first layerMeshesNum_ are valid and later
        /// ones may hold old references.
        /// </summary>
        internal List<LayerMesh> layerMeshes_ = new List<LayerMesh>();
        internal int layerMeshesNum_;
        
        internal bool AlterStaticMesh;
        internal List<MeshRecord> meshRecordList_ = new List<MeshRecord>();
        internal MeshRecord meshRecord_;
        
        /// <summary>
        /// Copies the configuration only; the new manager starts with no builders, layer entries or
        /// depth state.
        /// </summary>
        public MeshManager(MeshManager meshMan) {
            this.graphics_ = meshMan.graphics_;
            this.dynamic_ = meshMan.dynamic_;
            this.offscreen_ = meshMan.offscreen_;
            this.isLowDepth_ = meshMan.isLowDepth_;
        }
        
        public MeshManager(bririlin.unity.ui.Graphics g, Offscreen offscreen = null, bool dynamic = true)
        {
            this.graphics_ = g;
            this.dynamic_ = dynamic;
            this.offscreen_ = offscreen;
            // A depth buffer of 16 bits or fewer sets the low-depth scaling mode.
            this.isLowDepth_ = (g.GetDepthBits() <= 16);
        }
        
        public MeshBuilder GetMeshBuilder(Material material) {
            MeshBuilder result;
            if (!this.meshList_.TryGetValue(material, out result))
            {
                this.meshList_[material] = (result = new MeshBuilder(this, !material.UntiColor));
                int renderQueue = material.RenderQueue;
                // The loop runs Count + 1 times so the i == Count test can append at the end. The
                // `<=` test inserts before the first equal queue, e.g. queues [2000, 3000] plus a
                // new 3000 insert at index 1, ahead of the existing 3000.
                for (int i = 0; i < this.sortedMeshList_.Count + 1; i++)
                {
                    if (i == this.sortedMeshList_.Count || renderQueue <= this.sortedMeshList_[i].Key.RenderQueue)
                    {
                        this.sortedMeshList_.Insert(i, new KeyValuePair<Material, MeshBuilder>(material, result));
                        break;
                    }
                }
            }
            return result;
        }
        
        public void BeginMesh() {
            // Runs first so builders of disposed materials are disposed and dropped rather than
            // reset.
            this.RemoveInvalidMeshes();
            using (Dictionary<Material, MeshBuilder>.Enumerator enumerator = this.meshList_.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<Material, MeshBuilder> current = enumerator.Current;
                    current.Value.Reset();
                }
            }
            int i;
            // Records collected by UpdateRemoveMesh in EndAlterRender during the last frame are
            // disposed here at the start of the next.
            for (i = 0; i < this.meshRecordList_.Count; i++)
            {
                this.meshRecordList_[i].Dispose();
            }
            this.meshRecordList_.Clear();
            
            // CurrentDepth and frontDepth_ start at 1500000 - 1024 = 1498976, above anything
            // SetDepth produces without the back flag.
            int depthMax = MeshManager.DEPTH_MAX - 1024;
            this.CurrentDepth = depthMax;
            this.CurrentDepthLayer = 0;
            this.frontDepth_ = depthMax;
        }
        
        public void EndMesh()
        {
            this.AlterStaticMesh = false;
            IApplication currentApp = IApplication.GetCurrentApp();
            FormManagerBase formManager = currentApp.GetFormManager();
            // Empty-frame counts only advance while the top form reports CheckMainWindow;
            // otherwise no builder is retired this frame.
            if (formManager != null && formManager.GetTopForm() != null && formManager.GetTopForm().CheckMainWindow())
            {
                List<KeyValuePair<Material, MeshBuilder>> list = null;
                using (Dictionary<Material, MeshBuilder>.Enumerator enumerator = this.meshList_.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        KeyValuePair<Material, MeshBuilder> current = enumerator.Current;
                        if (current.Value.GetTriangleCount() == 0)
                        {
                            int emptyFrames = current.Value.emptyFrames;
                            current.Value.emptyFrames = emptyFrames + 1;
                            // The equality test fires once, on the 100th consecutive empty
                            // EndMesh. Candidates are gathered into a list because removing from
                            // meshList_ while enumerating it would throw.
                            if (current.Value.emptyFrames == 100)
                            {
                                if (list == null)
                                {
                                    list = new List<KeyValuePair<Material, MeshBuilder>>();
                                }
                                list.Add(current);
                            }
                        }
                        else
                        {
                            current.Value.emptyFrames = 0;
                        }
                    }
                }
                if (list != null)
                {
                    foreach (KeyValuePair<Material, MeshBuilder> current2 in list)
                    {
                        current2.Value.Dispose();
                        this.meshList_.Remove(current2.Key);
                        // Iterates backward so RemoveAt does not skip the element that shifts into
                        // place.
                        for (int i = this.sortedMeshList_.Count - 1; i >= 0; i--)
                        {
                            if (this.sortedMeshList_[i].Key == current2.Key)
                            {
                                this.sortedMeshList_.RemoveAt(i);
                            }
                        }
                    }
                }
            }
            // Runs whether or not the retirement check above ran, so the draw list always reflects
            // this frame's builders.
            this.UpdateLayerMeshes();
        }
        
        public void RenderMesh(Matrix4x4 matrix)
        {
            // Without an Offscreen, UpdateLayerMeshes never converts groups to Unity meshes, so
            // drawing must use the GL path.
            if (this.offscreen_ == null)
            {
                this.RenderMeshGL(matrix);
                return;
            }
            for (int i = 0; i < this.layerMeshesNum_; i++)
            {
                // Entries are sorted by Queue, so the layer number changes at most once per
                // boundary; GLClear runs at each boundary and never before the first entry.
                if (i != 0 && this.layerMeshes_[i - 1].Layer.layer != this.layerMeshes_[i].Layer.layer)
                {
                    this.graphics_.GLClear(true, false, false, -1);
                }
                MeshBuilder.Layer layer = this.layerMeshes_[i].Layer;
                Material material = this.layerMeshes_[i].Material;
                // SetPass is issued once per entry and only when some group has indices, so an
                // entry with no drawable groups leaves NotAccessFrame untouched.
                bool renderMaterial = false;
                foreach (MeshBuilder.Group current in layer.groups)
                {
                    if (current.indexCount > 0)
                    {
                        if (!renderMaterial)
                        {
                            material.NotAccessFrame = 0;
                            material.SetPass(0);
                            renderMaterial = true;
                        }
                        // Uses group meshes built by ConvertMesh in UpdateLayerMeshes or
                        // EndAlterRender.
                        UnityEngine.Graphics.DrawMeshNow(current.mesh, matrix);
                        if (Log.IsLoggingDrawCall)
                        {
                            Log.AddLogDrawCall(material, 1);
                        }
                    }
                }
            }
        }
        
        private void RenderMeshGL(Matrix4x4 matrix)
        {
            GL.PushMatrix();
            // Sets up a pixel-space projection over the full screen; the matrix is restored by
            // PopMatrix at the end.
            GL.LoadPixelMatrix();
            GL.Viewport(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height));
            for (int i = 0; i < this.layerMeshesNum_; i++)
            {
                if (i != 0 && this.layerMeshes_[i - 1].Layer.layer != this.layerMeshes_[i].Layer.layer)
                {
                    this.graphics_.GLClear(true, false, false, -1);
                }
                MeshBuilder.Layer layer = this.layerMeshes_[i].Layer;
                Material material = this.layerMeshes_[i].Material;
                bool renderMaterial = false;
                foreach (MeshBuilder.Group current in layer.groups)
                {
                    if (current.indexCount > 0)
                    {
                        if (!renderMaterial)
                        {
                            material.NotAccessFrame = 0;
                            material.SetPass(0);
                            renderMaterial = true;
                        }
                        // Emits one GL triangle list per group by walking its index buffer; colors
                        // are sent only when the group has vertex colors.
                        GL.Begin(GL.TRIANGLES);
                        for (int j = 0; j < current.indexCount; j++)
                        {
                            int index = current.indicies[j];
                            if (current.vertexColor)
                            {
                                GL.Color(current.colors[index]);
                            }
                            GL.TexCoord2(current.texcoords[index].x, current.texcoords[index].y);
                            // Depth is remapped into a small negative range: z = 750000 gives
                            // -49.95 and z = 1500000 gives -99.9.
                            GL.Vertex3(current.verticies[index].x, current.verticies[index].y, current.verticies[index].z * -99.9f / (float)MeshManager.DEPTH_MAX);
                        }
                        GL.End();
                        if (Log.IsLoggingDrawCall)
                        {
                            Log.AddLogDrawCall(material, 1);
                        }
                    }
                }
            }
            GL.PopMatrix();
        }
        
        public void RemoveInvalidMeshes()
        {
            List<Material> list = null;
            // Walks backward so RemoveAt on sortedMeshList_ is safe. Dictionary removals are
            // applied after the loop from the collected materials.
            for (int i = this.sortedMeshList_.Count - 1; i >= 0; i--)
            {
                KeyValuePair<Material, MeshBuilder> item = this.sortedMeshList_[i];
                Image image = item.Key.GetImage();
                if (item.Key.IsDisposed || (image != null && image.IsDisposed))
                {
                    item.Value.Dispose();
                    if (list == null)
                    {
                        list = new List<Material>();
                    }
                    list.Add(item.Key);
                    // Also removes any draw-list entries using the dead material. This shrinks the
                    // pool itself and lowers layerMeshesNum_, so RenderMesh never touches a
                    // disposed material.
                    for (int j = this.layerMeshesNum_ - 1; j >= 0; j--)
                    {
                        if (this.layerMeshes_[j].Material == item.Key)
                        {
                            this.layerMeshes_.RemoveAt(j);
                            this.layerMeshesNum_--;
                        }
                    }
                    this.sortedMeshList_.RemoveAt(i);
                }
            }
            if (list != null)
            {
                foreach (Material current in list)
                {
                    this.meshList_.Remove(current);
                }
            }
        }
        
        /// <summary>
        /// Uses the same disposed-material-or-image test as RemoveInvalidMeshes but changes
        /// nothing, returning true on the first match.
        /// </summary>
        public bool CheckBrokenMesh()
        {
            foreach (KeyValuePair<Material, MeshBuilder> current in this.meshList_)
            {
                Material key = current.Key;
                if (key.IsDisposed || (key.GetImage() != null && key.GetImage().IsDisposed))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Example without back or low depth: depth 100 gives CurrentDepth 750000 - 100 = 749900.
        /// With back, GetDepthBack adds -750000, so the result is 1499900. Larger caller depths
        /// therefore give smaller CurrentDepth values.
        /// </summary>
        public void SetDepth(int depth, bool back = false)
        {
            int num = depth;
            if (back)
            {
                num += this.GetDepthBack();
            }
            if (this.isLowDepth_)
            {
                // GetDepthBack divides by the same factor, so after this multiply the back offset
                // stays about -750000 while the caller depth is scaled.
                num = (int)((float)num * Offscreen.lowDepthScaling_);
            }
            depth = MeshManager.DEPTH_MAX / 2 - num;
            // The outgoing CurrentDepth is folded into frontDepth_ before being replaced, so the
            // value just set is only recorded by a later SetDepth.
            if (this.CurrentDepth < this.frontDepth_)
            {
                this.frontDepth_ = this.CurrentDepth;
            }
            this.CurrentDepth = (float)depth;
        }
        
        public void SetDepthLayer(int layer)
        {
            this.CurrentDepthLayer = layer;
        }
        
        public int GetDepthLayer()
        {
            return this.CurrentDepthLayer;
        }
        
        public int GetDepthBack()
        {
            // Divided in low-depth mode so that SetDepth's later multiply restores roughly
            // -750000.
            int num = -(MeshManager.DEPTH_MAX / 2);
            if (this.isLowDepth_)
            {
                num = (int)((float)num / Offscreen.lowDepthScaling_);
            }
            return num;
        }
        
        public int GetDepthMin()
        {
            // Together with GetDepthMax this gives the inclusive range -749999 to 750000.
            return -MeshManager.DEPTH_MAX / 2 + 1;
        }
        
        public int GetDepthMax()
        {
            return MeshManager.DEPTH_MAX / 2;
        }
        
        public void SetDepthFront()
        {
            if (this.frontDepth_ < this.CurrentDepth)
            {
                this.CurrentDepth = this.frontDepth_;
            }
        }
        
        /// <summary>
        /// Disposes only builders that currently hold triangles, then empties both lookups and
        /// marks the draw list empty; the LayerMesh pool itself is kept.
        /// </summary>
        public void Clear()
        {
            using (Dictionary<Material, MeshBuilder>.Enumerator enumerator = this.meshList_.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<Material, MeshBuilder> current = enumerator.Current;
                    if (current.Value.GetTriangleCount() > 0)
                    {
                        current.Value.Dispose();
                    }
                }
            }
            this.meshList_.Clear();
            this.sortedMeshList_.Clear();
            this.layerMeshesNum_ = 0;
        }
        
        public bool IsDynamic() {
            return this.dynamic_;
        }
        
        public bririlin.unity.ui.Graphics GetGraphics() {
            return this.graphics_;
        }
        
        /// <summary>
        /// Builds the draw list from sortedMeshList_. For each builder layer whose groups hold any
        /// indices, it records the min and max layer number, takes a pooled entry (growing the pool
        /// if needed), converts the groups to Unity meshes when an Offscreen exists, and sets the
        /// entry's sort key.
        /// </summary>
        public void UpdateLayerMeshes() {
            int minLayer = int.MaxValue;
            int maxLayer = int.MinValue;
            this.layerMeshesNum_ = 0;
            foreach (KeyValuePair<Material, MeshBuilder> current in this.sortedMeshList_)
            {
                MeshBuilder value = current.Value;
                foreach (MeshBuilder.Layer current2 in value.layers.Values)
                {
                    int indexCount = 0;
                    foreach (MeshBuilder.Group current3 in current2.groups)
                    {
                        indexCount += current3.indexCount;
                    }
                    if (indexCount <= 0)
                    {
                    }
                    else
                    {
                        if (current2.layer < minLayer)
                        {
                            minLayer = current2.layer;
                        }
                        if (current2.layer > maxLayer)
                        {
                            maxLayer = current2.layer;
                        }
                        if (this.layerMeshesNum_ >= this.layerMeshes_.Count)
                        {
                            this.layerMeshes_.Add(new MeshManager.LayerMesh());
                        }
                        if (this.offscreen_ != null)
                        {
                            foreach (MeshBuilder.Group current4 in current2.groups)
                            {
                                if (current4.indexCount <= 0)
                                {
                                }
                                else
                                {
                                    // Each non-empty group is reconverted on every call, so
                                    // offscreen meshes always match this frame's geometry.
                                    current4.mesh = value.ConvertMesh(current4);
                                    current4.mesh.Optimize();
                                    current4.mesh.RecalculateBounds();
                                }
                            }
                        }
                        this.layerMeshes_[this.layerMeshesNum_].Init(current.Key, current2);
                        this.layerMeshesNum_++;
                    }
                }
            }
            // Sorting is skipped when every entry shares one layer number, relying on the
            // RenderQueue order already given by sortedMeshList_. QuickSort is not stable, so
            // entries with equal Queue may swap.
            if (this.layerMeshesNum_ > 0 && minLayer != maxLayer)
            {
                this.QuickSort(this.layerMeshes_, 0, this.layerMeshesNum_ - 1);
            }
        }
        
        /// <summary>
        /// Same rebuild as UpdateLayerMeshes, except changed groups first pass meshRecordList_ to
        /// UpdateRemoveMesh and only changed groups are reconverted. It also clears
        /// AlterStaticMesh.
        /// </summary>
        internal void EndAlterRender()
        {
            int minLayer = int.MaxValue;
            int maxLayer = int.MinValue;
            this.AlterStaticMesh = false;
            this.layerMeshesNum_ = 0;
            foreach (KeyValuePair<Material, MeshBuilder> current in this.sortedMeshList_)
            {
                MeshBuilder value = current.Value;
                foreach (MeshBuilder.Layer current2 in value.layers.Values)
                {
                    int indexCount = 0;
                    foreach (MeshBuilder.Group current3 in current2.groups)
                    {
                        if (current3.change)
                        {
                            current3.UpdateRemoveMesh(this.meshRecordList_);
                        }
                        indexCount += current3.indexCount;
                    }
                    if (indexCount <= 0)
                    {
                    }
                    else
                    {
                        if (current2.layer < minLayer)
                        {
                            minLayer = current2.layer;
                        }
                        if (current2.layer > maxLayer)
                        {
                            maxLayer = current2.layer;
                        }
                        if (this.layerMeshesNum_ >= this.layerMeshes_.Count)
                        {
                            this.layerMeshes_.Add(new MeshManager.LayerMesh());
                        }
                        if (this.offscreen_ != null)
                        {
                            foreach (MeshBuilder.Group current4 in current2.groups)
                            {
                                if (current4.indexCount <= 0 || !current4.change)
                                {
                                }
                                else
                                {
                                    current4.mesh = value.ConvertMesh(current4);
                                    current4.mesh.Optimize();
                                    current4.mesh.RecalculateBounds();
                                }
                            }
                        }
                        this.layerMeshes_[this.layerMeshesNum_].Init(current.Key, current2);
                        this.layerMeshesNum_++;
                    }
                }
            }
            if (this.layerMeshesNum_ > 0 && minLayer != maxLayer)
            {
                this.QuickSort(this.layerMeshes_, 0, this.layerMeshesNum_ - 1);
            }
        }
        
        /// <summary>
        /// Sorts the inclusive range [i, j] by ascending Queue and stops when the range has one
        /// element or all keys are equal.
        /// </summary>
        private void QuickSort(List<LayerMesh> a, int i, int j)
        {
            if (i == j)
            {
                return;
            }
            int num = this.Pivot(a, i, j);
            if (num != -1)
            {
                int j2 = this.Partition(a, i, j, a[num].Queue);
                this.QuickSort(a, i, j2 - 1);
                this.QuickSort(a, j2, j);
            }
        }
        
        /// <summary>
        /// Returns the larger of a[i] and the first later key that differs, or -1 if all keys are
        /// equal. Example: queues [5, 5, 3] give index 0 (pivot 5).
        /// </summary>
        private int Pivot(List<LayerMesh> a, int i, int j)
        {
            int num = i + 1;
            while (num <= j && a[i].Queue == a[num].Queue)
            {
                num++;
            }
            if (num > j)
            {
                return -1;
            }
            if (a[i].Queue >= a[num].Queue)
            {
                return i;
            }
            return num;
        }
        
        /// <summary>
        /// Moves keys below x to the left and keys at or above x to the right, returning where the
        /// upper part starts. Because the pivot is the larger of two distinct keys, both parts are
        /// non-empty. Example: [5, 5, 3] with x = 5 swaps to [3, 5, 5] and returns 1.
        /// </summary>
        private int Partition(List<LayerMesh> a, int i, int j, int x)
        {
            int num = i;
            int num2 = j;
            while (num <= num2)
            {
                while (num <= j && a[num].Queue < x)
                {
                    num++;
                }
                while (num2 >= i && a[num2].Queue >= x)
                {
                    num2--;
                }
                if (num > num2)
                {
                    break;
                }
                LayerMesh value = a[num];
                a[num] = a[num2];
                a[num2] = value;
            }
            return num;
        }
    }
}
