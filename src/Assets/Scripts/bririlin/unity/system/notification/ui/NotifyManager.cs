/*
 * Keeps a list of received notification strings, persisted in PlayerPrefs as newline-joined text
 * under one key, and sends local and push notifications through the native plugin or BririlinBase.
 * The constructor reloads the saved list and reads the filter level from the plugin. UpdateValues
 * appends fresh plugin data, saves it, clears the plugin's copy and then calls OnReceiveValue. The
 * send overloads build a custom field by prepending @id, @level and @multiline tokens. Subclasses
 * override OnNotify and OnReceiveValue to react.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace bririlin.unity.system.notification.ui {
	
	using bririlin.common.cfg;
	
	using bririlin.unity.native;
    using bririlin.unity.ui;
	using bririlin.unity.util;

    public class NotifyManager {
		
		public enum FilterLevel {
			None = 0x00,				
			Important = 0x01,			
			Middle = 0x02,				
			All = 0x03,		
		};
		
		protected static NotifyManager instance_;
		
		protected List<string> values_;
        
        protected bool pushEnable_;
		
		private FilterLevel filterLevel_ = FilterLevel.All;

        private const string NOTIFY_DATA_PREFS = "_notification_data";

		protected NotifyManager() {
			this.values_ = new List<string>();
			{
                string strs = UnityEngine.PlayerPrefs.GetString(NOTIFY_DATA_PREFS, string.Empty);
                // RemoveEmptyEntries drops blank lines, so an empty stored string gives an empty
                // list.
                foreach (string data in strs.Split(new char [] { '\n' }, StringSplitOptions.RemoveEmptyEntries)) {
                    values_.Add(data);
                }
			}
			
			// The plugin's value replaces the field's All default.
			this.filterLevel_ = (FilterLevel)BririlinPlugin.GetNotificationFilter();
		}
		
		public static NotifyManager GetInstance() {
			return instance_;
		}
		
		public void SendString(long delay, string text, string customField = "")
        {
            SendString(0, delay, text, customField);
        }
		public void SendString(int id, long delay, string text, string customField = "") {
            // The pattern finds "@level" at the start or after whitespace, followed by whitespace;
            // if it is absent, level 0 is added. For id 0 and an empty field the result is "@id 0
            // @level 0 ".
            if (!Regex.IsMatch(customField, @"(^|\s)@level\s")) {
                customField = "@level 0 " + customField;
            }
            customField = "@id " + id + " " + customField;
			BririlinPlugin.SendNotification(delay, text, customField);
		}

        public void SendText(long delay, string text, string customField = "")
        {
            SendText(0, delay, text, customField);
        }
        public void SendText(int id, long delay, string text, string customField = "")
        {
            // The multiline token goes in before SendString adds its prefixes, giving for example
            // "@id 0 @level 0 @multiline on ".
            customField = "@multiline on " + customField;
            SendString(id, delay, text, customField);
        }
		
		public void SendPushString(string friendId, string text, string customField = "")
        {
            SendPushString(100, friendId, text, customField);
        }
		public void SendPushString(int id, string friendId, string text, string customField = "") {
            // Push messages default to level 1 rather than 0.
            if (!Regex.IsMatch(customField, @"(^|\s)@level\s")) {
                customField = "@level 1 " + customField;
            }
			BririlinBase bririlin = BririlinBase.GetInstance();
			if (bririlin != null) {
				// With id 100, text "hi" and an empty field, the message is "@id 100 @text hi
				// @level 1 ". The last argument is null only when id is -1.
				bririlin.ConnectNotificationSend(friendId, "@id " + id + " @text " + text + " " + customField, (id != -1)? id.ToString() : null);
            }
		}

        public void SendPushText(string friendId, string text, string customField = "")
        {
            SendPushText(100, friendId, text, customField);
        }
        public void SendPushText(int id, string friendId, string text, string customField = "")
        {
            customField = "@multiline on " + customField;
            SendPushString(id, friendId, text, customField);
        }

        internal void DoNotify() {
            BririlinBase bririlin = BririlinBase.GetInstance();
            // Nothing happens unless a BririlinBase exists and reports the game as playing.
            if (bririlin != null && bririlin.IsGamePlaying()) {
                BririlinPlugin.CancelNotifications(false, true);
                OnNotify();
            }
        }
		
		public virtual void OnNotify() {
		}
		
		public virtual void OnReceiveValue() {
		}
		
		internal void DoCancel() {
			BririlinBase bririlin = BririlinBase.GetInstance();
			// The second cancel flag is true only while the game is playing.
			if (bririlin != null && bririlin.IsGamePlaying()) {
				BririlinPlugin.CancelNotifications(true, true);
			} else {
				BririlinPlugin.CancelNotifications(true, false);
            }
		}
		
		public int GetValuesNum() {
			return values_.Count;
		}
		
		public string GetValue(int index) {
			if (index < 0 || values_.Count <= index) {
				return null;
			}
			return values_[index];
		}
		
		public void RemoveValues(params int[] indicies) {
			// The flag array removes duplicate indices and ignores out-of-range ones. Removing
			// from the highest index down keeps lower indices valid; for indices {1,3,3,9} over
			// five values, 3 is removed and then 1.
			bool[] removeList = new bool[values_.Count];
			foreach (int rmIndex in indicies) {
				if (0 <= rmIndex && rmIndex < removeList.Length) {
					removeList[rmIndex] = true;
				}
			}
			for (int i=removeList.Length-1; i>=0; i--) {
				if (removeList[i]) {
					values_.RemoveAt(i);
				}
			}
			SaveValues();
		}
		
		public void ClearValues() {
			values_.Clear();
			SaveValues();
		}
		
		internal void UpdateValues() {
			BririlinBase bririlin = BririlinBase.GetInstance();
			if (bririlin == null) {
				return;
			}
			
			try {
                string[] notifyStrs = BririlinPlugin.GetNotificationData();
				// An empty result returns before saving, so the plugin data stays and
				// OnReceiveValue is not called.
				if (notifyStrs.Length <= 0) {
					return;
				}
				foreach (string notifyString in notifyStrs) {
					values_.Add(notifyString);
				}
		        // Values are saved before the plugin's copy is removed. If an exception occurs, it
		        // is only logged.
		        SaveValues();
				BririlinPlugin.RemoveNotificationData();
				OnReceiveValue();
			} catch (Exception e) {
				Log.Info(e);
			}
		}
		
		internal void SaveValues() {
			try {
                string res = string.Empty;
                // Entries are joined with "\n" and no trailing separator, so the constructor's
                // split restores them line by line.
                foreach (string v in values_) {
                    if (res.Length > 0) {
                        res += "\n";
                    }
                    res += v;
                }
                UnityEngine.PlayerPrefs.SetString(NOTIFY_DATA_PREFS, res);
			} catch (Exception e) {
				Log.Info(e);
			}
		}
		
		public FilterLevel GetFilterLevel() {
			return filterLevel_;
		}
		
		public void SetFilterLevel(FilterLevel level) {
			// Both the cached field and the plugin's setting are updated.
			filterLevel_ = level;
			BririlinPlugin.SetNotificationFilter((int)level);
		}
		
		public void SetPushEnable(bool enable) {
			pushEnable_ = enable;
		}
		
		public bool IsPushEnable() {
			return pushEnable_;
		}
	}
}
