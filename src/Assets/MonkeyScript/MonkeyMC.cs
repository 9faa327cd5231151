using System.Collections.Generic;

namespace Assets.MonkeyScript
{
    /// <summary>
    /// 存档差分上传: 上次上传的存档与差分节点
    /// </summary>
    public class MonkeyMC
    {
        public class PatchNode
        {
            public int index;
            public int len;
            public byte[] bytesPatch;
        }

        public class BinPatchNode
        {
            public bool isOK;
            public int LastIndex;
            public List<PatchNode> PatchNodeList = new List<PatchNode>();
            public List<PatchNode> ExtNodeList = new List<PatchNode>();
            public List<PatchNode> RemoveNodeList = new List<PatchNode>();
        }

        public static byte[] LastSystemData = null;
        public static byte[] LastGameData = null;
        public static byte[] B_GamePatchLastData = null;
        public static int I_GameStartIndex = 0;
        public static int I_GameEndIndex = 0;
        public static int I_GameLastStartIndex = 0;
        public static int I_GameLastEndIndex = 0;
        public static BinPatchNode[] GameUpdateDataBinNode = new BinPatchNode[0];
        //差分已发送, 等待服务器确认
        public static bool B_GameUpdateWaiting = false;

        /// <summary>
        /// 比较新旧数据: 改变的段为patch, 新增的尾部为ext, 删除的尾部为remove. 没有旧数据时返回false(需整体上传)
        /// </summary>
        public static bool DoPatchFile(byte[] oldData, byte[] newData, List<PatchNode> patchList, List<PatchNode> extList, List<PatchNode> removeList)
        {
            if (oldData == null || newData == null)
                return false;
            int common = System.Math.Min(oldData.Length, newData.Length);
            for (int i = 0; i < common; i++)
            {
                if (oldData[i] == newData[i])
                    continue;
                int start = i;
                while (i < common && oldData[i] != newData[i])
                    i++;
                patchList.Add(MakeNode(newData, start, i - start));
            }
            if (newData.Length > common)
                extList.Add(MakeNode(newData, common, newData.Length - common));
            if (oldData.Length > common)
                removeList.Add(new PatchNode { index = common, len = oldData.Length - common });
            return true;
        }

        /// <summary>
        /// 检查差分节点作用于旧数据后是否得到新数据
        /// </summary>
        public static bool DoCheckFile(byte[] oldData, byte[] newData, List<PatchNode> patchList, List<PatchNode> extList, List<PatchNode> removeList)
        {
            List<byte> data = new List<byte>(oldData);
            foreach (PatchNode node in removeList)
                data.RemoveRange(node.index, System.Math.Min(node.len, data.Count - node.index));
            foreach (PatchNode node in extList)
                data.InsertRange(System.Math.Min(node.index, data.Count), node.bytesPatch);
            foreach (PatchNode node in patchList)
                for (int i = 0; i < node.len && node.index + i < data.Count; i++)
                    data[node.index + i] = node.bytesPatch[i];
            return System.Linq.Enumerable.SequenceEqual(data, newData);
        }

        private static PatchNode MakeNode(byte[] data, int index, int len)
        {
            PatchNode node = new PatchNode { index = index, len = len, bytesPatch = new byte[len] };
            System.Array.Copy(data, index, node.bytesPatch, 0, len);
            return node;
        }
    }
}
