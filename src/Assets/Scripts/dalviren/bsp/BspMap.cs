/*
 * Indexes objects by the grid cells their rectangles cover, so that an area query only looks at
 * nearby objects. Add asks each object for its rectangle and turns it into an inclusive cell
 * range. It then grows the grid through Expand and stores one shared BspContents entry in every
 * covered cell, handing the object a BspKey that points back to that entry. Update and Remove find
 * the entry through that key, so an object must keep the key it was given. GetRange walks the
 * cells under a query rectangle and uses each entry's check_ flag to report an object once, even
 * when it spans several cells.
 */
using System.Collections.Generic;
using UnityEngine;

namespace dalviren.bsp
{
    /// <summary>
    /// One registration per object; the same instance sits in the list of every cell the object
    /// covers, so removal means taking this reference out of each of those cells.
    /// </summary>
    internal class BspContents
    {
        internal IBspObject contents_;
        /// <summary>
        /// Cell range the entry is currently stored under; Remove and Update walk exactly these
        /// cells, so it must stay in step with the node lists.
        /// </summary>
        internal BspRange range_;
        /// <summary>
        /// Scratch flag set while GetRange collects results and cleared before it returns, so it is
        /// false between calls.
        /// </summary>
        internal bool check_;

        internal BspContents(IBspObject contents)
        {
            contents_ = contents;
        }
    }

    /// <summary>
    /// Handle stored on the object through SetBspKey; a null key is how Update and Remove tell that
    /// the object is not registered.
    /// </summary>
    public class BspKey
    {
        internal BspContents contents_;

        internal BspKey(BspContents contents)
        {
            contents_ = contents;
        }
    }

    /// <summary>
    /// 矩形を持つオブジェクトを格子状のセルに登録し、範囲検索を行う。
    /// </summary>
    public class BspMap<T> where T : IBspObject
    {
        /// <summary>
        /// Added to a cell index to get the array index, so cell -offsetX_ sits in column 0;
        /// offsets only grow, which lets the grid hold negative cells.
        /// </summary>
        private int offsetX_;
        private int offsetY_;
        /// <summary>
        /// Cell size in world units and the divisor in GetBspPoints; a zero size makes the integer
        /// division there throw.
        /// </summary>
        private int bspWidth_;
        private int bspHeight_;
        /// <summary>
        /// Rows indexed by y, columns by x; every row has the same length, which Expand relies on
        /// when it reads nodes_[0].Length.
        /// </summary>
        private BspNode[][] nodes_;
        /// <summary>
        /// Registered objects in insertion order, backing Count and the indexer.
        /// </summary>
        private List<T> list_;
        /// <summary>
        /// Reusable buffers for GetRange; both grow when needed and are never shrunk.
        /// </summary>
        private BspContents[] bspList_ = new BspContents[10];
        private T[] bspResult_ = new T[10];

        /// <param name="width">セルの幅</param>
        /// <param name="height">セルの高さ</param>
        public BspMap(int width, int height)
        {
            bspWidth_ = width;
            bspHeight_ = height;
            // The grid starts as the single cell (0,0) with zero offsets, and Expand enlarges it
            // on demand.
            nodes_ = new BspNode[1][];
            for (int y = 0; y < nodes_.Length; y++)
            {
                nodes_[y] = new BspNode[1];
                for (int x = 0; x < nodes_[y].Length; x++)
                {
                    nodes_[y][x] = new BspNode();
                }
            }
            list_ = new List<T>();
        }

        /// <summary>
        /// 指定範囲が収まるようにセルの配列を広げる。
        /// </summary>
        private void Expand(BspRange range)
        {
            int width = nodes_[0].Length;
            int height = nodes_.Length;
            int newOffsetX = offsetX_;
            int newOffsetY = offsetY_;
            // A range reaching further into negative cells than the current offset raises the
            // offset, so that its lowest cell lands at index 0.
            if (-range.X1 > newOffsetX) newOffsetX = -range.X1;
            if (-range.Y1 > newOffsetY) newOffsetY = -range.Y1;
            // Raising the offset shifts existing cells right or down, so the size grows by the
            // same amount before the far edge is checked. Example: a 1x1 grid with offset 0 and a
            // range X1=-2..X2=1 gives newOffsetX 2, width 1+2=3, then 2+1+1=4.
            width += newOffsetX - offsetX_;
            height += newOffsetY - offsetY_;
            if (newOffsetX + range.X2 + 1 > width) width = newOffsetX + range.X2 + 1;
            if (newOffsetY + range.Y2 + 1 > height) height = newOffsetY + range.Y2 + 1;

            // Rebuilds only when the size or an offset changes; the grid is never shrunk.
            if (nodes_.Length < height || nodes_[0].Length < width || newOffsetX != offsetX_ || newOffsetY != offsetY_)
            {
                BspNode[][] expanded = new BspNode[height][];
                for (int y = 0; y < expanded.Length; y++)
                {
                    expanded[y] = new BspNode[width];
                    for (int x = 0; x < expanded[y].Length; x++)
                    {
                        // Maps a new index back to the old array by undoing the offset shift. In
                        // the example above, new column 2 is old column 0, and columns 0, 1 and 3
                        // get fresh empty nodes.
                        int oldX = x - (newOffsetX - offsetX_);
                        int oldY = y - (newOffsetY - offsetY_);
                        if (0 <= oldY && oldY < nodes_.Length && 0 <= oldX && oldX < nodes_[0].Length)
                        {
                            // Existing nodes are moved rather than recreated, so entries already
                            // registered stay reachable at offset plus cell.
                            expanded[y][x] = nodes_[oldY][oldX];
                        }
                        else
                        {
                            expanded[y][x] = new BspNode();
                        }
                    }
                }
                nodes_ = expanded;
                offsetX_ = newOffsetX;
                offsetY_ = newOffsetY;
            }
        }

        public void Add(T contents)
        {
            Rect rect;
            // An object that reports no rectangle is not registered and gets no key.
            if (!contents.GetBspRect(out rect))
            {
                return;
            }
            BspRange range = GetBspPoints(rect);
            // Must run before indexing, since the range may include cells outside the current
            // grid.
            Expand(range);
            BspContents entry = new BspContents(contents);
            entry.range_ = range;
            // The key is set before the cells are filled; Remove and Update later use it to find
            // this entry.
            entry.contents_.SetBspKey(new BspKey(entry));
            for (int y = range.Y1; y <= range.Y2; y++)
            {
                for (int x = range.X1; x <= range.X2; x++)
                {
                    nodes_[offsetY_ + y][offsetX_ + x].list_.Add(entry);
                }
            }
            list_.Add(contents);
        }

        public void Remove(T contents)
        {
            // Objects that are unregistered or already removed are ignored.
            if (contents.GetBspKey() == null)
            {
                return;
            }
            BspContents entry = contents.GetBspKey().contents_;
            BspRange range = entry.range_;
            // Offsets may have grown since the entry was added, but Expand shifted the nodes by
            // the same amount, so offset plus cell still addresses the cells it was stored in.
            for (int y = range.Y1; y <= range.Y2; y++)
            {
                for (int x = range.X1; x <= range.X2; x++)
                {
                    nodes_[offsetY_ + y][offsetX_ + x].list_.Remove(entry);
                }
            }
            list_.Remove(contents);
            // Clearing the key lets a later Add or Update register the object again.
            contents.SetBspKey(null);
        }

        /// <summary>
        /// オブジェクトの矩形が変わった場合に登録セルを更新する。未登録なら追加する。
        /// </summary>
        public void Update(T contents)
        {
            BspKey key = contents.GetBspKey();
            if (key == null)
            {
                // An object with no key is registered afresh.
                Add(contents);
                return;
            }
            Rect rect;
            if (!contents.GetBspRect(out rect))
            {
                // If the object now reports no rectangle, it stays under its old cells.
                return;
            }
            BspContents entry = key.contents_;
            BspRange newRange = GetBspPoints(rect);
            // BspRange does not override Equals, so this is the default struct comparison of all
            // four fields. An unchanged cell range needs no work, even if the rectangle moved
            // within its cells.
            if (newRange.Equals(entry.range_))
            {
                return;
            }
            Expand(newRange);

            // 新しい範囲から外れたセルから外す
            for (int y = entry.range_.Y1; y <= entry.range_.Y2; y++)
            {
                for (int x = entry.range_.X1; x <= entry.range_.X2; x++)
                {
                    // Cells in both ranges keep their reference, so each cell ends up with exactly
                    // one copy of the entry.
                    if (newRange.X1 <= x && x <= newRange.X2 && newRange.Y1 <= y && y <= newRange.Y2)
                    {
                        continue;
                    }
                    nodes_[offsetY_ + y][offsetX_ + x].list_.Remove(entry);
                }
            }
            // 新しく範囲に入ったセルに加える
            for (int y = newRange.Y1; y <= newRange.Y2; y++)
            {
                for (int x = newRange.X1; x <= newRange.X2; x++)
                {
                    if (entry.range_.X1 <= x && x <= entry.range_.X2 && entry.range_.Y1 <= y && y <= entry.range_.Y2)
                    {
                        continue;
                    }
                    nodes_[offsetY_ + y][offsetX_ + x].list_.Add(entry);
                }
            }
            // The range is stored only after both passes, because each pass tests against the
            // other range.
            entry.range_ = newRange;
        }

        /// <summary>
        /// Copies the shared buffer into a new array of the exact count, so the caller may keep it.
        /// </summary>
        public T[] GetRange(float x, float y, float width, float height)
        {
            T[] found;
            int count = GetRange(x, y, width, height, out found);
            T[] result = new T[count];
            System.Array.Copy(found, result, count);
            return result;
        }

        /// <summary>
        /// 指定範囲に掛かるセルのオブジェクトを重複なく取得する。
        /// list は内部バッファで、有効な要素数が戻り値となる。
        /// </summary>
        public int GetRange(float x, float y, float width, float height, out T[] list)
        {
            int count = 0;
            // Query cells outside the grid are skipped by the bounds check below; the grid is not
            // expanded for queries.
            BspRange range = GetBspPoints(new Rect(x, y, width, height));
            for (int cy = range.Y1; cy <= range.Y2; cy++)
            {
                for (int cx = range.X1; cx <= range.X2; cx++)
                {
                    int nodeX = offsetX_ + cx;
                    int nodeY = offsetY_ + cy;
                    if (0 <= nodeY && nodeY < nodes_.Length && 0 <= nodeX && nodeX < nodes_[nodeY].Length)
                    {
                        BspNode node = nodes_[nodeY][nodeX];
                        for (int i = 0; i < node.list_.Count; i++)
                        {
                            // An entry already taken from an earlier cell is skipped, so an object
                            // spanning several cells appears once.
                            if (node.list_[i].check_)
                            {
                                continue;
                            }
                            node.list_[i].check_ = true;
                            // The collection buffer doubles when full, e.g. from 10 to 20 on the
                            // eleventh hit.
                            if (count >= bspList_.Length)
                            {
                                BspContents[] grown = new BspContents[bspList_.Length * 2];
                                System.Array.Copy(bspList_, grown, bspList_.Length);
                                bspList_ = grown;
                            }
                            bspList_[count] = node.list_[i];
                            count++;
                        }
                    }
                }
            }
            if (count > bspResult_.Length)
            {
                bspResult_ = new T[count];
            }
            // Every collected entry has its flag cleared here, restoring the all-false state for
            // the next query.
            for (int i = 0; i < count; i++)
            {
                bspList_[i].check_ = false;
                bspResult_[i] = (T)bspList_[i].contents_;
            }
            // The returned array is the shared bspResult_; it can be longer than count, and the
            // next query overwrites it.
            list = bspResult_;
            return count;
        }

        /// <summary>
        /// Converts a rectangle to the inclusive range of cells it overlaps. The far edge uses
        /// width - 1, so a rectangle ending exactly on a cell boundary does not claim the next
        /// cell. Example with 32x32 cells: (0,0,64,32) gives x2=63 and y2=31, so cells 0..1 by
        /// 0..0.
        /// </summary>
        private BspRange GetBspPoints(Rect rect)
        {
            int x1 = (int)rect.x;
            int y1 = (int)rect.y;
            int x2 = (int)(rect.x + rect.width - 1f);
            int y2 = (int)(rect.y + rect.height - 1f);
            // Negative coordinates map to negative cell indices through this branch, e.g. -1 with
            // width 32 gives -(1/32)-1 = -1.
            x1 = x1 < 0 ? -(-x1 / bspWidth_) - 1 : x1 / bspWidth_;
            y1 = y1 < 0 ? -(-y1 / bspHeight_) - 1 : y1 / bspHeight_;
            x2 = x2 < 0 ? -(-x2 / bspWidth_) - 1 : x2 / bspWidth_;
            y2 = y2 < 0 ? -(-y2 / bspHeight_) - 1 : y2 / bspHeight_;
            return new BspRange(x1, y1, x2, y2);
        }

        public int Count
        {
            get { return list_.Count; }
        }

        public T this[int index]
        {
            get { return list_[index]; }
        }
    }

    /// <summary>
    /// Holds the entry of every object whose cell range includes this cell.
    /// </summary>
    internal class BspNode
    {
        internal List<BspContents> list_ = new List<BspContents>();

        public BspNode()
        {
        }
    }

    /// <summary>
    /// Inclusive cell bounds from GetBspPoints; every loop over a range runs from X1 to X2 and Y1
    /// to Y2 inclusive.
    /// </summary>
    internal struct BspRange
    {
        internal int X1;
        internal int Y1;
        internal int X2;
        internal int Y2;

        internal BspRange(int x1, int y1, int x2, int y2)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }
    }
}
