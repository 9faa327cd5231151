/*
 * Runs a save-data transfer screen that lists the save slots and bulk-data entries in a window and
 * lets the user pick one, then downloads data over HTTP on a worker thread and writes it into the
 * record store or scratch pads. Init builds the command list and Update drives a small state
 * machine (main, send, receive) from keys, touch values and dialog results. Run executes on a
 * JThread and talks to Update only through shared fields (task_, recv_, succeed_, errorCode_,
 * th_), with th_ going back to null to signal completion. MakeSendDataTask packs the chosen data
 * into an info block plus 51200-byte chunks.
 */
using System;
using java.lang;
using java.io;
using java.util;
using bririlin.unity.ui;
using Dialog = bririlin.unity.native.util.Dialog;
using bririlin.unity.io;
using bririlin.unity.util;
using bririlin.unity.surface;
using bririlin.common.cfg;
using main;
using system;

namespace form
{
	public class SpForm : MyFormBase, JRunnable
	{
		/// <summary>
		/// State ids double as row indexes into softLabels_, so the two must stay in step.
		/// </summary>
		private static int STATE_MAIN = 0, STATE_SEND = 1, STATE_RECV = 2;
		/// <summary>
		/// Per-state pair of soft-key ids, left then right; only the main state shows a key, on the
		/// right.
		/// </summary>
		private static int[][] softLabels_ = new int[][]
		{
			new int[]{ AppData.SOFT_NONE,AppData.SOFT_MODORU},
			new int[]{ AppData.SOFT_NONE,AppData.SOFT_NONE},
			new int[]{ AppData.SOFT_NONE,AppData.SOFT_NONE}
		};
		
		private int frame_;
		private int page_;
		private string text_, date_;
		public SpForm()
			: base(AppData.FORMID_RANK)
		{
		}
		/// <summary>
		/// Builds text_, the error report offered by the error-text command; text_ stays null when
		/// th is null, which hides that command in Init.
		/// </summary>
		public SpForm(global::System.Exception th)
			: base(AppData.FORMID_RANK)
		{
			this.text_ = null;
			if (th != null)
			{
				// Under PTW text_ starts empty; otherwise it stays null and the += below treats
				// null as empty, so the result is the same text either way.
				if (Config.PTW)
				{
					this.text_ = string.Empty;
				}
				string message;
				// The failing URL is cut to its bare file name, e.g. "a/b/login.php" becomes
				// "login", then followed by the HTTP error code and a newline.
				if (bririlin.unity.io.Http.GetErrorUrl() != null)
				{
					message = bririlin.unity.io.Http.GetErrorUrl();
					int pos = message.LastIndexOf('/');
					if (pos != -1)
					{
						message = StringEx.SubstringJ(message, pos + 1);
					}
					pos = message.LastIndexOf('.');
					if (pos != -1)
					{
						message = StringEx.SubstringJ(message, 0, pos);
					}
					this.text_ += message + "," + bririlin.unity.io.Http.GetErrorCode() + "\n";
				}
				// Exception.ToString starts with the full type name, so cutting at the simple name
				// turns "System.IO.IOException: x" into "IOException: x".
				message = string.Empty + th;
				string typeName = th.GetType().Name;
				int index = typeName.LastIndexOf('.');
				if (index != -1)
				{
					typeName = StringEx.SubstringJ(typeName, index + 1);
				}
				index = message.IndexOf(typeName);
				if (index != -1)
				{
					message = StringEx.SubstringJ(message, index);
				}
				if (th is bririlin.unity.io.ConnectionException)
				{
					message += ","+((bririlin.unity.io.ConnectionException)th).GetStatus();
				}
				if (th is bririlin.unity.ui.UIException)
				{
					message += ","+((bririlin.unity.ui.UIException)th).GetStatus();
				}
				this.text_ += message;
			}
		}
		public override string ToString()
		{
			return "SpForm:" + this.state_;
		}

		private Vector commands_;
		/// <summary>
		/// Appends one command entry as a string array: id and label, then for a save slot with
		/// data its byte size, name, packed date and money, or for other ids a size where -1 means
		/// no size is shown. An id's tens digit 1 marks an auto slot and the units digit is the
		/// slot, so 11 is auto slot index 1.
		/// </summary>
		internal void AddCommand(int id, string str)
		{
			if (id >= 0)
			{
				bool isAuto = id / 10 == 1;
				int slot = id % 10;
				string name = apdat_.sysSave_.strs[((!isAuto) ? AppData.SYSSAVES_SAVE1_NAME : AppData.SYSSAVES_AUTO1_NAME) + slot];
				string money = apdat_.sysSave_.strs[((!isAuto) ? AppData.SYSSAVES_SAVE1_MONEY : AppData.SYSSAVES_AUTO1_MONEY) + slot];
				int date = apdat_.sysSave_.ints[((!isAuto) ? AppData.SYSSAVEI_SAVE1_DATE : AppData.SYSSAVEI_AUTO1_DATE) + slot];
				// A slot whose date is -1 gets only id and label; that two-element length is what
				// later marks it as empty (grey and not selectable).
				if (date == -1)
				{
					this.commands_.AddElement(new string[]
					{
                        JString.ValueOf(id), str
					});
					return;
				}
				// Any record-store failure leaves size at 0 rather than dropping the row.
				RecordStore recordStore = null;
				int size = 0;
				try
				{
					recordStore = RecordStore.OpenRecordStore(AppData.RS_SYSTEM);
					size = recordStore.GetRecordSize(((!isAuto) ? AppData.RSSYS_SAVE1 : AppData.RSSYS_AUTO1) + slot);
				}
				catch (global::System.Exception)
				{
				}
				finally
				{
					if (recordStore != null)
					{
						try
						{
							recordStore.CloseRecordStore();
						}
						catch (global::System.Exception)
						{
						}
					}
				}
				this.commands_.AddElement(new string[]
				{
					JString.ValueOf(id), str, JString.ValueOf(size), name, JString.ValueOf(date),
					money
				});
				return;
			}
			else if (id == -1)
			{
				RecordStore recordStore = null;
				int size = 0;
				try
				{
					// With APPLI_TYPE 0 the whole data lives in scratch pad 0; otherwise the size
					// is the sum of every record in the system store.
					if (Config.APPLI_TYPE == 0)
					{
						size = ScratchPad.GetSPSize(0);
					}
					else
					{
						recordStore = RecordStore.OpenRecordStore(AppData.RS_SYSTEM);
						int recordCount = recordStore.GetNumRecords();
						for (int i = 0; i < recordCount; i++)
						{
							size += recordStore.GetRecordSize(i);
						}
					}
				}
				catch (global::System.Exception)
				{
				}
				finally
				{
					if (recordStore != null)
					{
						try
						{
							recordStore.CloseRecordStore();
						}
						catch (global::System.Exception)
						{
						}
					}
				}
				this.commands_.AddElement(new string[]
				{
					JString.ValueOf(id), str, JString.ValueOf(size)
				});
				return;
			}
			else if (id == -2)
			{
				int size = 0;
				try
				{
					size = ScratchPad.GetSPSize(0) + ScratchPad.GetSPSize(1);
				}
				catch (global::System.Exception)
				{
				}
				this.commands_.AddElement(new string[]
				{
					JString.ValueOf(id), str, JString.ValueOf(size)
				});
				return;
			}
			else
			{
				// Ids -3 and -4 land here; size -1 suppresses the size column in _draw.
				this.commands_.AddElement(new string[]
				{
					JString.ValueOf(id), str, JString.ValueOf(-1)
				});
				return;
			}
		}
		/// <summary>
		/// Returns false without setting anything up unless Config.DEBUG is on. Commands are added
		/// in display order, an auto slot before each manual slot, except for APPLI_TYPE 0 or 1
		/// where auto slots are left out.
		/// </summary>
		public override bool Init() 
		{
			if (!Config.DEBUG)
			{
				return false;
			}
			base.Init();
			this.ChangeState(SpForm.STATE_MAIN);
			bool noAutoSave = Config.APPLI_TYPE == 0 || Config.APPLI_TYPE == 1;
			this.commands_ = new Vector();
			if (!noAutoSave)
			{
				this.AddCommand(10, system.BririlinText.LT("中断ﾃﾞｰﾀ<0>", "1"));
			}
			this.AddCommand(0, system.BririlinText.LT("ｾｰﾌﾞﾃﾞｰﾀ<0>", "1"));
			if (!noAutoSave)
			{
				this.AddCommand(11, system.BririlinText.LT("中断ﾃﾞｰﾀ<0>", "2"));
			}
			this.AddCommand(1, system.BririlinText.LT("ｾｰﾌﾞﾃﾞｰﾀ<0>", "2"));
			this.AddCommand(-1, "全てのﾃﾞｰﾀを送信");
			if (Config.APPLI_TYPE == 0)
			{
				this.AddCommand(-2, "まるごと送信");
			}
			if (this.text_ != null)
			{
				this.AddCommand(-3, "エラー内容を表示する");
			}
			this.AddCommand(-4, system.BririlinText.LT("お問合せコードを入力"));
			// Builds date_ as a fixed-width stamp "Y.MM.DD_hh.mm.ss"; each single-digit field is
			// zero-padded, e.g. 7 becomes "07", and the second field read gets +1 before padding.
			JCalendar calendar = JCalendar.GetInstance();
			calendar.SetTime(new JDate(JSystem.CurrentTimeMillis()));
			string year = string.Empty + calendar.Get(1);
			string month = string.Empty + (calendar.Get(2) + 1);
			if (StringEx.Length(month) == 1)
			{
				month = "0" + month;
			}
			string day = string.Empty + calendar.Get(5);
			if (StringEx.Length(day) == 1)
			{
				day = "0" + day;
			}
			string hour = string.Empty + calendar.Get(11);
			if (StringEx.Length(hour) == 1)
			{
				hour = "0" + hour;
			}
			string minute = string.Empty + calendar.Get(12);
			if (StringEx.Length(minute) == 1)
			{
				minute = "0" + minute;
			}
			string second = string.Empty + calendar.Get(13);
			if (StringEx.Length(second) == 1)
			{
				second = "0" + second;
			}
			this.date_ = string.Empty + year + "." + month + "." + day + "_" + hour + "." + minute + "." + second + string.Empty;
			return true;
		}
		private int select_;
		/// <summary>
		/// Dialog results are handled first and only once, since dialog_ is cleared afterwards;
		/// then the frame counter advances and input is read for the current state.
		/// </summary>
		public override bool Update() 
		{
			base.Update();
			if (this.dialog_ != null)
			{
				// A confirmed choice in the main state records the row in send_, resets the chunk
				// queue so Run starts fresh, and starts the worker thread in receive state for id
				// -4 and send state otherwise.
				if (this.state_ == SpForm.STATE_MAIN && this.dialog_.result_ == 0)
				{
					int id = JInteger.ParseInt(((string[])this.commands_.ElementAt(this.select_))[0]);
					this.send_ = this.select_;
					this.task_ = null;
					this.taskMax_ = 0;
					if (id == -4)
					{
						this.ChangeState(SpForm.STATE_RECV);
					}
					else
					{
						this.ChangeState(SpForm.STATE_SEND);
					}
					this.th_ = new JThread(this);
					this.th_.Start();
				}
				else if (this.state_ == SpForm.STATE_SEND || this.state_ == SpForm.STATE_RECV)
				{
					// Result 0 is the retry answer: task_ and recv_ are kept, so the new thread
					// resumes from the chunks still queued. Any other answer drops the queue and
					// returns to the list.
					if (this.dialog_.result_ == 0)
					{
						this.th_ = new JThread(this);
						this.th_.Start();
					}
					else
					{
						if (this.task_ != null)
						{
							this.task_.RemoveAllElements();
						}
						this.task_ = null;
						this.ChangeState(SpForm.STATE_MAIN);
					}
				}
				this.dialog_ = null;
			}
			// The modulo keeps frame_ from overflowing; it only drives the dot animation.
			this.frame_ = (this.frame_ + 1) % int.MaxValue;
			if (this.state_ == SpForm.STATE_MAIN)
			{
				if (this.canvas_.CheckKeyRepeat(Canvas.KEY_UP))
				{
					// Adding the list size before the modulo wraps upward, e.g. with 7 rows, row 0
					// goes to 6.
					this.select_ = (this.select_ - 1 + this.commands_.Size()) % this.commands_.Size();
				}
				else if (this.canvas_.CheckKeyRepeat(Canvas.KEY_DOWN))
				{
					this.select_ = (this.select_ + 1) % this.commands_.Size();
				}
				else if (this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
				{
					string[] entry = (string[])this.commands_.ElementAt(this.select_);
					// Two-element entries are empty save slots, so OK does nothing on them.
					if (entry.Length > 2)
					{
						int id = JInteger.ParseInt(entry[0]);
						if (id == -3)
						{
							this.canvas_.ImeOnBlock(this.text_, 0, 1);
						}
						else
						{
							if (id == -4)
							{
								if (Config.DEBUG)
								{
									// Only in debug builds can id -4 start a download; answer 4
									// starts it with an empty recvDataId_, which makes Run fetch
									// the default file.
									Dialog debugDialog = new Dialog(3, "※デバッグ※");
									debugDialog.SetText("'save.bin'をダウンロードしますか？");
									int answer = debugDialog.Show();
									if (answer == 4)
									{
										this.send_ = this.select_;
										this.task_ = null;
										this.taskMax_ = 0;
										this.recvDataId_ = string.Empty;
										this.ChangeState(SpForm.STATE_RECV);
										this.th_ = new JThread(this);
										this.th_.Start();
										return true;
									}
								}
								return true;
							}
							return true;
						}
					}
				}
				else if (this.apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					return this.Pop();
				}
			}
			else if (this.state_ == SpForm.STATE_RECV)
			{
				// While the worker thread runs, th_ is non-null and the screen just keeps showing
				// progress.
				if (this.th_ != null)
				{
					return true;
				}
				if (this.succeed_)
				{
					bool quitApp = false;
					try
					{
						// Data that starts with the four fixed header bytes written by
						// MakeSendDataTask is parsed as a packed stream: header, format byte,
						// appli-type byte, data id, then blocks. Anything else is taken as one raw
						// save record.
						if (7 <= this.recv_.Length && this.recv_[0] == 115 && this.recv_[1] == 97 && this.recv_[2] == 118 && this.recv_[3] == 101)
						{
							Assets.Scripts.data.MonkeyForBanhao.SaveStreamDownloadData(this.recv_);
							ByteArrayInputStream input = new ByteArrayInputStream(this.recv_);
							input.Skip(4L);
							int formatVersion = StreamUtil.ReadByte(input);
							int appliType = StreamUtil.ReadByte(input);
							int dataId = StreamUtil.ReadByte(input);
							byte[] data;
							// A single-slot stream is always stored in the first manual slot,
							// whatever slot it came from, and the slot summary (date, money, name)
							// is refreshed from the loaded save.
							if (dataId >= 0)
							{
								data = StreamUtil.Read(input, true);
								RecordStore.WriteRecord(AppData.RS_SYSTEM, AppData.RSSYS_SAVE1, data);
								try
								{
									Property property = new Property(AppData.defSaveP_, AppData.defSaveI_, AppData.defSaveL_, AppData.defSaveS_, AppData.defSaveB_);
									property.Load(data);
									// Packs the date as year*10000 + month*100 + week, e.g. year
									// 2, month 3, week 5 gives 20305; _draw unpacks it the same
									// way.
									this.apdat_.sysSave_.ints[AppData.SYSSAVEI_SAVE1_DATE] = property.ints[AppData.SAVEI_YEAR] * 100 * 100 + property.ints[AppData.SAVEI_MONTH] * 100 + property.ints[AppData.SAVEI_WEEK];
									this.apdat_.sysSave_.strs[AppData.SYSSAVES_SAVE1_MONEY] = JString.ValueOf(property.lngs[AppData.SAVEL_MONEY]);
									this.apdat_.sysSave_.strs[AppData.SYSSAVES_SAVE1_NAME] = property.strs[AppData.SAVES_NAME];
									this.apdat_.SaveSystem();
								}
								catch (global::System.Exception)
								{
								}
							}
							if (dataId == -1)
							{
								if (Config.APPLI_TYPE == 0)
								{
									data = StreamUtil.Read(input, true);
									ScratchPad.WriteByteArray(0, 0, data);
								}
								else
								{
									// Answer 2 aborts before anything is written; answer 4 also
									// overwrites the system record and then quits the app; any
									// other answer writes only the save records.
									Dialog confirm = new Dialog(4, "ﾒｯｾｰｼﾞ");
									confirm.SetText("システムデータも上書きしますか？");
									int answer = confirm.Show();
									if (answer == 2)
									{
										this.ChangeState(SpForm.STATE_MAIN);
										return true;
									}
									bool overwriteSystem = answer == 4;
									RecordStore recordStore = null;
									try
									{
										recordStore = RecordStore.OpenRecordStore(AppData.RS_SYSTEM);
										int recordCount = recordStore.GetNumRecords();
										byte[] systemData = null;
										// Expects one block per record in record order, as
										// MakeSendDataTask writes them, so both sides must have
										// the same record count. The system record's block is held
										// back and written only after all the others.
										for (int i = 0; i < recordCount; i++)
										{
											if (i == AppData.RSSYS_SYSSAVE)
											{
												systemData = StreamUtil.Read(input, true);
											}
											else
											{
												data = StreamUtil.Read(input, true);
												recordStore.WriteRecord(i, data);
												try
												{
													Property property2 = new Property(AppData.defSaveP_, AppData.defSaveI_, AppData.defSaveL_, AppData.defSaveS_, AppData.defSaveB_);
													property2.Load(data);
													// Maps a record index back to its summary slot: auto
													// records go to the auto fields, and records 1 and 2
													// of each kind go to slot 0 and 1.
													bool isAuto = i == AppData.RSSYS_AUTO1 || i == AppData.RSSYS_AUTO2;
													int slot = (i == AppData.RSSYS_AUTO1 || i == AppData.RSSYS_SAVE1) ? 0 : 1;
													this.apdat_.sysSave_.ints[((!isAuto) ? AppData.SYSSAVEI_SAVE1_DATE : AppData.SYSSAVEI_AUTO1_DATE) + slot] = property2.ints[AppData.SAVEI_YEAR] * 100 * 100 + property2.ints[AppData.SAVEI_MONTH] * 100 + property2.ints[AppData.SAVEI_WEEK];
													this.apdat_.sysSave_.strs[((!isAuto) ? AppData.SYSSAVES_SAVE1_MONEY : AppData.SYSSAVES_AUTO1_MONEY) + slot] = JString.ValueOf(property2.lngs[AppData.SAVEL_MONEY]);
													this.apdat_.sysSave_.strs[((!isAuto) ? AppData.SYSSAVES_SAVE1_NAME : AppData.SYSSAVES_AUTO1_NAME) + slot] = property2.strs[AppData.SAVES_NAME];
												}
												catch (global::System.Exception)
												{
												}
											}
										}
										try
										{
											this.apdat_.SaveSystem();
										}
										catch (global::System.Exception)
										{
										}
										if (overwriteSystem)
										{
											recordStore.WriteRecord(AppData.RSSYS_SYSSAVE, systemData);
											quitApp = true;
										}
									}
									finally
									{
										if (recordStore != null)
										{
											recordStore.CloseRecordStore();
										}
									}
								}
							}
							// Restoring both scratch pads replaces the whole data set, so the app
							// must quit afterwards.
							if (dataId == -2)
							{
								data = StreamUtil.Read(input, true);
								ScratchPad.WriteByteArray(0, 0, data);
								data = StreamUtil.Read(input, true);
								ScratchPad.WriteByteArray(1, 0, data);
								quitApp = true;
							}
							input.Close();
						}
						else
						{
							// An empty body comes from a size reply of 0 and is reported as a
							// missing file.
							if (this.recv_.Length == 0)
							{
								Dialog notFound = new Dialog(0, "失敗");
								notFound.SetText("ファイルが見つかりません。");
								notFound.Show();
								this.ChangeState(SpForm.STATE_MAIN);
								return true;
							}
							RecordStore.WriteRecord(AppData.RS_SYSTEM, AppData.RSSYS_SAVE1, this.recv_);
							try
							{
								Property property3 = new Property(AppData.defSaveP_, AppData.defSaveI_, AppData.defSaveL_, AppData.defSaveS_, AppData.defSaveB_);
								property3.Load(this.recv_);
								this.apdat_.sysSave_.ints[AppData.SYSSAVEI_SAVE1_DATE] = property3.ints[AppData.SAVEI_YEAR] * 100 * 100 + property3.ints[AppData.SAVEI_MONTH] * 100 + property3.ints[AppData.SAVEI_WEEK];
								this.apdat_.sysSave_.strs[AppData.SYSSAVES_SAVE1_MONEY] = JString.ValueOf(property3.lngs[AppData.SAVEL_MONEY]);
								this.apdat_.sysSave_.strs[AppData.SYSSAVES_SAVE1_NAME] = property3.strs[AppData.SAVES_NAME];
								this.apdat_.SaveSystem();
							}
							catch (global::System.Exception)
							{
							}
						}
					}
					catch (global::System.Exception)
					{
					}
					// Exceptions above are swallowed, so the completion dialog follows any attempt
					// that got this far.
					Dialog done = new Dialog(0, "完了");
					done.SetText("受信完了しました。" + ((!quitApp) ? string.Empty : "\nアプリを終了します"));
					done.Show();
					if (quitApp)
					{
						return this.formMan_.RemoveAllForms();
					}
					return this.Pop();
				}
				else
				{
					// Server code -200 means no matching data and returns to the list; other
					// failures ask to retry, and the answer comes back through dialog_ on a later
					// Update.
					if (this.errorCode_ == -200)
					{
						Dialog missing = new Dialog(0, "失敗");
						missing.SetText("該当するデータが存在しません。");
						missing.Show();
						this.ChangeState(SpForm.STATE_MAIN);
						return true;
					}
					this.ShowDialog("エラーが発生しました\nリトライしますか？", "はい\tいいえ");
				}
				return true;
			}
			return true;
		}

		/// <summary>
		/// Centers a 240x240 drawing area in the game view; the finally block resets the origin
		/// even if drawing throws.
		/// </summary>
		public override void Draw(Graphics g) 
		{
			base.Draw(g);
			int originX = 0;
			int originY = 0;
			originX += (this.view_.GetGameWidth() - 240) / 2;
			originY += (this.view_.GetGameHeight() - 240) / 2;
			g.SetOrigin(originX, originY);
			try
			{
				this._draw(g);
			}
			finally
			{
				g.SetOrigin(0, 0);
			}
		}
		private void _draw(Graphics g)
		{
			if (!this.apdat_.IsTopForm(this))
			{
				return;
			}
			// Window height is 48 plus 35 per save-slot row and 19 per other row, e.g. 4 slots and
			// 3 others give 48+140+57=245.
			int height = 48;
			int i;
			for (i = 0; i < this.commands_.Size(); i++)
			{
				string[] entry = (string[])this.commands_.ElementAt(i);
				int id = JInteger.ParseInt(entry[0]);
				if (id >= 0)
				{
					height += 35;
				}
				else
				{
					height += 19;
				}
			}
			int[] rect;
			try
			{
				rect = DrawWindow(g, 220, height, "セーブデータの送信", 6, 6, 21, 80, MyFormBase.WNDFLAG_BOX);
			}
			catch (global::System.Exception)
			{
				// Fallback layout if DrawWindow throws: with height 245 the top is 120-122+15=13
				// and the bottom is 13+245-15=243, with the box inset 6 on three sides and 21 at
				// the bottom.
				rect = new int[MyFormBase.WNDRET_BOX_END];
				rect[MyFormBase.WNDRET_TOP] = 120 - height / 2 + 15;
				rect[MyFormBase.WNDRET_LEFT] = 10;
				rect[MyFormBase.WNDRET_RIGHT] = rect[MyFormBase.WNDRET_LEFT] + 220;
				rect[MyFormBase.WNDRET_BOTTOM] = rect[MyFormBase.WNDRET_TOP] + height - 15;
				rect[MyFormBase.WNDRET_BOX_LEFT] = rect[MyFormBase.WNDRET_LEFT] + 6;
				rect[MyFormBase.WNDRET_BOX_RIGHT] = rect[MyFormBase.WNDRET_RIGHT] - 6;
				rect[MyFormBase.WNDRET_BOX_TOP] = rect[MyFormBase.WNDRET_TOP] + 6;
				rect[MyFormBase.WNDRET_BOX_BOTTOM] = rect[MyFormBase.WNDRET_BOTTOM] - 21;
			}
			int textX = rect[MyFormBase.WNDRET_BOX_LEFT] + 10;
			int y = 0;
			y = rect[MyFormBase.WNDRET_BOX_TOP] + 6;
			if (this.state_ == SpForm.STATE_MAIN)
			{
				i = 0;
				while (i < this.commands_.Size())
				{
					string[] entry = (string[])this.commands_.ElementAt(i);
					bool hasData = entry.Length > 2;
					int id = JInteger.ParseInt(entry[0]);
					string label = entry[1];
					int rowX = rect[MyFormBase.WNDRET_BOX_LEFT] + 10;
					int rowWidth = rect[MyFormBase.WNDRET_BOX_RIGHT] - rect[MyFormBase.WNDRET_BOX_LEFT] - 20;
					int extra = 0;
					// Save-slot rows are 16 taller, so their highlight covers two text lines.
					if (id >= 0)
					{
						extra += 16;
					}
					if (this.select_ == i)
					{
						g.SetColor(200, 200, 255);
						g.FillRect(rowX - 6, y - 2, rowWidth + 12, extra + 16);
					}
					// The row index goes into the low bits of the touch value; GetTouchValue and
					// SetTouchValue mask those bits off to recognise VALUE_SELECT.
					global::surface.GameView.AddTouch(g, 3, rowX - 6, y - 2, rowWidth + 12, 16, global::surface.GameView.VALUE_SELECT | i, TouchOption.Create().Margin(0, 0, 10, extra + 10));
					if (hasData)
					{
						g.SetColor(30, 30, 30);
					}
					else
					{
						g.SetColor(128, 128, 128);
					}
					if (id >= 0)
					{
						// An empty slot's label is moved down 10 so it sits in the middle of the
						// taller row.
						g.DrawString(label, textX + 20, (float)(y + ((!hasData) ? 10 : 0)));
					}
					else
					{
						g.DrawString(label, (float)textX, (float)y);
					}
					if (hasData && JInteger.ParseInt(entry[2]) != -1)
					{
						// Rounds bytes up to whole kilobytes: 1 and 1024 show "1k", 1025 shows
						// "2k".
						g.DrawString((JInteger.ParseInt(entry[2]) + 1023) / 1024 + "k", (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10), (float)y, Graphics.POS_HORZ_RIGHT);
					}
					if (id >= 0)
					{
						int nameLeft = rowX + 20 + 60;
						int nameRight = rect[MyFormBase.WNDRET_BOX_RIGHT] - 10 - 24;
						g.DrawString((!hasData) ? string.Empty : entry[3], (float)(nameLeft + (nameRight - nameLeft) / 2), (float)y, Graphics.POS_HORZ_CENTER);
					}
					int fingerY = y - 2;
					if (id >= 0)
					{
						fingerY += 8;
					}
					if (id >= 0)
					{
						y += 16;
						try
						{
							// Draws the slot icon, picked by id / 10, so auto and manual slots
							// differ.
							this.apdat_.resCom_.DrawSeb(g, (float)(textX - 1), (float)(y - 8), AppData.RESCOM_SEB_SAVELOAD, id / 10);
						}
						catch (global::System.Exception)
						{
						}
						if (hasData)
						{
							// Stored year, month and week are zero-based and shown with +1, e.g.
							// 20305 shows as year 3, month 4, week 6.
							int date = JInteger.ParseInt(entry[4]);
							int year = date / 10000;
							int month = date % 10000 / 100;
							int week = date % 100;
							g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString(LF("10,,+2"), MyFormBase.LT("<0>年<1>月<2>週", bririlin.unity.util.StringUtil.FormatString(JString.ValueOf(year + 1), 2, ' ') + "\t" + bririlin.unity.util.StringUtil.FormatString(JString.ValueOf(month + 1), 2, ' ', false) + "\t" + JString.ValueOf(week + 1)), (float)(textX + 24 + 66 - 72), (float)y);
							g.DrawString(MyFormBase.YEN(JLong.ParseLong(entry[5])), (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10), (float)y, Graphics.POS_HORZ_RIGHT);
						}
					}
					if (this.select_ == i && this.Active())
					{
						try
						{
							this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Draw(g, (float)(rowX - 8), (float)(fingerY + 9), this.apdat_.resCom_.img, -1);
						}
						catch (global::System.Exception)
						{
						}
						try
						{
							this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Frame();
						}
						catch (global::System.Exception)
						{
						}
					}
					// A separator goes between rows but not after the last.
					if (i < this.commands_.Size() - 1)
					{
						g.SetColor(Graphics.GetColorOfRGB(206, 187, 153));
						g.DrawLine(rect[MyFormBase.WNDRET_BOX_LEFT] + 2, y + 15, rect[MyFormBase.WNDRET_BOX_RIGHT] - 3, y + 15, 1f);
						y += 3;
					}
					i++;
					y += 16;
				}
				y = MyFormBase.GetBoxFooterY(rect[MyFormBase.WNDRET_BOX_BOTTOM]);
				g.SetColor(60, 100, 200);
				g.DrawString("送る内容を選んでください", 120f, (float)y, Graphics.POS_HORZ_CENTER);
				return;
			}
			// The send state draws only the window, with no content.
			if (this.state_ != SpForm.STATE_RECV)
			{
				return;
			}
			y = rect[MyFormBase.WNDRET_BOX_TOP] + (rect[MyFormBase.WNDRET_BOX_BOTTOM] - rect[MyFormBase.WNDRET_BOX_TOP] - 28) / 2;
			Font font = g.GetFont(null);
			g.SetColor(30, 30, 30);
			string message = "データの受信中";
			string dots = string.Empty;
			// Adds 0 to 3 dots cycling every 16 frames: frame%16 of 5 gives one dot, 9 gives two,
			// 13 gives three.
			for (i = 4; i < this.frame_ % 16; i += 4)
			{
				dots += ".";
			}
			int percent = 0;
			if (this.taskMax_ != 0)
			{
				// Share of chunks already fetched, e.g. 4 chunks with 1 left shows 75%.
				percent = (this.taskMax_ - ((this.task_ != null) ? this.task_.Size() : 0)) * 100 / this.taskMax_;
			}
			g.DrawString(message + dots, 105f - font.StringWidthF(message) / 2f, (float)y);
			g.DrawString(percent + "%", 105f + font.StringWidthF(message) / 2f + 19f, (float)y);
			message = "電源キーを押さないでください。";
			g.DrawString(message, 120f, (float)(y + 16), Graphics.POS_HORZ_CENTER);
		}
		public override bool Resume()
		{
			base.Resume();
			return true;
		}
		public override bool Finish() 
		{
			base.Finish();
			return true;
		}
		/// <summary>
		/// Soft keys always follow the state, so state changes should go through here.
		/// </summary>
		private void ChangeState(int state)
		{
			this.state_ = state;
			this.SetSoftLabel();
		}
		private void SetSoftLabel()
		{
			int[] labels = SpForm.softLabels_[this.state_];
			if (labels == null)
			{
				return;
			}
			int left = labels[0];
			int right = labels[1];
			base.SetSoftLabel(AppData.softLabels_[left], AppData.softLabels_[right], null, null);
		}
		/// <summary>
		/// Uses the form-based dialog via Push when common resources are loaded; otherwise it shows
		/// a blocking native dialog. A tab in buttons means two buttons, and only then is a dialog_
		/// result set: answer 4 becomes 0 (yes), any other 1.
		/// </summary>
		internal void ShowDialog(string text, string buttons)
		{
			if (this.apdat_.resCom_ != null)
			{
				this.Push(text, buttons);
				return;
			}
			int type = 0;
			if (buttons.IndexOf('\t') != -1)
			{
				type = 3;
			}
			Dialog dialog = new Dialog(type, "メッセージ");
			dialog.SetText(text);
			int answer = dialog.Show();
			if (type == 3)
			{
				this.dialog_ = new SubForm(SubForm.TYPE_DIALOG);
				if (answer == 4)
				{
					this.dialog_.result_ = 0;
					return;
				}
				this.dialog_.result_ = 1;
			}
		}
		private string recvDataId_ = string.Empty;
		private JThread th_;
		private Vector task_;
		private byte[] recv_;
		private int taskMax_;
		/// <summary>
		/// Worker thread body. It resets error state, downloads in receive state, and sets succeed_
		/// before clearing th_, so Update sees the result only once the thread is done. In send
		/// state it does no transfer and just reports success.
		/// </summary>
		public void Run()
		{
			try
			{
				JThread.Sleep(100L);
			}
			catch (global::System.Threading.ThreadAbortException)
			{
			}
			bool serverError = false;
			this.errorCode_ = -2;
			this.errorText_ = null;
			try
			{
				if (this.state_ == SpForm.STATE_RECV)
				{
					// An empty recvDataId_ loads the default file; otherwise that id's file is
					// loaded and then deleted on the server after a full download.
					string url = bririlin.common.cfg.Config.URL_SP + "&ver=" + AppData.APPLI_VERSION;
					if (StringEx.Length(this.recvDataId_) == 0)
					{
						url += "&load=save.bin";
					}
					else
					{
						url = url + "&load=" + this.recvDataId_ + ".bin";
					}
					int chunkSize = 51200;
					// The first pass asks only for the total size and splits it into 51200-byte
					// chunks, e.g. 120000 gives [0,51200], [51200,51200], [102400,16800]. A retry
					// reuses the queue that is left.
					if (this.task_ == null)
					{
						byte[] response = bririlin.unity.io.Http.Connect(url + "&size=1", null, false);
						if (1 < response.Length && response[0] == 78 && response[1] == 71)
						{
							string[] lines = bririlin.unity.util.StringUtil.Split(JString.New(response), "\n");
							if (1 < lines.Length)
							{
								this.errorCode_ = JInteger.ParseInt(lines[1]);
							}
							if (2 < lines.Length)
							{
								this.errorText_ = lines[2];
							}
							serverError = true;
							throw new global::System.IO.IOException();
						}
						int total = JInteger.ParseInt(JString.New(response));
						this.task_ = new Vector();
						for (int i = 0; i < total; i += chunkSize)
						{
							int length = chunkSize;
							if (i + length > total)
							{
								length = total - i;
							}
							this.task_.Add(new int[]
							{
								i, length
							});
						}
						this.taskMax_ = this.task_.Size();
						this.recv_ = new byte[total];
					}
					while (this.task_.Size() > 0)
					{
						int[] chunk = (int[])this.task_.ElementAt(0);
						byte[] part = bririlin.unity.io.Http.Connect(string.Concat(new object[]
						{
							url, 
							"&pos=", 
							chunk[0], 
							"&len=", 
							chunk[1]
						}), null, false);
						if (1 < part.Length && part[0] == 78 && part[1] == 71)
						{
							string[] lines = bririlin.unity.util.StringUtil.Split(JString.New(part), "\n");
							if (1 < lines.Length)
							{
								this.errorCode_ = JInteger.ParseInt(lines[1]);
							}
							if (2 < lines.Length)
							{
								this.errorText_ = lines[2];
							}
							serverError = true;
							throw new global::System.IO.IOException();
						}
						// Each chunk is copied to its offset and taken off the queue only after it
						// succeeds, so progress and resume stay correct.
						JSystem.Arraycopy(part, 0, this.recv_, chunk[0], part.Length);
						this.task_.RemoveElementAt(0);
					}
					if (StringEx.Length(this.recvDataId_) > 0)
					{
						bririlin.unity.io.Http.Connect(string.Concat(new object[]
						{
							bririlin.common.cfg.Config.URL_SP, 
							"&ver=", 
							AppData.APPLI_VERSION, 
							"&delete=", 
							this.recvDataId_, 
							".bin"
						}), null, true);
					}
				}
				this.succeed_ = true;
			}
			catch (global::System.Exception ex)
			{
				this.succeed_ = false;
				if (!serverError)
				{
					this.errorCode_ = bririlin.unity.io.Http.GetErrorCode();
					this.errorText_ = bririlin.unity.io.Http.GetErrorUrl();
				}
				if (bririlin.common.cfg.Config.PRINT)
				{
					bririlin.unity.util.Log.Info(ex);
				}
			}
			this.th_ = null;
		}
		/// <summary>
		/// Builds task_ for the selected row (send_): first an info text block tagged "info", then
		/// the packed payload in 51200-byte slices tagged "save" with part numbers 0, 1, 2 and so
		/// on. taskMax_ counts all of them.
		/// </summary>
		internal void MakeSendDataTask()
		{
			string[] entry = (string[])this.commands_.ElementAt(this.send_);
			int id = JInteger.ParseInt(entry[0]);
			string version = JString.ValueOf(AppData.APPLI_VERSION);
			try
			{
				if (StringEx.Length(version) > 0)
				{
					version += ",";
				}
				byte[] saveBin = RecordStore.ReadRecord(AppData.RS_SYSTEM, AppData.RSSYS_SAVE1);
				Property property = new Property(AppData.defSaveP_, AppData.defSaveI_, AppData.defSaveL_, AppData.defSaveS_, AppData.defSaveB_);
				property.Load(saveBin);
				property.DisposeBin();
				// The version field becomes "APPLI_VERSION,saveVersion", or ends in "e" when the
				// first save cannot be read.
				version += property.ints[AppData.SAVEI_SAVEDATA_VERSION];
			}
			catch (global::System.Exception)
			{
				version += "e";
			}
			string info = "dev=" + this.apdat_.platform_ + "\nver" + version + "\nerr=" + this.apdat_.sysSave_.strs[AppData.SYSSAVES_ERROR] + "\n";
			if (id == -1)
			{
				info += "system";
			}
			else if (id == -2)
			{
				info += "all";
			}
			else if (id / 10 == 1)
			{
				info += "auto" + (id % 10 + 1);
			}
			else
			{
				info += "save" + (id % 10 + 1);
			}
			BririlinService service = BririlinService.GetInstance();
			info = info + "\nuserId=" + service.GetUserId();
			info = info + "\nfriendId=" + service.GetFriendId();
			ByteListOutputStream output = new ByteListOutputStream();
			// The header bytes and format byte here are what the receive path checks before
			// parsing.
			StreamUtil.WriteByte(output, 115);
			StreamUtil.WriteByte(output, 97);
			StreamUtil.WriteByte(output, 118);
			StreamUtil.WriteByte(output, 101);
			StreamUtil.WriteByte(output, 48);
			StreamUtil.WriteByte(output, (byte)Config.APPLI_TYPE);
			if (id >= 0)
			{
				bool isAuto = id / 10 == 1;
				int slot = id % 10;
				try
				{
					byte[] record = RecordStore.ReadRecord(AppData.RS_SYSTEM, ((!isAuto) ? AppData.RSSYS_SAVE1 : AppData.RSSYS_AUTO1) + slot);
					StreamUtil.WriteByte(output, (byte)id);
					StreamUtil.Write(output, record, true);
				}
				catch (global::System.Exception ex)
				{
					info = info + "\nfailed-read[" + ex.ToString() + "]";
					// If a slot can't be read, the payload falls back to the full dump (id -1),
					// and the reason is added to the info text.
					id = -1;
				}
			}
			if (id == -1)
			{
				StreamUtil.WriteByte(output, (byte)id);
				if (Config.APPLI_TYPE == 0)
				{
					byte[] pad = ScratchPad.ReadByteArray(0, 0, ScratchPad.GetSPSize(0));
					StreamUtil.Write(output, pad, true);
				}
				else
				{
					RecordStore recordStore = null;
					try
					{
						recordStore = RecordStore.OpenRecordStore(AppData.RS_SYSTEM);
						int recordCount = recordStore.GetNumRecords();
						for (int i = 0; i < recordCount; i++)
						{
							StreamUtil.Write(output, recordStore.ReadRecord(i), true);
						}
					}
					finally
					{
						if (recordStore != null)
						{
							recordStore.CloseRecordStore();
						}
					}
				}
			}
			if (id == -2)
			{
				StreamUtil.WriteByte(output, (byte)id);
				byte[] pad = null;
				pad = ScratchPad.ReadByteArray(0, 0, ScratchPad.GetSPSize(0));
				StreamUtil.Write(output, pad, true);
				pad = null;
				pad = ScratchPad.ReadByteArray(1, 0, ScratchPad.GetSPSize(1));
				StreamUtil.Write(output, pad, true);
			}
			int chunkSize = 51200;
			this.task_ = new Vector();
			this.task_.Add(new object[]
			{
				StringEx.GetBytes(info), "info", "0"
			});
			int offset = 0;
			int part = 0;
			// Splits the payload into slices, e.g. 120000 bytes gives parts 0 to 2 of 51200, 51200
			// and 16800 bytes; with the info block, taskMax_ is 4.
			while (offset < output.Size())
			{
				int length = output.Size() - offset;
				if (length > chunkSize)
				{
					length = chunkSize;
				}
				this.task_.Add(new object[]
				{
					output.ToByteArray(offset, length), "save", JString.ValueOf(part)
				});
				offset += chunkSize;
				part++;
			}
			this.taskMax_ = this.task_.Size();
		}
		public override int GetTouchValue(int type, int index)
		{
			// Keeps only the upper 16 bits, which hold the touch kind, and drops the row index
			// that _draw put in the lower bits.
			type &= -65536;
			int touchType = type;
			if (touchType == global::surface.GameView.VALUE_SELECT)
			{
				return this.select_;
			}
			return base.GetTouchValue(type, index);
		}
		public override void SetTouchValue(int type, int value)
		{
			type &= -65536;
			int touchType = type;
			if (touchType != global::surface.GameView.VALUE_SELECT)
			{
				base.SetTouchValue(type, value);
				return;
			}
			this.select_ = value;
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

        private bool succeed_;
        private int errorCode_;
        private string errorText_;
        private int state_, send_;
    }
}
