using System;

namespace bririlin.unity.io
{
	/// <summary>
	/// 記録の検査値が合わない (壊れている・改ざんされた) ファイル.</summary>
	public class IllegalFileException : Exception
	{
	}
}
