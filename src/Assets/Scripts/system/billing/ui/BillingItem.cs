/*
 * Holds one purchasable product: its fixed definition, set by Init, and its changing state, which
 * is sale or purchased, provision, purchase record and flag bits. Init splits the product id on
 * "_" to get a provision type and value, a test marker and an optional series name and number;
 * ApplyTask reads these fields. CheckProvision reports the provision only while BillingManager
 * says a game is being played, if the item is flagged game-only. Serialize and Deserialize persist
 * only the state, the flags, the provision and the consuming flag, so Init must run before
 * Deserialize to supply everything else.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using bririlin.unity.io;
using bririlin.unity.util;
using java.lang;
using system.billing.util;

namespace system.billing.ui
{
	public class BillingItem
	{
		/// <summary>
		/// Values of type_, passed in through Init.
		/// </summary>
		public const int TYPE_INAPP = 0;				//消費型アイテム
		public const int TYPE_SUBSCRIPTION = 1;			//(非消費)継続型アイテム
		
		/// <summary>
		/// Values of state_; Init starts every item at STATE_SALE.
		/// </summary>
		public const int STATE_SALE = 0;
		public const int STATE_PURCHASED = 1;
		
		/// <summary>
		/// Bit masks (1, 2, 4, 8) tested by Check and set or cleared by On and Off within flag_.
		/// </summary>
		public const int FLAG_CONSUME = 1 << 0;
		public const int FLAG_GAMEONLY = 1 << 1;
		public const int FLAG_NOTSALE = 1 << 2;
		public const int FLAG_NEW = 1 << 3;

		//========================================================================
		// メンバ変数
		//========================================================================
		internal int id_;
		internal SecureString productId_;
		internal string name_;
		internal int type_;
		internal string price_;
		internal string explain_;
		internal SecureInt flag_ = new SecureInt();
		internal SecureInt state_ = new SecureInt();
		/// <summary>
		/// Whether the item's effect is active. CheckProvision can still report false for game-only
		/// items.
		/// </summary>
		internal bool provision_;
		internal Purchase purchase_;
		internal bool purchaseNow_;
		internal SecureString provisionType_;
		internal SecureString provisionValueS_;
		internal SecureInt provisionValueI_ = new SecureInt();
		/// <summary>
		/// True when the first "base"/"case" segment of the product id starts with "base".
		/// </summary>
		internal bool testProduct_;
		internal bool consuming_;
		internal bool recovery_;
		/// <summary>
		/// Set only for product ids with more than three "_" segments; otherwise null and -1.
		/// </summary>
		internal SecureString seriesName_;
		internal SecureInt seriesNumber_ = new SecureInt();
		
		//------------------------------------------------------------------------
		// コンストラクタ
		//------------------------------------------------------------------------
		public BillingItem()
		{
		}
		
		//------------------------------------------------------------------------
		// 初期化
		//------------------------------------------------------------------------
		public virtual void Init(int id, int flag, string productId, string name, string price, int type, string explain)
		{
			this.id_ = id;
			this.flag_ = new SecureInt(flag);
			this.productId_ = SecureString.ValueOf(productId);
			this.name_ = name;
			this.type_ = type;
			this.price_ = (price != null ? price : string.Empty);
			this.explain_ = (explain != null ? explain : string.Empty);
			// Every Init starts from STATE_SALE with provision and consuming off, so saved state
			// must be restored later by Deserialize.
			this.state_ = new SecureInt(BillingItem.STATE_SALE);
			this.provision_ = false;
			this.consuming_ = false;
			
			this.seriesName_ = null;
			this.seriesNumber_ = new SecureInt(-1);
			
			// プラットフォーム別に商品IDを変更する
			this.productId_ = (SecureString)GetPlatformProductID((string)this.productId_);
			
			if (null != productId)
			{
				//productIdからプロビジョニング情報を取得
				string[] value = bririlin.unity.util.StringUtil.Split(productId, "_");
				// The index defaults to the segment count, so an id with no "base"/"case" segment
				// reads its second segment whenever there are at least two.
				int index = value.Length;
				for (int n = 0; n < value.Length; n++)
				{
					if (value[n].StartsWith("base") || value[n].StartsWith("case"))
					{
						this.testProduct_ = value[n].StartsWith("base");
						index = n;
						break;
					}
				}
				if (0 < value.Length)
				{
					this.provisionType_ = SecureString.ValueOf(value[0]);
				}
				// The value segment is taken only if the marker sits at position 2 or later.
				// "abc_10_case" gives value "10", while "abc_case" gives none and leaves
				// provisionValueS_ as it was (null on a new item).
				if (2 <= index)
				{
					this.provisionValueS_ = SecureString.ValueOf(value[1]);
				}
				// provisionValueI_ is recalculated only when value text exists. "on" gives 1 and
				// "off" gives 0, while "10" gives 10 and unparsable text gives 0.
				if (provisionValueS_ != null)
				{
					this.provisionValueI_ = new SecureInt(0);
					if (provisionValueS_.Equals("on"))
					{
						this.provisionValueI_ = new SecureInt(1);
					}
					else
					if (provisionValueS_.Equals("off"))
					{
						this.provisionValueI_ = new SecureInt(0);
					}
					else
					{
						try
						{
							this.provisionValueI_ = new SecureInt(JInteger.ParseInt(SecureString.ToString(this.provisionValueS_)));
						}
						catch (System.Exception)
						{
						}
					}
				}
				
				//シリーズ商品
				if (3 < value.Length)
				{
					this.seriesName_ = SecureString.ValueOf(value[0] + "_" + value[1] + "_" + value[2]);
					this.seriesNumber_ = new SecureInt(JInteger.ParseInt(value[3]));
				}
			}
		}

		//------------------------------------------------------------------------
		// IDを返却する
		//------------------------------------------------------------------------
		public int GetId()
		{
			return this.id_;
		}

		//------------------------------------------------------------------------
		// プロダクトIDを返却する
		//------------------------------------------------------------------------
		public string GetProductId()
		{
			return SecureString.ToString(this.productId_);
		}
		
		//------------------------------------------------------------------------
		// 商品名を返却する
		//------------------------------------------------------------------------
		public string GetName()
		{
			return this.name_;
		}
		
		//------------------------------------------------------------------------
		// タイプを返却する
		//------------------------------------------------------------------------
		public int GetItemType()
		{
			return this.type_;
		}
		
		//------------------------------------------------------------------------
		// 価格の表記を返却する
		//------------------------------------------------------------------------
		public string GetPrice()
		{
			return this.price_;
		}
		
		//------------------------------------------------------------------------
		// 説明を返却する
		//------------------------------------------------------------------------
		public string GetExplain()
		{
			return this.explain_;
		}
		
		//------------------------------------------------------------------------
		// アイテムの状態を返却する
		//------------------------------------------------------------------------
		public int GetState()
		{
			return this.state_.Get();
		}
		
		//------------------------------------------------------------------------
		// 状態を変更する
		//------------------------------------------------------------------------
		internal void ChangeState(int state)
		{
			this.state_ = new SecureInt(state);
		}
		
		//------------------------------------------------------------------------
		// プロビジョニング種別を返却する
		//------------------------------------------------------------------------
		public string GetProvisionType()
		{
			return SecureString.ToString(this.provisionType_);
		}
		
		//------------------------------------------------------------------------
		// プロビジョニング値を返却する
		//------------------------------------------------------------------------
		public int GetProvisionValue()
		{
			return this.provisionValueI_.Get();
		}
		
		//------------------------------------------------------------------------
		// プロビジョニング値を返却する
		//------------------------------------------------------------------------
		public string GetProvisionValueText()
		{
			return SecureString.ToString(this.provisionValueS_);
		}
		
		//------------------------------------------------------------------------
		// シリーズ名を返却する
		//------------------------------------------------------------------------
		public string GetSeriesName()
		{
			return SecureString.ToString(this.seriesName_);
		}
		
		//------------------------------------------------------------------------
		// シリーズ番号を返却する
		//------------------------------------------------------------------------
		public int GetSeriesNumber()
		{
			return this.seriesNumber_.Get();
		}

		//------------------------------------------------------------------------
		// テスト用か返却する
		//------------------------------------------------------------------------
		public bool CheckTestProduct()
		{
			return testProduct_;
		}

		//------------------------------------------------------------------------
		// 効力の有無を返却する
		//------------------------------------------------------------------------
		public bool CheckProvision()
		{
			BillingManager manager = BillingManager.GetInstance();
			//ゲーム適用アイテムはプレイ中のみ反映する
			if (Check(FLAG_GAMEONLY) && !manager.CheckPlayingGame())
			{
				return false;
			}
			return this.provision_;
		}
		
		//------------------------------------------------------------------------
		// 効力を変更する
		//------------------------------------------------------------------------
		public void SetProvision(bool provision)
		{
			this.provision_ = provision;
		}
		
		//------------------------------------------------------------------------
		// 購入情報を返却する
		//------------------------------------------------------------------------
		public Purchase GetPurchase()
		{
			return this.purchase_;
		}
		
		//------------------------------------------------------------------------
		// 購入情報を変更する
		//------------------------------------------------------------------------
		public void SetPurchase(Purchase purchase)
		{
			this.purchase_ = purchase;
		}
		
		//------------------------------------------------------------------------
		// 指定のフラグの有無を判定する
		//------------------------------------------------------------------------
		public bool Check(int bit)
		{
			// True if any bit of the mask is set. For example, with flags 3, Check(FLAG_GAMEONLY)
			// is true and Check(FLAG_NOTSALE) is false.
			return 0 != (this.flag_.Get() & bit);
		}
		
		//------------------------------------------------------------------------
		// 指定のフラグを立てる
		//------------------------------------------------------------------------
		public void On(int bit)
		{
			this.flag_ = new SecureInt(this.flag_.Get() | bit);
		}
		
		//------------------------------------------------------------------------
		// 指定のフラグを解除する
		//------------------------------------------------------------------------
		public void Off(int bit)
		{
			this.flag_ = new SecureInt(this.flag_.Get() & (~bit));
		}
		
		//------------------------------------------------------------------------
		// シリアライズ
		//------------------------------------------------------------------------
		public virtual void Serialize(java.io.OutputStream os)
		{
			// Both state and flags are cut to one byte each. The field order must match
			// Deserialize.
			bririlin.unity.util.StreamUtil.WriteByte(os, (byte)this.state_.Get());
			bririlin.unity.util.StreamUtil.WriteByte(os, (byte)this.flag_.Get());
			bririlin.unity.util.StreamUtil.WriteBoolean(os, this.provision_);
			bririlin.unity.util.StreamUtil.WriteBoolean(os, this.consuming_);
		}
		
		//------------------------------------------------------------------------
		// デシリアライズ
		//------------------------------------------------------------------------
		public virtual void Deserialize(java.io.InputStream stream)
		{
			this.state_ = new SecureInt((int)bririlin.unity.util.StreamUtil.ReadByte(stream));
			// The raw flag byte is read so the stream stays in step. Only its FLAG_NEW bit is used
			// below; every other bit keeps the value Init set.
			int flag = bririlin.unity.util.StreamUtil.ReadByte(stream);
			this.provision_ = bririlin.unity.util.StreamUtil.ReadBoolean(stream);
			this.consuming_ = bririlin.unity.util.StreamUtil.ReadBoolean(stream);
			//念の為読み込んだフラグ値は無視し、FLAG_NEWのみ適用する
			this.flag_ = new SecureInt(
			    (bririlin.unity.util.BitUtil.Off(this.flag_.Get(), system.billing.ui.BillingItem.FLAG_NEW) | (flag & system.billing.ui.BillingItem.FLAG_NEW)));
		}
		
		//------------------------------------------------------------------------
		// プラットフォーム別に商品IDを変更する
		//------------------------------------------------------------------------
		public static string GetPlatformProductID(string productID)
		{
			// Returns the id as given, for every platform.
			return productID;
		}
	}
}
