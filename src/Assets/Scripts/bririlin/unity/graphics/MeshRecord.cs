/*
 * Tracks which index ranges were added to which MeshBuilder groups so Delete can remove them
 * again. Add stores each group and its {start, length} pair at matching positions in two parallel
 * lists; Combine appends another record's pairs, and Dispose nulls both lists, making Delete
 * return false.
 */
using System.Collections.Generic;

namespace bririlin.unity.graphics
{
    public class MeshRecord
    {
        internal List<MeshBuilder.Group> Groups = new List<MeshBuilder.Group>();
        internal List<int[]> Indicies = new List<int[]>();

        public MeshRecord() {}
        
        internal void Add(MeshBuilder.Group group, int index, int length) {
            this.Groups.Add(group);
            this.Indicies.Add(new int[] { index, length });
        }
        
        internal void Dispose() {
            this.Groups.Clear();
            this.Groups = null;
            this.Indicies.Clear();
            this.Indicies = null;
        }
        
        public bool Delete() {
            if (this.Indicies == null || this.Groups == null) {
                return false;
            }
            for (int i = this.Groups.Count - 1; i >= 0; i--) {
                // Ranges are visited newest first; within one, start 4 length 2 removes index 4
                // then 5.
                for (int j = 0; j < this.Indicies[i][1]; j++) {
                    this.Groups[i].RemoveIndex(this.Indicies[i][0] + j);
                }
            }
            return true;
        }
        
        public void Combine(MeshRecord record) {
            if (this.Groups == null) {
                this.Groups = new List<MeshBuilder.Group>();
            }
            if (this.Indicies == null) {
                this.Indicies = new List<int[]>();
            }
            if (record.Groups == null) {
                return;
            }
            for (int i = 0; i < record.Groups.Count; i++) {
                this.Groups.Add(record.Groups[i]);
                // The int[] pair is shared with record, not copied.
                this.Indicies.Add(record.Indicies[i]);
            }
        }
        
        /// <summary>
        /// Returns the non-null argument; when both are set, record2's entries are appended to
        /// record1, which is returned.
        /// </summary>
        public static MeshRecord Combine(MeshRecord record1, MeshRecord record2) {
            if (record1 == null) {
                return record2;
            }
            if (record1 != null && record2 == null) {
                return record1;
            }
            record1.Combine(record2);
            return record1;
        }
    }
}
