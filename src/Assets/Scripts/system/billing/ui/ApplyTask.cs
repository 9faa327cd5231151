/*
 * Describes one pending billing action: giving or cancelling a billing item, or applying a gift
 * string. Init fills the name, product id and provision fields either from the BillingItem or by
 * parsing the gift string; when a parsed gift has no name, it borrows the name of a matching item
 * from BillingManager. Serialize stores only the item id, gift, type and notice. Deserialize reads
 * these back, resolves the item through BillingManager's item array and reruns Init to rebuild
 * every derived field. The Is* methods classify the task, and Equals compares tasks of the same
 * kind.
 */
using UnityEngine;
using System;
using bririlin.unity.io;
using bririlin.unity.util;
using java.lang;

namespace system.billing.ui
{
	public class ApplyTask
	{
		/// <summary>
		/// Task kind stored in type_; Serialize writes it as a single byte.
		/// </summary>
		public const int TYPE_PROVISION = 0;
		public const int TYPE_CANCEL = 1;

		//========================================================================
		// メンバ変数
		//========================================================================
		public system.billing.ui.BillingItem item_;
		/// <summary>
		/// Raw gift text; an empty string marks a task with no gift, which is what IsGift tests.
		/// </summary>
		public bririlin.unity.util.SecureString gift_;
		public bool notice_;
		/// <summary>
		/// Reset to false by every Init call, including the one in Deserialize, and never written
		/// by Serialize.
		/// </summary>
		public bool lock_;
		public int type_;
		
		/// <summary>
		/// Derived fields, rebuilt by Init from item_ or gift_ and never serialized.
		/// </summary>
		public bririlin.unity.util.SecureString name_;
		public bririlin.unity.util.SecureString productId_;
		public bririlin.unity.util.SecureString provisionType_;
		public bririlin.unity.util.SecureString provisionValueS_;
		public bririlin.unity.util.SecureInt provisionValueI_ = new bririlin.unity.util.SecureInt();
		
		/// <summary>
		/// Set only when the gift contains a tab; Init does not reset these two, so other tasks
		/// keep 0 and null unless set earlier.
		/// </summary>
		public int talkCharaId_;
		public bririlin.unity.util.SecureString talkText_;

		public ApplyTask()
		{
		}

		//------------------------------------------------------------------------
		// アイテム付与・課金解除のタスクを作成する
		//------------------------------------------------------------------------
		public ApplyTask(system.billing.ui.BillingItem item, int type, bool notice)
		{
			// Passing an empty gift keeps IsGift false, so the task counts only as an item.
			Init(item, string.Empty, type, notice);
		}
		
		//------------------------------------------------------------------------
		// ギフトのタスクを作成する
		//------------------------------------------------------------------------
		public ApplyTask(string gift)
		{
			// Gift tasks always use TYPE_PROVISION, notify, and carry no item.
			Init(null, gift, TYPE_PROVISION, true);
		}
		
		//------------------------------------------------------------------------
		// 初期化
		//------------------------------------------------------------------------
		void Init(system.billing.ui.BillingItem item, string gift, int type, bool notice)
		{
			this.item_ = item;
			// A null gift is stored as empty, so IsGift and Serialize see "" rather than null.
			this.gift_ = new bririlin.unity.util.SecureString(gift == null ? string.Empty : gift);
			this.type_ = type;
			this.notice_ = notice;
			this.lock_ = false;
			this.name_ = new bririlin.unity.util.SecureString(string.Empty);
			this.productId_ = new bririlin.unity.util.SecureString(string.Empty);
			this.provisionType_ = new bririlin.unity.util.SecureString(string.Empty);
			this.provisionValueS_ = new bririlin.unity.util.SecureString(string.Empty);
			this.provisionValueI_ = new bririlin.unity.util.SecureInt(0);

			if (this.item_ != null)
			{
				this.name_ = new bririlin.unity.util.SecureString(this.item_.GetName());
				this.productId_ = new bririlin.unity.util.SecureString(this.item_.GetProductId());
				this.provisionType_ = new bririlin.unity.util.SecureString(this.item_.GetProvisionType());
				this.provisionValueS_ = new bririlin.unity.util.SecureString(this.item_.GetProvisionValueText());
				this.provisionValueI_ = new bririlin.unity.util.SecureInt(this.item_.GetProvisionValue());
			}
			else if (0 < this.gift_.Length())
			{
				// The tab form is checked first. "3\tHello" gives talkCharaId_ 3 and talkText_
				// "Hello", and the product fields stay empty.
				if (-1 != this.gift_.IndexOf('\t'))
				{
					string[] value = bririlin.unity.util.StringUtil.Split(this.gift_.ToString(), "\t");
					this.talkCharaId_ = JInteger.ParseInt(value[0]);
					this.talkText_ = new bririlin.unity.util.SecureString(value[1]);
				}
				else
				if (!this.gift_.StartsWith("@"))
				{
					// Form "productId[,name]". For example, "abc_100,Gold" gives productId_
					// "abc_100" and name_ "Gold", and "abc_100" alone leaves name_ empty.
					string[] value = bririlin.unity.util.StringUtil.Split(this.gift_.ToString(), ",");
					this.productId_ = new bririlin.unity.util.SecureString(value[0]);
					if (1 < value.Length)
					{
						this.name_ = new bririlin.unity.util.SecureString(value[1]);
					}
					
					// The product id's first "_" segment becomes the provision type and the second
					// becomes the value text; any later segments are ignored. "abc_100" gives type
					// "abc" and value "100".
					value = bririlin.unity.util.StringUtil.Split(this.productId_.Get(), "_");
					if (0 < value.Length)
					{
						this.provisionType_ = new bririlin.unity.util.SecureString(value[0]);
					}
					if (1 < value.Length)
					{
						this.provisionValueS_ = new bririlin.unity.util.SecureString(value[1]);
					}
					// "on" maps to 1 and "off" to 0, and any other text is parsed as an integer. A
					// failed parse is swallowed, leaving the 0 set above.
					try
					{
						if (this.provisionValueS_.Equals("on"))
						{
							this.provisionValueI_ = new bririlin.unity.util.SecureInt(1);
						}
						else
						if (this.provisionValueS_.Equals("off"))
						{
							this.provisionValueI_ = new bririlin.unity.util.SecureInt(0);
						}
						else
						{
							this.provisionValueI_ = new bririlin.unity.util.SecureInt(JInteger.ParseInt(this.provisionValueS_.Get()));
						}
					}
					catch (System.Exception)
					{
					}
					
					if (0 == this.name_.Length())
					{
						//名前がない場合は同一内容で定義されたアイテムに置き換える
						BillingManager manager = BillingManager.GetInstance();
						BillingItem[] items = manager.GetItems();
						BillingItem etc = null;
						BillingItem etcOff = null;
						BillingItem etcOn = null;
						// Scans every item with the same provision type. A later match overwrites
						// an earlier one within each of the three slots.
						for (int n = 0; n < items.Length; n++)
						{
							if (null == items[n])
							{
								continue;
							}
							if (items[n].GetProvisionType().Equals(bririlin.unity.util.SecureString.ToString(this.provisionType_)))
							{
								if (items[n].GetProvisionValueText().Equals(bririlin.unity.util.SecureString.ToString(this.provisionValueS_)))
								{
									etc = items[n];
								}
								else
								if (1 < items[n].GetProvisionValue() && 1 < this.provisionValueI_.Get())
								{
									etcOff = items[n];
								}
								else
								{
									etcOn = items[n];
								}
							}
						}
						// Preference order is exact value match, then both-above-1 match, then any
						// same-type item. If nothing matches, name_ stays empty.
						if (etc != null)
						{
							this.name_ = new bririlin.unity.util.SecureString(etc.GetName());
						}
						else
						if (etcOff != null)
						{
							this.name_ = new bririlin.unity.util.SecureString(etcOff.GetName());
						}
						else
						if (etcOn != null)
						{
							this.name_ = new bririlin.unity.util.SecureString(etcOn.GetName());
						}
					}
				}
			}
		}
		
		//------------------------------------------------------------------------
		// シリアライズ
		// ifc_Serializable
		//------------------------------------------------------------------------
		public void Serialize(java.io.OutputStream os)
		{
			// The field order here must match Deserialize: int item id (-1 when there is no item),
			// string gift, byte type, bool notice.
			bririlin.unity.util.StreamUtil.WriteInt(os, (this.item_ == null ? -1 : this.item_.id_));
			bririlin.unity.util.StreamUtil.WriteString(os, (this.gift_ == null ? string.Empty : this.gift_.Get()));
			bririlin.unity.util.StreamUtil.WriteByte(os, (byte)this.type_);
			bririlin.unity.util.StreamUtil.WriteBoolean(os, this.notice_);
		}
		
		//------------------------------------------------------------------------
		// デシリアライズ
		// ifc_Serializable
		//------------------------------------------------------------------------
		public void Deserialize(java.io.InputStream stream)
		{
			BillingManager manager = BillingManager.GetInstance();
			BillingItem[] items = manager.GetItems();

			this.item_ = null;
			int index = bririlin.unity.util.StreamUtil.ReadInt(stream);
			// The stored int is used as an index into the manager's item array. Negative or
			// out-of-range values, such as -1, leave item_ null.
			if (0 <= index && index < items.Length)
			{
				this.item_ = items[index];
			}
			this.gift_ = new bririlin.unity.util.SecureString(bririlin.unity.util.StreamUtil.ReadString(stream));
			this.type_ = bririlin.unity.util.StreamUtil.ReadByte(stream);
			this.notice_ = bririlin.unity.util.StreamUtil.ReadBoolean(stream);
			
			// Rebuilds name_, productId_ and the provision fields, which Serialize does not store.
			Init(item_, bririlin.unity.util.SecureString.ToString(gift_), type_, notice_);
		}
		
		//------------------------------------------------------------------------
		// 操作対象かどうかを返却する
		// ifc_Applyable
		//------------------------------------------------------------------------
		public bool Enable()
		{
			return (this.IsItem() || this.IsGift());
		}
		
		//------------------------------------------------------------------------
		// アイテムとして処理する
		// ifc_Applyable
		//------------------------------------------------------------------------
		public bool IsItem()
		{
			return (null != this.item_);
		}
		
		//------------------------------------------------------------------------
		// ギフトとして処理する
		// ifc_Applyable
		//------------------------------------------------------------------------
		public bool IsGift()
		{
			return (null != this.gift_ && 0 < this.gift_.Length());
		}
		
		//------------------------------------------------------------------------
		// ギフトスクリプトとして処理する
		// ifc_Applyable
		//------------------------------------------------------------------------
		public bool IsGiftScript()
		{
			return (null != this.gift_ && 0 < this.gift_.Length() && this.gift_.StartsWith("@"));
		}
		
		//------------------------------------------------------------------------
		// ゲームで適用する
		// ifc_Applyable
		//------------------------------------------------------------------------
		public bool IsGameApply()
		{
			// Gifts always apply in game; items apply in game only when they carry FLAG_GAMEONLY.
			return IsGift() || (this.IsItem() && this.item_.Check(system.billing.ui.BillingItem.FLAG_GAMEONLY));
		}

		//------------------------------------------------------------------------
		// 判定する
		// ifc_Applyable
		//------------------------------------------------------------------------
		public bool Equals(system.billing.ui.ApplyTask obj)
		{
			// Item tasks are compared first, by item reference and type. Two gift tasks compare
			// their gift text, and two tasks with neither an item nor a gift are equal. Any mixed
			// pair returns false.
			if (this.IsItem() && obj.IsItem())
			{
				return (this.item_ == obj.item_ && this.type_ == obj.type_);
			}
			else
			if (this.IsGift() && obj.IsGift())
			{
				return this.gift_.Equals(obj.gift_);
			}
			else
			if (!this.IsGift() && !this.IsItem() && 
			    !obj.IsGift() && !obj.IsItem())
			{
				return true;
			}
			return false;
		}
	}
}
