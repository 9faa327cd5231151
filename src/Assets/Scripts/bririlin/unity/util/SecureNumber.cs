/*
 * Keeps a long twice: once plain in np and once XOR-masked in nq with a random mask chosen on each
 * SetLong. GetLong decodes nq, and if np disagrees it adds one to the static counter shared by
 * every instance and restores np. The narrower getters truncate the decoded long.
 */
using bririlin.unity.util;
using java.lang;
using java.util;

/// <summary>
/// 不正操作から値の転記ができる数値クラスの基底クラスです.<br>
/// 各数値クラス型を利用します。
/// </summary>
namespace bririlin.unity.util {
public abstract class SecureNumber {

	// 数値を保持する変数
	protected static long hacking_	= 0;
	/// <summary>
	/// Shared by all instances and created lazily on the first SetLong.
	/// </summary>
	protected static JRandom random_ = null;
	
	protected long bitmask_;
	
	protected long np;
	protected long nq;
	
	private object lock_set_long = new object();
	private object lock_get_long = new object();
	
	// -----------------------------------------------------------------------------
	// コンストラクタ
	
	public SecureNumber() {
	}

	public SecureNumber(long value) {
		SetLong(value);
	}
	
	public SecureNumber(SecureNumber src) {
		// Copies the decoded value of src and re-encodes it under a new mask of its own.
		SetLong(src.GetLong());
	}

	// -----------------------------------------------------------------------------
	// 定数の設定と取得
	
	/// <summary>
	/// 値を乱数列として保存します.
	/// </summary>
	/// <param name='value'>
	/// アクセスレベルを気にしない値
	/// </param>
	protected SecureNumber SetLong(long value) {
		lock(lock_set_long) {
		// まだ作成していなかったら作成する.
		if(random_ == null) {
			random_ = new java.util.JRandom();
		}
		// ビットマスク作成
		bitmask_ = 2 | 32 | random_.NextInt();
		
		np = value;
		nq = Generate(value);
		}
		return this;
	}
	
	/// <summary>
	/// 乱数列から値のくみ上げを行います.
	/// </summary>
	/// <returns>
	/// 保存されている値
	/// </returns>
	protected byte GetByte() {
		return (byte)GetLong();
	}

	protected short GetShort() {
		return (short)GetLong();
	}

	protected int GetInt() {
		return (int)GetLong();
	}
	
	protected long GetLong() {
		lock(lock_get_long) {
		long value = Generate(nq);
		
		// 計算した結果と実際に保存したデータに差異があれば更新する
		if(value != np) {
			hacking_++;
			np = value;
		}

		return value;
		}
	}
	
	private long Generate(long value) {
		// Works out to value XOR bitmask_, so applying it twice returns the input; for example,
		// value 5 with mask 34 gives 39, and 39 gives 5 again.
		return (~(value | ~bitmask_) | (value & ~bitmask_));
	}
	
	public override string ToString() {
		return JString.ValueOf(GetLong());
	}
	
	public static long GetHackingCount() {
		return hacking_;
	}
	
	public override int GetHashCode() { return base.GetHashCode(); }
}

}
