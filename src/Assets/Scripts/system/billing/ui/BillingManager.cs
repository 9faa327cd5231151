/*
 * Keeps a catalogue of billable items built from a string table, groups the items by series, and
 * ties each item to the store and to a game server. UpdateBillingItems matches each item's owned
 * state against the store inventory and a server purchase list, and it fills in prices.
 * LaunchPurchaseFlow buys one item. RegistApplyTask queues the items that must be granted or
 * revoked as ApplyTask entries, and UpdateApplyTask runs them through Provisioning or Cancel.
 * Purchases, consumptions and grants are recorded in a purchase log, which
 * ConnectRegistMarketPurchase posts to the server. Write/Load persist the global state and
 * WriteGame/LoadGame the per-game state, and each pair must keep the same field order.
 */
using java.lang;
using java.util;
using system.billing.ui;
using system.billing.util;
using java.io;
using bririlin.common.cfg;
using bririlin.unity.io;
using bririlin.unity.system;
using bririlin.unity.ui;
using Dialog = bririlin.unity.native.util.Dialog;
using bririlin.unity.util;
using System;
using System.Collections.Generic;

namespace system.billing.ui {

  /// <summary>
  /// The store operations used below (QueryInventory, LaunchPurchaseFlow by product id,
  /// ConsumeItem, CompletePayment, Restore, Save/Load of the stream tail) are inherited members,
  /// not defined in this class.
  /// </summary>
  public abstract class BillingManager : StoreBase {
      /// <summary>
      /// Shared instance handed out by GetInstance.
      /// </summary>
      internal static BillingManager instance_;

      private BillingItem consumeItem_;

      private bool consumeResult_;

      private BillingItem[] items_;

      /// <summary>
      /// Items in table order. Most loops and both serializers walk this list, so its order fixes
      /// the order of the saved records.
      /// </summary>
      private Vector itemList_;

      /// <summary>
      /// Item groups built by Init. Each group is either one item with no series name or every item
      /// of one series sorted by series number. Element 0 is the group head used for store detail
      /// queries.
      /// </summary>
      private BillingItem[][] itemGroup_;

      /// <summary>
      /// Persisted only through WriteGame/LoadGame. NewGame resets it to false.
      /// </summary>
      private bool confirm_;

      /// <summary>
      /// True only while NewGame runs, which makes CheckPlayingGame report a game in progress
      /// during that setup.
      /// </summary>
      private bool prepareGame_;

      /// <summary>
      /// Pending grant (type 0) and revoke (type 1) tasks. Game-bound tasks are saved per game and
      /// the others globally.
      /// </summary>
      private Vector applyTaskList_;

      private Vector purchaseLog_;

      /// <summary>
      /// Set after the first full UpdateBillingItems pass, so the server sale list is fetched at
      /// most until one pass completes.
      /// </summary>
      private bool recoveryCheck_;

      /// <summary>
      /// Makes the boot-time restore check in UpdateBillingItems run once per instance.
      /// </summary>
      private bool bootCheckRestore_;

      /// <summary>
      /// Separate monitors let UpdateApplyTask hold its lock while it calls RegistApplyTask, which
      /// takes the other one.
      /// </summary>
      private object RegistApplyTask_lock = new object();

      private object UpdateApplyTask_lock = new object();

      internal BillingManager() {
      }

      internal static SecureString BASE64_PUBLIC_KEY = new SecureString("");

      public static BillingManager GetInstance() {
          return instance_;
      }

      /// 初期化
      public void Init(string[][] data) {
          Init<BillingItem> (data, "payment", new string[0]);
      }

      /// <summary>
      /// Same as Init(data) but creates items of the subclass T.
      /// </summary>
      public void Init<T>(string[][] data) where T:BillingItem, new() {
          Init<T> (data, "payment", new string[0]);
      }

      public override void Init(string[][] data, string paymentProduct, params string[] subscription) {
          Init<BillingItem> (data, paymentProduct, subscription);
      }

      /// <summary>
      /// Builds the item tables from rows of at least seven strings: id, a '0'/'1' flag string,
      /// three strings, an integer, and one more string. Any earlier load state in the task list
      /// and log is discarded.
      /// </summary>
      public virtual void Init<T>(string[][] data, string paymentProduct, params string[] subscription) where T:BillingItem, new() {
          base.Init (data, paymentProduct, subscription);
          applyTaskList_ = new Vector();
          purchaseLog_ = new Vector();
          // Items are stored by id, so ids must lie in 0..999.
          items_ = new BillingItem[1000];
          itemList_ = new Vector();

          for (int i = 0; i < data.Length; i++) {
              String[] tmp = data[i];
              int id = JInteger.ParseInt(tmp[0]);

              int value = 0;
              // Each '1' at position j sets bit j. For example, "0110" gives value 6. Because of
              // the j & 31 mask, positions past 31 wrap onto the low bits.
              for (int j = 0; j < StringEx.Length(tmp[1]); j++) {
                  char c = StringEx.CharAt(tmp[1], j);
                  if (c == '1') {
                      value |= 1 << (j & 0x1f);
                  }
              }

              BillingItem item = new T();
                item.Init (id, value, tmp [2], tmp [3], tmp [4], JInteger.ParseInt (tmp [5]), tmp [6]);
              // A duplicate id replaces the earlier item in items_, but both copies stay in
              // itemList_.
              items_[item.GetId()] = item;
              itemList_.AddElement(item);
          }
          
          Vector groups = new Vector();
          bool[] checkFlag = new bool[itemList_.Size()];
          // Groups series members in the order each series is first seen. For example, A("x",2),
          // B(no series), C("x",1) give the groups [C,A] and [B].
          for (int i = 0; i < itemList_.Size(); i++) {
              if (checkFlag[i]) {
                  continue;
              }
              checkFlag[i] = true;
              
              BillingItem item = (BillingItem)itemList_.ElementAt(i);
              String seriesName = item.GetSeriesName();
              if (seriesName == null) {
                  groups.AddElement(new BillingItem[] {item});
                  continue;
              }
              
              Vector group = new Vector();
              // The scan starts at i because earlier items of this series were already marked in
              // checkFlag when their series was first met.
              for (int j = i; j < itemList_.Size(); j++) {
                  BillingItem tmp = (BillingItem)itemList_.ElementAt(j);
                  if (seriesName.Equals(tmp.GetSeriesName())) {
                      group.AddElement(tmp);
                      checkFlag[j] = true;
                  }
              }
              
              BillingItem[] groupArray = new BillingItem[group.Size()];
              for (int j = 0; j < group.Size(); j++) {
                  groupArray[j] = (BillingItem)group.ElementAt(j);
              }
              
              // Bubble sort by series number using adjacent swaps, so items with equal numbers
              // keep their table order.
              for (int j = 0; j < groupArray.Length - 1; j++) {
                  for (int k = groupArray.Length - 1; k > j; k--) {
                      if (groupArray[k - 1].GetSeriesNumber() > groupArray[k].GetSeriesNumber()) {
                          BillingItem swap = groupArray[k];
                          groupArray[k] = groupArray[k - 1];
                          groupArray[k - 1] = swap;
                      }
                  }
              }
              groups.AddElement(groupArray);
              
          }
          
          itemGroup_ = new BillingItem[groups.Size()][];
          for (int i = 0; i < groups.Size(); i++) {
              itemGroup_[i] = (BillingItem[])groups.ElementAt(i);
          }
      }

      /// 読込み
      public virtual void Load(byte[] data) {
          Load<BillingItem> (data);
      }

      /// <summary>
      /// Reads the layout produced by Write: a short count of (short id, item data) pairs, then a
      /// short count of apply tasks, a short count of purchase records, and finally the base-class
      /// data.
      /// </summary>
      public virtual void Load<T>(byte[] data) where T:BillingItem, new() {
          // Tracks which ids appeared in the data, so that items missing from it can be handled in
          // the finally block.
          bool[] confirmItems = new bool[items_.Length];
          ByteArrayInputStream strm = null;

          try {
              strm = new ByteArrayInputStream(data);
              int max = StreamUtil.ReadShort(strm);
              for (int i = 0; i < max; i++) {
                  int id = StreamUtil.ReadShort(strm);
                  BillingItem item = items_[id];
                  // An id with no matching item still gets a temporary item, so that Deserialize
                  // consumes its bytes and the stream stays aligned for the records that follow.
                  if (item == null) {
                      item = new T();
                        item.Init (i, 0, "", "", "", 0, "");
                  }
                  item.Deserialize(strm);
                  confirmItems[id] = true;
              }


              applyTaskList_ = new Vector();
              max = StreamUtil.ReadShort(strm);
              for (int i = 0; i < max; i++) {
                  ApplyTask task = new ApplyTask();
                  task.Deserialize(strm);
                  // Tasks that report themselves not enabled are dropped while loading.
                  if (task.Enable()) {
                      applyTaskList_.AddElement(task);
                  }
              }


              purchaseLog_ = new Vector();
              max = StreamUtil.ReadShort(strm);
              for (int i = 0; i < max; i++) {
                  PurchaseRecord record = new PurchaseRecord();
                  record.Deserialize(strm);
                  purchaseLog_.AddElement(record);
              }

              base.Load(strm);
          } finally {
              if (strm != null) {
                  strm.Close();
              }
              strm = null;

              // Runs even when reading fails. Every item not found in the data gets ChangeState
              // called with its current state.
              for (int i = 0; i < itemList_.Size(); i++) {
                  BillingItem item = (BillingItem)itemList_.ElementAt(i);
                  if (!confirmItems[item.id_]) {
                      item.ChangeState(item.GetState());
                  }
              }
          }
      }

      /// グローバル変数の書出し
      public virtual byte[] Write() {
          ByteArrayOutputStream strm = null;
          try {
              strm = new ByteArrayOutputStream();

              StreamUtil.WriteShort(strm, (short)itemList_.Size());
              for (int i = 0; i < itemList_.Size(); i++) {
                  BillingItem item = (BillingItem)itemList_.ElementAt(i);
                  StreamUtil.WriteShort(strm, (short)item.id_);
                  item.Serialize(strm);
              }


              Vector list = GetApplyTaskList(false);
              StreamUtil.WriteShort(strm, (short)list.Size());
              for (int i = 0; i < list.Size(); i++) {
                  ApplyTask task = (ApplyTask)list.ElementAt(i);
                  task.Serialize(strm);
              }


              StreamUtil.WriteShort(strm, (short)purchaseLog_.Size());
              for (int i = 0; i < purchaseLog_.Size(); i++) {
                  PurchaseRecord record = (PurchaseRecord)purchaseLog_.ElementAt(i);
                  record.Serialize(strm);
              }


              Save(strm);

              return strm.ToByteArray();
          } finally {
              if (strm != null) {
                  strm.Close();
              }
              strm = null;
          }
      }

      /// ゲーム開始時の初期化処理
      public virtual void NewGame(bool take) {
          // Makes CheckPlayingGame return true while the tasks are queued and run below, so
          // game-bound items pass the playing checks.
          prepareGame_ = true;
          try {

              confirm_ = false;


              // The loop walks backwards, so removing an element does not skip the one after it.
              for (int i = applyTaskList_.Size() - 1; i >= 0; i--) {
                  ApplyTask task = (ApplyTask)applyTaskList_.ElementAt(i);
                  if (task.IsGameApply()) {
                      applyTaskList_.RemoveElementAt(i);
                  }
              }
              for (int i = 0; i < itemList_.Size(); i++) {
                  BillingItem item = (BillingItem)itemList_.ElementAt(i);
                  if (!item.Check(2)) {
                      continue;
                  }
                  item.provision_ = false;
                  if (item.state_.Get() == 1) {
                      if (take) {
                          item.provision_ = true;
                      }
                  }
              }
              UpdateApplyTask(false);
          } finally {
              prepareGame_ = false;
          }
      }

      /// ゲーム再開時の初期化処理
      public virtual void LoadGame(byte[] data) {
          ByteArrayInputStream strm = null;

          try {
              strm = new ByteArrayInputStream(data);

              confirm_ = StreamUtil.ReadBoolean(strm);


              // Game-bound tasks of the previous game are dropped before the saved ones are added
              // back.
              for (int i = applyTaskList_.Size() - 1; i >= 0; i--) {
                  ApplyTask task = (ApplyTask)applyTaskList_.ElementAt(i);
                  if (task.IsGameApply()) {
                      applyTaskList_.RemoveElementAt(i);
                  }
              }
              int max = StreamUtil.ReadInt(strm);
              for (int i = 0; i < max; i++) {
                  int id = StreamUtil.ReadInt(strm);
                  bool provision = StreamUtil.ReadBoolean(strm);
                  if (id < items_.Length && items_[id] != null) {
                      items_[id].provision_ = provision;
                  }
              }


              max = StreamUtil.ReadShort(strm);
              for (int i = 0; i < max; i++) {
                  ApplyTask task = new ApplyTask();
                  task.Deserialize(strm);
                  if (task.Enable()) {
                      applyTaskList_.AddElement(task);
                  }
              }
          } finally {
              if (strm != null) {
                  strm.Close();
              }
              strm = null;
          }
      }

      /// ゲーム変数の書出し
      public virtual byte[] WriteGame() {
          ByteArrayOutputStream strm = null;
          try {
              strm = new ByteArrayOutputStream();

              StreamUtil.WriteBoolean(strm, confirm_);

              Vector list = GetItemList(true);
              StreamUtil.WriteInt(strm, list.Size());
              for (int i = 0; i < list.Size(); i++) {
                  BillingItem item = (BillingItem)list.ElementAt(i);
                  StreamUtil.WriteInt(strm, item.id_);
                  StreamUtil.WriteBoolean(strm, item.provision_);
              }



              list = GetApplyTaskList(true);
              StreamUtil.WriteShort(strm, (short)list.Size());
              for (int i = 0; i < list.Size(); i++) {
                  ApplyTask task = (ApplyTask)list.ElementAt(i);
                  task.Serialize(strm);
              }

              return strm.ToByteArray();
          } finally {
              if (strm != null) {
                  strm.Close();
              }
              strm = null;
          }
      }

      /// <summary>
      /// Matches the items with the store and the server, and with detail also loads prices and
      /// descriptions. When payments are still incomplete, detail is forced and those payments are
      /// processed at the end.
      /// </summary>
      public virtual void UpdateBillingItems(bool detail) {
          if (!bootCheckRestore_) {
              bootCheckRestore_ = true;
              // On the first call only, a pending restore request (value 1) waits for store
              // initialization and then restores purchases.
              if (StoreBase.GetRestoreRequest() == 1) {
                  WaitForInitialized();
                  Restore();
              }
          }
          if (HasIncompletePayments()) {
              detail = true;
          }

          List<String> productIds = new List<String>();
          for (int i = 0; i < itemList_.Size(); i++) {
              BillingItem item = (BillingItem)itemList_.ElementAt(i);
              productIds.Add(item.GetProductId());
          }
          // Ownership query over every item's product id. Index i in productIds matches index i in
          // itemList_, and the loop below relies on that.
          Inventory inventory = QueryInventory(false, productIds, null);

          String[][] saleList = null;
          try {
              if (!recoveryCheck_) {
                  saleList = ConnectGetMarketPurchase();
              }
          } catch (System.IO.IOException e) {
              // A 404 from the server is treated as an empty sale list. Any other I/O error aborts
              // the whole update.
              if (!e.Message.StartsWith("404 Not Found")) {
                  throw e;
              }
          }

          bool executedSave = false;
          for (int i = 0; i < productIds.Count; i++) {
              BillingItem item = (BillingItem)itemList_.ElementAt(i);
              String productId = item.GetProductId();
              Purchase purchase = inventory.GetPurchase(productId);

              // Owned in the store: the item takes the store purchase. When it was not already in
              // state 1, it is marked bought, its pending revoke task is dropped, and a state-0
              // log entry is added.
              if (inventory.HasPurchase(productId)) {
                  item.recovery_ = false;
                  item.SetPurchase(purchase);
                  if (item.GetState() != 1) {
                      item.ChangeState(1);
                      RemoveApplyTask(item, 1);
                      AddPurchaseLog(item.GetProductId(), 0, item.GetPurchase());
                      executedSave = true;
                  }
              } else {
                  if (saleList != null) {
                      // Not owned in the store, but the server lists a sale for an item with
                      // Check(1): the server's order id is used as a recovery purchase, so the
                      // item counts as bought without a store receipt.
                      if (item.Check(1)) {
                          for (int j = 0; j < saleList.Length; j++) {
                              if (!saleList[j][0].Equals(productId)) {
                                  continue;
                              }
                                Purchase purchase2 = new Purchase();
                                purchase2.mOrderId = saleList[j][1];
                              item.recovery_ = true;
                              item.SetPurchase(purchase2);
                              item.ChangeState(1);
                              executedSave = true;
                          }
                      }
                  }
                  // State 1 that is not backed by either source is reset to 0, and any pending
                  // grant task is removed.
                  if (item.GetState() == 1 && !item.recovery_) {
                      item.ChangeState(0);
                      RemoveApplyTask(item, 0);
                  }
              }
          }

          if (detail) {
              int total = 0;
              // Detail queries go in batches of up to 20 group heads. A failed query halves the
              // batch and retries from the same offset. For 45 groups the batches are 20, 20, 5;
              // after one failure at offset 20 they become 10, 10, 5. Once the size reaches 0 the
              // loop ends, and the remaining groups get no details.
              int max = 20;
              Vector toServerList = new Vector();
              String notFoundInStore = null;

              while (total < itemGroup_.Length && max > 0) {
                  int size = max;
                  if (total + size > itemGroup_.Length) {
                      size = itemGroup_.Length - total;
                  }

                  productIds = new List<String>();
                  for (int i = 0; i < size; i++) {
                      productIds.Add(itemGroup_[total + i][0].GetProductId());
                  }

                  try {
                      inventory = QueryInventory(true, productIds, null);
                  } catch (Exception e) {
                      max /= 2;
                      continue;
                  }

                  for (int i = 0; i < size; i++) {
                      SkuDetails details = inventory.GetSkuDetails(productIds[i]);
                      BillingItem mainItem = itemGroup_[total + i][0];
                      if (details == null) {
                          if (!mainItem.Check(4)) {
                              // Heads the store did not describe are retried one at a time below,
                              // unless Check(4) holds for them.
                              toServerList.AddElement(mainItem);
                          }
                      } else {
                          mainItem.price_ = details.GetPrice();
                          // Store type "inapp" maps to 0 and any other type to 1. A literal
                          // backslash-n in the description becomes a real line break.
                          mainItem.type_ = details.GetTypeA().Equals("inapp") ? 0 : 1;
                          mainItem.explain_ = details.GetDescription();
                          if (mainItem.explain_ != null) {
                              mainItem.explain_ = mainItem.explain_.Replace("\\n", "\n");
                          }
                      }
                  }
                  total += size;
              }

              for (int i = 0; i < toServerList.Size(); i++) {
                  BillingItem tmpItem = (BillingItem)toServerList.ElementAt(i);
                  productIds = new List<String>();
                  productIds.Add(tmpItem.GetProductId());
                  try {
                      inventory = QueryInventory(true, productIds, null);
                  } catch (Exception e) {
                      continue;
                  }
                  SkuDetails details = inventory.GetSkuDetails(productIds[0]);
                  if (details == null) {
                      // Only the first product still missing after the single retries is kept for
                      // the error message.
                      if (notFoundInStore == null) {
                          notFoundInStore = productIds[0];
                      }
                  } else {
                      tmpItem.price_ = details.GetPrice();
                      tmpItem.type_ = details.GetTypeA().Equals("inapp") ? 0 : 1;
                      tmpItem.explain_ = details.GetDescription();
                      if (tmpItem.explain_ != null) {
                          tmpItem.explain_ = tmpItem.explain_.Replace("\\n", "\n");
                      }
                  }
              }

              // Every group member takes the head's price, type and description, so only heads
              // ever need to be queried.
              for (int i = 0; i < itemGroup_.Length; i++) {
                  for (int j = 1; j < itemGroup_[i].Length; j++) {
                      itemGroup_[i][j].price_ = itemGroup_[i][0].price_;
                      itemGroup_[i][j].type_ = itemGroup_[i][0].type_;
                      itemGroup_[i][j].explain_ = itemGroup_[i][0].explain_;
                  }
              }

              // Outside the editor, a product missing from the store fails the update, but only
              // after the prices above have been copied.
              if (notFoundInStore != null && !Config.UNITY_EDITOR) {
                  throw new System.IO.IOException(Language.LT("存在しないサービスID:<0>", notFoundInStore));
              }
          }

          // Later passes skip the server sale list.
          recoveryCheck_ = true;

          if (executedSave) {
              BririlinBase bririlin = BririlinBase.GetInstance();
              try {
                  // Failures to save are ignored, so the changed states stay in memory only until
                  // the next save succeeds.
                  bririlin.Save();
              } catch (Exception e) {
              }
          }
          if (HasIncompletePayments()) {
              ProcessIncompletePayments();
          }
      }

      public void Finish() {
      }

      public override BillingItem[] GetItems() {
          return items_;
      }

      /// 課金アイテムを取得
      public BillingItem GetItem(int id) {
          if (0 <= id && id < items_.Length) {
              return items_[id];
          }
          return null;
      }

      /// 課金アイテムを取得
      public BillingItem GetItem(String productId) {
          for (int i = 0; i < itemList_.Size(); i++) {
              BillingItem item = (BillingItem)itemList_.ElementAt(i);
              if (productId.Equals(item.GetProductId())) {
                  return item;
              }
          }
          return null;
      }

      /// 現在のセールアイテム一覧を返す
      public BillingItem[] GetSales() {
          bool playing = CheckPlayingGame();

          Vector list = new Vector();
          for (int i = 0; i < itemList_.Size(); i++) {
              BillingItem item = (BillingItem)itemList_.ElementAt(i);

              if (item.Check(4)) {
                  continue;
              }
              if (item.Check(2) && !playing) {
                  continue;
              }
              if (item.CheckTestProduct() && !Config.DEBUG) {
                  continue;
              }

              list.Add(item);
          }

          BillingItem[] array = new BillingItem[list.Size()];
          for (int i = 0; i < list.Size(); i++) {
              array[i] = (BillingItem)list.ElementAt(i);
          }
          return array;
      }

      /// 購入手続きを開始
      public bool LaunchPurchaseFlow(BillingItem item) {
          BririlinBase bririlin = BririlinBase.GetInstance();
          CheckPaymentMaintenance();
          try {
              bririlin.SetReserveSaveEnable(false);
              bririlin.AccessCounter(0, "shop");
              item.provision_ = false;
              Purchase purchase = LaunchPurchaseFlow(item.GetProductId());
              if (purchase == null) {
                  return false;
              }

              // Payment-type products are registered with the game server and then completed at
              // the store. If either step fails, a dialog with the server's error text (or a
              // maintenance notice) is shown and the exception is rethrown, so the item state is
              // not changed.
              if (item.GetProvisionType().Equals(StoreBase.PAYMENT_PRODUCT)) {
                  try {
                      BririlinBase bririlinBase = BririlinBase.GetInstance();
                      bririlinBase.AddPaymentMoney(item.GetProductId(), purchase.GetOrderId(), purchase.GetToken(), item.GetProvisionValue(), 1, false);
                      purchase = CompletePayment(purchase);
                  } catch (Exception e) {
                      String msg = "購入が正常に完了しませんでした。";
                      if (Http.GetErrorCode() != 0) {
                          msg = Http.GetErrorText();
                          if (msg.IndexOf("サーバーメンテナンス中です。") != -1) {
                              msg = "サーバーメンテナンス中です。\n\n時間を置いてから\n以下の方法で商品が届きます。\n\n・購入履歴から復元\n・アプリ再起動";
                          } else if (msg.IndexOf("Server is under maintenance.") != -1) {
                              msg = "The server is currently undergoing maintenance.\n\nPlease try again later and follow the steps below to receive your products.\n・Restore your purchases from the Purchase History menu.\n・Restart the app.";
                          }
                      }
                      Dialog error = new Dialog(2, "ｴﾗｰ");
                      error.SetText(msg);
                      error.Show();
                      throw e;
                  }
              }

              bririlin.AccessCounter(0, "purchase");
              // Item id 0 also bumps the extra counter.
              if (item.id_ == 0) {
                  bririlin.AccessCounter(0, "adoff");
              }

              item.SetPurchase(purchase);
              Purchase(item);
              // Queues and runs the grant for the new purchase at once, with notice enabled.
              UpdateApplyTask(true);
          } finally {
              bririlin.Save();
              bririlin.SetReserveSaveEnable(true);
          }
          return true;
      }

      /// <summary>
      /// Marks the item bought, logs state 0, and tries to post the log. A failed post is ignored
      /// and the unsent records are retried by later posts. purchaseNow_ makes Provisioning post
      /// again after the grant.
      /// </summary>
      internal void Purchase(BillingItem item) {
          item.ChangeState(1);
          AddPurchaseLog(item.GetProductId(), 0, item.GetPurchase());
          try {
              ConnectRegistMarketPurchase();
          } catch (Exception e) {

          }
          item.purchaseNow_ = true;
      }

      /// <summary>
      /// Without a purchase record the consumption counts as done only when the item is already
      /// marked consuming_. Otherwise the store consumes the purchase.
      /// </summary>
      private bool Consume(BillingItem item) {
          if (item.GetPurchase() == null) {
              if (item.consuming_) {
                  return true;
              }
              return false;
          }
          return ConsumeItem(item.GetPurchase());
      }

      /// <summary>
      /// Decides whether a grant (type 0) or a revoke (other types) may be queued for the item.
      /// Both are refused when the same task already exists, or when the item has Check(2) and no
      /// game is in progress.
      /// </summary>
      private bool CheckRegistApply(BillingItem item, int type) {
          if (item == null) {
              return false;
          }

          if (SearchApplyTask(item, type) != -1) {
              return false;
          }
          if (item.Check(2) && !CheckPlayingGame()) {
              return false;
          }
          if (type == 0) {
              // A grant needs state other than 0, or a consumption in progress, and it is refused
              // for an item without Check(1) that is already provisioned.
              if (item.state_.Get() == 0 && !item.consuming_) {
                  return false;
              }
              if (!item.Check(1) && item.provision_) {
                  return false;
              }
          } else {
              // A revoke applies only to items without Check(1) that are no longer in state 1 but
              // are still provisioned.
              if (item.Check(1)) {
                  return false;
              }
              if (item.state_.Get() == 1) {
                  return false;
              }
              if (!item.provision_) {
                  return false;
              }
          }
          return true;
      }

      /// 購入済み未消費アイテムの検索
      public bool CheckNextConsume() {
          for (int i = 0; i < itemList_.Size(); i++) {
              BillingItem item = (BillingItem)itemList_.ElementAt(i);

              if (!CheckRegistApply(item, 0)) {
                  continue;
              }
              if (item.Check(1)) {
                  return true;
              }
          }

          return false;
      }

      /// アイテムの検査と消費の登録
      public bool RegistApplyTask(bool notice) {
          object lockObj = RegistApplyTask_lock;
          System.Threading.Monitor.Enter(lockObj);
          try {
              int oldSize = applyTaskList_.Size();

              bool consumeFlag = false;
              bool notify = false;
              if (notice) {
                  for (int i = 0; i < itemList_.Size(); i++) {
                      BillingItem item = (BillingItem)itemList_.ElementAt(i);
                      // A notified save is needed only when some item with Check(1) and Check(2)
                      // is ready for a grant and not already being consumed.
                      if (CheckRegistApply(item, 0) && item.Check(1) && item.Check(2) && !item.consuming_) {
                          notify = true;
                          break;
                      }
                  }
              }

              bool skipSaveEffect = false;
              if (notify) {
                  try {
                      BririlinService bririlinService = BririlinService.GetInstance();
                      // The full save runs before any consumption. If it fails, consumption is
                      // skipped for this pass, although consuming_ is still set and grant tasks
                      // are still queued.
                      bririlinService.SaveAll();
                  } catch (Exception e) {
                      skipSaveEffect = true;
                      if (Config.DEBUG) {
                          Log.Info(e);
                      }
                  }
              }
              for (int i = 0; i < itemList_.Size(); i++) {
                  BillingItem item = (BillingItem)itemList_.ElementAt(i);
                  if (CheckRegistApply(item, 0)) {
                      if (item.Check(1)) {
                          // Without notice, Check(1) items are neither consumed nor queued.
                          if (!notice) {
                              continue;
                          }
                          if (!item.consuming_) {
                              // consuming_ survives a failed store consume, so a later pass treats
                              // the item as already consuming. Consume then returns true only when
                              // no purchase record remains.
                              item.consuming_ = true;
                              try {
                                  BririlinBase bririlinBase = BririlinBase.GetInstance();
                                  bririlinBase.SetReserveSave(false);
                              } catch (Exception e) {
                                  item.consuming_ = false;
                                  continue;
                              }
                          }
                          if (skipSaveEffect) {
                              continue;
                          }
                          // Recovery purchases have no store receipt, so they skip the store
                          // consume and are only marked consumed locally.
                          if (!item.recovery_) {
                              bool success = Consume(item);
                              if (!success) {
                                  continue;
                              }
                          }
                          // After a successful consume the item goes back to state 0, and a
                          // state-1 log entry is written before the grant task is queued.
                          item.recovery_ = false;
                          item.ChangeState(0);
                          AddPurchaseLog(item.GetProductId(), 1, item.GetPurchase());
                          item.consuming_ = false;
                          consumeFlag = true;
                          BririlinBase bririlinBase2 = BririlinBase.GetInstance();
                          bririlinBase2.SetReserveSave(false);
                      }
                      AddApplyTask(new ApplyTask(item, 0, notice));
                  } else if (CheckRegistApply(item, 1)) {
                      AddApplyTask(new ApplyTask(item, 1, notice));
                  }
              }


              if (consumeFlag) {
                  try {
                      ConnectRegistMarketPurchase();
                  } catch (Exception e) {
                  }
              }

              if (notify && !skipSaveEffect) {
                  try {
                      BririlinBase bririlinBase = BririlinBase.GetInstance();
                      bririlinBase.SaveAll();
                  } catch (Exception e) {
                      if (Config.DEBUG) {
                          Log.Info(e);
                      }
                  }
              }
              // Only AddApplyTask changes the list here, so a different size means tasks were
              // added.
              return oldSize != applyTaskList_.Size();
          } finally {
              System.Threading.Monitor.Exit(lockObj);
          }
      }

      /// アイテムの消費の更新
      public void UpdateApplyTask(bool notice) {
          object lockObj = UpdateApplyTask_lock;
          System.Threading.Monitor.Enter(lockObj);
          try {
              bool playing = CheckPlayingGame();
              RegistApplyTask(notice);

              for (int i = 0; i < applyTaskList_.Size(); i++) {
                  ApplyTask task = (ApplyTask)applyTaskList_.ElementAt(i);
                  if (task.lock_) {
                      continue;
                  }
                  if (task.IsGameApply() && !playing) {
                      continue;
                  }
                  task.lock_ = true;
                  bool execute = ExecuteApplyTask(task);
                  if (!execute) {
                      task.lock_ = false;
                  }
                  if (execute) {
                      // Execution can remove tasks, so the scan restarts from index 0 after each
                      // successful one.
                      i = -1;
                  }
              }
          } finally {
              System.Threading.Monitor.Exit(lockObj);
          }
      }

      /// アイテムの消費の実行
      public virtual bool ExecuteApplyTask(ApplyTask task) {
          if (task.type_ == 0) {
              Provisioning(task);
          } else if (task.type_ == 1) {
              Cancel(task);
          }
          return true;
      }

      /// アイテムの付与
      public virtual void Provisioning(ApplyTask task) {
          RemoveApplyTask(task);
          if (task.IsItem()) {
              BillingItem item = task.item_;
              item.SetProvision(true);
              AddPurchaseLog(item.GetProductId(), 2, item.GetPurchase());
              if (item.purchaseNow_) {
                  if (IApplication.GetCurrentApp().CheckUiThread()) {
                      JThread thread = new JThread(new System.Threading.ThreadStart(() => {
                          try {
                              ConnectRegistMarketPurchase();
                          } catch (Exception e) {
                          }
                      }));

                      thread.Start();
                  } else {
                      try {
                          ConnectRegistMarketPurchase();
                      } catch (Exception e) {
                      }
                  }
                  item.purchaseNow_ = false;
              }
          }


          BririlinBase bririlinBase = BririlinBase.GetInstance();
          // Requests a reserved save, with the flag telling whether the task was game-bound.
          bririlinBase.SetReserveSave(task.IsGameApply());
      }

      /// アイテムの付与を中止
      public virtual void Cancel(ApplyTask task) {
          RemoveApplyTask(task);
          if (task.IsItem()) {
              BillingItem item = task.item_;
              item.SetProvision(false);
              if (item.Check(1)) {
                  AddPurchaseLog(item.GetProductId(), 1, item.GetPurchase());
              }
          }

          BririlinBase bririlinBase = BririlinBase.GetInstance();
          bririlinBase.SetReserveSave(task.IsGameApply());
      }

      public Vector GetPurchaseLog() {
          return purchaseLog_;
      }

      public void ClearPurchaseLog() {
          purchaseLog_.RemoveAllElements();
      }

      /// <summary>
      /// Only NewGame's setup window counts here. Subclasses can override this to report real play.
      /// </summary>
      public virtual bool CheckPlayingGame() {
          if (prepareGame_) {
              return true;
          }
          return false;
      }

      /// <summary>
      /// Finds the newest record for the product. A null order id matches any record of that
      /// product; otherwise the order id must be equal. A new record is created only when an order
      /// id is known, so a null purchase with no existing record logs nothing. For example, p1 with
      /// order o2 and only (p1,o1) logged adds (p1,o2).
      /// </summary>
      public void AddPurchaseLog(String productId, int state, Purchase purchase) {
          PurchaseRecord match = null;
          String orderId = null;
          if (purchase != null) {
              orderId = purchase.GetOrderId();
          }
          for (int i = purchaseLog_.Size() - 1; i >= 0; i--) {
              PurchaseRecord tmp = (PurchaseRecord)purchaseLog_.ElementAt(i);
              if (!tmp.productId_.Equals(productId)) {
                  continue;
              }
              if (orderId == null || tmp.orderId_.Equals(orderId)) {
                  match = tmp;
                  break;
              }
          }
          if (match == null && orderId != null) {
              match = new PurchaseRecord(productId, orderId);
              purchaseLog_.AddElement(match);
          }
          if (match != null) {
              match.ChangeState(state, purchase);
          }
      }

      /// <summary>
      /// Posts every record flagged send_ as a tab-separated list of
      /// "productId,orderId,state,timestamps..." entries. Nothing is sent without a user id or when
      /// no record is flagged.
      /// </summary>
      public void ConnectRegistMarketPurchase() {
          BririlinService bririlinService = BririlinService.GetInstance();
          if (!bririlinService.CheckUserId()) {
              return;
          }
          String str = string.Empty;
          for (int i = 0; i < purchaseLog_.Size(); i++) {
              PurchaseRecord record = (PurchaseRecord)purchaseLog_.ElementAt(i);
              if (!record.send_) {
                  continue;
              }
              if (StringEx.Length(str) > 0) {
                  str += "\t";
              }
              str += record.productId_ + "," + record.orderId_ + "," + record.state_;
              for (int j = 0; j < record.timestamp_.Length; j++) {
                  str += "," + record.timestamp_[j];
              }
          }
          if (StringEx.Length(str) == 0) {
              return;
          }
          byte[] input = StringEx.GetBytes(str);

          String url = "regist_market_purchase.php";
          try {
              if (!bririlinService.IsIllegalPackage() && !bririlinService.IsIllegalCountry()) {
                  // For an illegal package or country nothing is sent, yet the flags below are
                  // still cleared.
                  Http.Connect(bririlinService.MakeUrl(url, input), input, true);
              }
          } catch (Exception e) {
              if (Config.DEBUG) {
                  Log.Info(e);
              }
              // A failed post rethrows before the flags are cleared, so the records are sent again
              // next time.
              throw e;
          }



          // All records are cleared, including any flagged while the request was running.
          for (int i = 0; i < purchaseLog_.Size(); i++) {
              PurchaseRecord record = (PurchaseRecord)purchaseLog_.ElementAt(i);
              record.send_ = false;
          }
      }

      /// <summary>
      /// Fetches the server's state-0 sales as rows split on commas. Column 0 is the product id and
      /// column 1 the order id. Returns null without a user id, for an illegal package or country,
      /// or for an empty response.
      /// </summary>
      public String[][] ConnectGetMarketPurchase() {
          BririlinService bririlinService = BririlinService.GetInstance();
          if (!bririlinService.CheckUserId()) {
              return null;
          }


          // Pending local records are posted first, and a failure there aborts the fetch.
          ConnectRegistMarketPurchase();

          String query = BririlinBase.MakeQuery("state", "0");

          String url = "get_market_purchase.php" + query;
          try {
              if (bririlinService.IsIllegalPackage() || bririlinService.IsIllegalCountry()) {
                  return null;
              }
              byte[] response = Http.Connect(bririlinService.MakeUrl(url), null, true);
              if (response.Length == 0) {
                  return null;
              }
                String[] texts = JString.New (response).Split ('\n');
              String[][] result = new String[texts.Length][];
              for(int i=0;i<result.Length;i++){
                 result[i] = texts[i].Split (',');
              }
              return result;
          } catch (Exception e) {
              if (Config.DEBUG) {
                  Log.Info(e);
              }
              throw e;
          }
      }

      /// アイテム付与タスクを追加
      public bool AddApplyTask(ApplyTask task) {
          for (int i = 0; i < applyTaskList_.Size(); i++) {
              ApplyTask tmp = (ApplyTask)applyTaskList_.ElementAt(i);
              if (tmp.Equals(task)) {
                  return false;
              }
          }
          applyTaskList_.AddElement(task);
          return true;
      }

      /// アイテム付与タスクの検索
      internal int SearchApplyTask(BillingItem item, int type) {
          for (int i = 0; i < applyTaskList_.Size(); i++) {
              ApplyTask task = (ApplyTask)applyTaskList_.ElementAt(i);
              if (task.item_ == item && task.type_ == type) {
                  return i;
              }
          }
          return -1;
      }

      /// アイテム付与タスクの検索
      internal int SearchApplyTask(ApplyTask task) {
          for (int i = 0; i < applyTaskList_.Size(); i++) {
              ApplyTask tmp = (ApplyTask)applyTaskList_.ElementAt(i);
              if (tmp.Equals(task)) {
                  return i;
              }
          }
          return -1;
      }

      /// アイテム付与タスクを削除
      internal bool RemoveApplyTask(BillingItem item, int type) {
          int no = SearchApplyTask(item, type);
          if (no == -1) {
              return false;
          }
          applyTaskList_.RemoveElementAt(no);
          return true;
      }

      /// アイテム付与タスクを削除
      internal bool RemoveApplyTask(ApplyTask task) {
          int no = SearchApplyTask(task);
          if (no == -1) {
              return false;
          }
          applyTaskList_.RemoveElementAt(no);
          return true;
      }

      /// アイテム付与タスクリストを取得
      internal Vector GetApplyTaskList(bool game) {
          Vector list = new Vector();
          for (int i = 0; i < applyTaskList_.Size(); i++) {
              ApplyTask task = (ApplyTask)applyTaskList_.ElementAt(i);
              if (task.IsGameApply() == game) {
                  list.AddElement(task);
              }
          }
          return list;
      }

      /// 課金アイテムリストを取得
      internal Vector GetItemList(bool playing) {
          Vector list = new Vector();
          for (int i = 0; i < itemList_.Size(); i++) {
              BillingItem item = (BillingItem)itemList_.ElementAt(i);
              if (item.Check(2) == playing) {
                  list.AddElement(item);
              }
          }
          return list;
      }

      public BillingItem[][] GetItemGroup() {
          return itemGroup_;
      }
    }
}
