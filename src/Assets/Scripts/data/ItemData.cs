/*
 * Holds one item's table row and its per-game shop state: stock for sale, counts bought and used,
 * arrival month and current price. Load parses a tab-separated row, NewGame sets stock and price
 * from the purchase data, and Serialize and Deserialize save those fields in one fixed order.
 * Category lookups go through the shared AppData, so the item's category flags decide both its
 * purchase cost and whether it is marked new.
 */
using System;

using bririlin.unity.util;
using java.io;
using java.lang;

using main;

namespace data {
	public class ItemData : BaseData {
		/// 入荷した
		public static int FLAG_ARRIVAL = 1;
		/// ユニーク
		public static int FLAG_UNIQUE = 2;
		/// 無限
		public static int FLAG_INFINITY = 4;
		/// 自動で入荷する
		public static int FLAG_AUTO_ARRIVAL = 8;

		/// 値段
		public static int PURCHASE_PRICE = 0;
		/// 個数
		public static int PURCHASE_NUM = 1;
		/// 値上がり具合
		public static int PURCHASE_RAISE = 2;

		/// トレードオフ：満足度
		public static int TRADEEFF_SATISFACTION = -1;
		/// トレードオフ：お金
		public static int TRADEEFF_MONEY = -2;
		
		/// <summary>
		/// Index into arrivalData_, like the three indices after it.
		/// </summary>
		public static int ARRIVAL_MAX = 0;
		/// 入荷間隔
		public static int ARRIVAL_INTERVAL = 1;
		/// 捨てられた物
		public static int ARRIVAL_THROW_INTERVAL = 2;
		/// 入荷難易度
		public static int ARRIVAL_DIFFICULTY = 3;
		
		/// 状態：未発見
		public static int STATE_UNFINDED = 0;
		/// 状態：発見
		public static int STATE_FINDED = 1;
		
		/// <summary>
		/// Shared by all instances and set by the first constructor call; categoryData_ is reached
		/// through it.
		/// </summary>
		public static AppData apdat_;

		public string name_;
		public int category_;
		public int icon_;
		public int preciousLevel_;			// 限定個数
		public int have_;
		public int findTiming_;
		public int[] arrivalData_;
		public int[] purchaseData_;
		public int[][] purchaseScript_;
		public int[] useFacility_;
		public int[][][] useEffect_;
		public int[][] data_;
		public int[][] termsScript_;
		public int[][] execsScript_;
		public string explain_;

		public int state_;
		public int saleNum_;
		public int buyNum_;
		public int useNum_;
		public int arrivalMonth_;
		public int price_;
		public bool new_;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ItemData(int no, string src) {
			if(apdat_==null) apdat_=AppData.GetInstance();
			id_=no;
			Load(src);
		}

		/// <summary>
		/// データのロード
		/// </summary>
		public void Load(string src) {
			int cnt=0;
			string[] fields = StringUtil.Split(src, "\t");
			
			name_ = fields[cnt++];
			category_ = JInteger.ParseInt(fields[cnt++]);
			icon_ = JInteger.ParseInt(fields[cnt++]);
			// In the row, have_ comes before preciousLevel_, which is the reverse of the field
			// order above, so these reads must keep the row's order.
			have_ = JInteger.ParseInt(fields[cnt++]);
			preciousLevel_ = JInteger.ParseInt(fields[cnt++]);
			findTiming_ = JInteger.ParseInt(fields[cnt++]);
			arrivalData_ = AppData.GetIntArray(fields[cnt++]);
			purchaseData_ = AppData.GetIntArray(fields[cnt++]);
			purchaseScript_ = EventData.ReadScript(fields[cnt++]);
			useFacility_ = AppData.GetIntArray(fields[cnt++]);
			string[] useEffectStrAry;
			// The use-effect column holds one 2D int table per entry, separated by @.
			useEffectStrAry = StringUtil.Split(fields[cnt++], "@");
			useEffect_ = new int[useEffectStrAry.Length][][];
			for (int i = 0; i < useEffect_.Length; i++) {
				useEffect_[i] = AppData.GetInt2Array(useEffectStrAry[i]);
			}
			data_ = AppData.GetInt2Array(fields[cnt++]);
			termsScript_ = EventData.ReadScript(fields[cnt++]);
			execsScript_ = EventData.ReadScript(fields[cnt++]);
			explain_ = fields[cnt++];

			flag_ = JInteger.ParseInt(fields[cnt++]);
		}

		/// <summary>
		/// CategoryData
		/// </summary>
		public CategoryData GetCategoryData() {
			// category_ indexes categoryData_ directly, so it must be a valid index into that
			// array.
			return apdat_.categoryData_[category_];
		}

		/// <summary>
		/// カテゴリにフラグがあるかチェックする
		/// </summary>
		public bool CheckCategory(int flag) {
			return GetCategoryData().Check(flag);
		}

		/// <summary>
		/// ゲーム開始
		/// </summary>
		public void NewGame() {
			// Stock and price start from the PURCHASE_NUM and PURCHASE_PRICE entries of
			// purchaseData_.
			saleNum_ = purchaseData_[PURCHASE_NUM];
			buyNum_ = 0;
			useNum_ = 0;
			state_ = STATE_UNFINDED;
			new_ = false;
			arrivalMonth_ = 0;
			price_ = purchaseData_[PURCHASE_PRICE];
		}

		/// <summary>
		/// 復元
		/// </summary>
		public void Deserialize(InputStream stream) {
			// Reads mirror Serialize: three ints, state as a byte, the new flag, then two ints.
			saleNum_ = StreamUtil.ReadInt(stream);
			buyNum_ = StreamUtil.ReadInt(stream);
			useNum_ = StreamUtil.ReadInt(stream);
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
			arrivalMonth_ = StreamUtil.ReadInt(stream);
			price_ = StreamUtil.ReadInt(stream);
		}

		/// <summary>
		/// 購入時の値段を取得（買わない場合0を返す）
		/// </summary>
		public int GetPurchaseCost2() {
			// An item whose category lacks FLAG_SALE costs 0; otherwise it costs the current
			// price_, not the table price.
			if (!CheckCategory(CategoryData.FLAG_SALE)) {
				return 0;
			}
			return price_;
		}

		/// <summary>
		/// 保存
		/// </summary>
		public void Serialize(OutputStream os) {
			StreamUtil.WriteInt(os, saleNum_);
			StreamUtil.WriteInt(os, buyNum_);
			StreamUtil.WriteInt(os, useNum_);
			StreamUtil.WriteByte(os, (byte)state_);
			StreamUtil.WriteBoolean(os, new_);
			StreamUtil.WriteInt(os, arrivalMonth_);
			StreamUtil.WriteInt(os, price_);
		}

		/// <summary>
		/// 購入時の値段を取得（買わない場合0を返す）
		/// </summary>
		public int GetPurchaseCost() {
			// Same rule as GetPurchaseCost2: 0 outside sale categories, otherwise the current
			// price_.
			if (!CheckCategory(CategoryData.FLAG_SALE)) {
				return 0;
			}
			return price_;
		}

		/// <summary>
		/// アイテムでできるのが施設の場合は、反映数を返す
		/// </summary>
		public int SearchFacility(int modelId) {
			// Returns the position of modelId in useFacility_, the first one if it appears more
			// than once, or -1 if it is absent.
			for (int i = 0; i < useFacility_.Length; i++) {
				if (useFacility_[i] == modelId) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// 状態変更
		/// </summary>
		public void ChangeState(int state) {
			// new_ is raised only on the step from UNFINDED to FINDED, and only for items in sale
			// categories.
			if (state_ == STATE_UNFINDED && state == STATE_FINDED && CheckCategory(CategoryData.FLAG_SALE)) {
				new_ = true;
			}
			state_ = state;
		}
	}
}
