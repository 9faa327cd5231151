/*
 * Coordinates game saves in two ways: manual or shutdown saves pack every bin at once and pass the
 * serialized property to a post-save callback, while automatic saves run on a background JThread
 * that packs the data repeatedly until two consecutive packs match byte for byte. The protected
 * SaveGame stores the property and callbacks in the shared as* fields, AutoSaveRun loops over
 * MakeSaveData, and MakeSaveData retries while frame updates or a changed top form disturb the
 * data, finally packing with updates locked. CancelAutoSave raises a flag that each step polls
 * through IsBreak, then waits for the thread to clear asThread_. The public SaveGame overloads
 * wrap the subclass OnSaveGame in a reentrant per-thread Lock, and saves requested with immediate
 * false are only reserved until a forced Unlock replays them.
 */
using System;
using System.Collections.Generic;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.native;
using bririlin.unity.secure;
using bririlin.unity.system;
using bririlin.unity.util;

namespace bririlin.unity.ui {
	
	public abstract class SaveRecorder {
		
		/// <summary>
		/// Set by each constructor, so GetInstance returns the most recently constructed recorder.
		/// </summary>
		protected static SaveRecorder objectInstance_;
		
		private bool existAutoSave_;
		
		/// <summary>
		/// Owner thread and reentry depth of the spin lock in Lock and Unlock; a count of 0 means
		/// unowned.
		/// </summary>
		private java.lang.JThread lockThread_;
		private int lockThreadCount_;
		
		private long[] lastSaveTime_ = new long[2];
		/// <summary>
		/// Pending saves requested with immediate false: index 0 is a manual save and index 1 an
		/// automatic one.
		/// </summary>
		private bool[] saveReserve_ = new bool[2];
		
		/// <summary>
		/// Serializes the bodies of SaveGame and SaveSystem so a game save and a system save never
		/// overlap.
		/// </summary>
		private object SaveGame_lock = new object();
		
		/// <summary>
		/// Inputs and control flags shared between the protected SaveGame that schedules an
		/// automatic save and the AutoSaveRun thread that performs it.
		/// </summary>
		private PropertyBase asProperty_;
		private PackMethod asPackMethod_;
		private PreSaveMethod asPreSaveMethod_;
		private PostSaveMethod asPostSaveMethod_;
		private PrePackMethod asPrePackMethod_;
		private PostPackMethod asPostPackMethod_;
		private bool asRedo_;
		private bool asCancel_;
		private bool asLog_;
		private java.lang.JThread asThread_;
		private List<FormBase> asForms_;
		private bool asCheckSaveForm_;
		
		protected SaveRecorder(bool existAutoSave) {
			objectInstance_ = this;
			existAutoSave_ = existAutoSave;
		}
		
		public static SaveRecorder GetInstance() {
			return objectInstance_;
		}
		
		public void SaveGame() {
			SaveGame(false, true);
		}
		
		public void SaveGame(bool auto) {
			SaveGame(auto, true);
		}
		
		/// <summary>
		/// When immediate is false the request is only recorded in saveReserve_ and the delegate
		/// returns early, so StartAsyncConnectThread runs only after a save that actually happened.
		/// A manual save first cancels any automatic save in progress so the two do not both write.
		/// </summary>
		public void SaveGame(bool auto, bool immediate) {
			IApplication.GetCurrentApp().RunOnUiThread(
			delegate() {
				lock (SaveGame_lock) {
					if (!immediate) {
						saveReserve_[auto ? 1 : 0] = true;
						return;
					}
					Lock();
					BririlinBase bririlin = BririlinBase.GetInstance();
					try {
						if (!auto) {
							CancelAutoSave();
						}
						bririlin.OnSaveGameBegin();
						OnSaveGame(auto);
						bririlin.OnSaveGameEnd();
					}
					finally {
						Unlock();
					}
				}
				IApplication.GetCurrentApp().StartAsyncConnectThread();
			}, true);
		}
		
		public void SaveSystem() {
			IApplication.GetCurrentApp().RunOnUiThread(
			delegate() {
				lock (SaveGame_lock) {
					OnSaveSystem();
				}
			}, true);
		}
		
		public abstract void OnSaveGame(bool auto);

		public abstract void OnSaveSystem();
		
		
		/// <summary>
		/// Reentrant spin lock: the owning thread may call Lock again and only raises the count,
		/// while any other thread polls every 10 ms until the count drops to 0. Each Lock needs a
		/// matching Unlock.
		/// </summary>
		public void Lock() {
			java.lang.JThread current = java.lang.JThread.CurrentThread();
			while (lockThreadCount_ > 0 && lockThread_ != current) {
				try {
					java.lang.JThread.Sleep(10);
				}
				catch (System.Threading.ThreadAbortException) {
				}
			}
			lockThread_ = java.lang.JThread.CurrentThread();
			lockThreadCount_++;
		}
		
		public void Unlock() {
			Unlock(false);
		}
		
		/// <summary>
		/// A forced unlock clears ownership whatever the depth and then replays reserved saves,
		/// manual first and then automatic, as immediate saves. Each reserve flag is cleared before
		/// its save runs, and a failing replay is only logged, so the next reserved save still
		/// runs.
		/// </summary>
		public void Unlock(bool forced) {
			lockThreadCount_--;
			if (lockThreadCount_ <= 0 || forced) {
				lockThreadCount_ = 0;
				lockThread_ = null;
			}
			if (forced) {
				for (int i = 0; i < saveReserve_.Length; i++) {
					if (!saveReserve_[i]) {
						continue;
					}
					try {
						saveReserve_[i] = false;
						SaveGame(i == 1, true);
					}
					catch (Exception e) {
						if (Config.PRINT) {
							Log.Info(e);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Diagnostics gathered by MakeSaveData for the toast: lock times in milliseconds, the
		/// number of packing tries, and per data id how often its packed bytes mismatched.
		/// </summary>
		private struct AutoSaveLogData {
			public long LockTotalTime;
			public long LockTime;
			public int TryCount;
			public int[] DataIds;
			public int[] DataMis;
		}
		
		protected void SaveGame(bool auto, PropertyBase property, PackMethod packMethod
		, PreSaveMethod preSaveMethod, PostSaveMethod postSaveMethod
		, PrePackMethod prePackMethod, PostPackMethod postPackMethod, bool log) {
			
			// Synchronous path for manual saves or while the app terminates. The bins array is
			// snapshotted before packing and copied back afterwards, so property.bins holds
			// freshly packed data only while the post-pack and post-save callbacks run.
			if (IApplication.GetCurrentApp().IsTermination() || !auto) {
				CancelAutoSave();
				byte[][] lastBins = new byte[property.bins.Length][];
				Array.Copy(property.bins, lastBins, lastBins.Length);
				if (preSaveMethod != null) {
					preSaveMethod();
				}
				if (prePackMethod != null) {
					prePackMethod();
				}
				for (int i = 0; i < property.bins.Length; i++) {
					property.bins[i] = packMethod(i);
				}
				if (postPackMethod != null) {
					postPackMethod(property.bins);
				}
				if (postSaveMethod != null) {
					postSaveMethod(property.ToByteArray());
				}
				Array.Copy(lastBins, property.bins, lastBins.Length);
				return;
			}
			
			FormManagerBase fm = IApplication.GetCurrentApp().GetFormManager();
			
			// Forms whose process mode is neither 0 nor 4 are the ones on top of which the
			// automatic save may proceed; CheckSaveForm tests the top form against this list. The
			// list is rebuilt even when a save thread is already running.
			asForms_ = new List<FormBase>();
			for (int i = 0; i < fm.GetFormsNum(); i++) {
				FormBase form = fm.GetForm(i);
				if (form.GetProcessMode() != 0 && form.GetProcessMode() != 4) {
					asForms_.Add(form);
				}
			}
			
			// A running thread is not restarted; it is told to loop again and keeps using the
			// property and callbacks it already holds.
			if (asThread_ != null) {
				asRedo_ = true;
				return;
			}
			
			asProperty_ = property;
			asPackMethod_ = packMethod;
			asPreSaveMethod_ = preSaveMethod;
			asPostSaveMethod_ = postSaveMethod;
			asPrePackMethod_ = prePackMethod;
			asPostPackMethod_ = postPackMethod;
			asLog_ = log;
			asRedo_ = false;
			
			asThread_ = new java.lang.JThread(AutoSaveRun);
			asThread_.Start();
		}
		
		private void AutoSaveRun() {
			
			IApplication app = IApplication.GetCurrentApp();
			FormManagerBase fm = app.GetFormManager();
			
			try {
				
				// One pass per iteration; the loop repeats only while asRedo_ is set. Because
				// continue in a do-while jumps to that condition, a failed form check ends the
				// save unless a redo was requested.
				do {
					
					asRedo_ = false;
					asCheckSaveForm_ = true;
					
					AutoSaveLogData log;
					long ttStart = java.lang.JSystem.CurrentTimeMillis();
					
					if (asPreSaveMethod_ != null) {
						asPreSaveMethod_();
					}
					// A redo requested while the pre-save callback runs is dropped, since the data
					// has not been packed yet.
					if (asRedo_) {
						asRedo_ = false;
					}
					if (asCancel_) {
						break;
					}
					
					long ptStart = java.lang.JSystem.CurrentTimeMillis();
					
					Property secured = MakeSaveData(asProperty_, out log);
					long ptTime = java.lang.JSystem.CurrentTimeMillis() - ptStart;
					if (!CheckSaveForm()) {
						continue;
					}
					if (asCancel_) {
						break;
					}
					if (asRedo_) {
						continue;
					}
					
					// From here the data is fixed, so IsAutoSaving reports false while the
					// post-save callback writes it.
					asCheckSaveForm_ = false;
					
					if (asPostSaveMethod_ != null) {
						asPostSaveMethod_(secured.ToByteArray());
					}
					if (asCancel_) {
						break;
					}
					if (asRedo_) {
						continue;
					}
					
					if (asLog_) {
						// Lists the ids whose miss count is non-zero, for example "2,0" after ids
						// 2 and 0 mismatched.
						string miss = string.Empty;
						for (int i = 0; i < log.DataIds.Length; i++) {
							if (log.DataMis[i] == 0) {
								continue;
							}
							if (miss.Length != 0) {
								miss += ",";
							}
							miss += log.DataIds[i];
						}
						
						string msg = "try : " + log.TryCount + "\npack : " + ptTime + " ms"
							+ "\ntotal : " + (java.lang.JSystem.CurrentTimeMillis() - ttStart) + " ms";
						if (miss.Length > 0) {
							msg += "\nmiss : " + miss;
						}
						if (log.LockTotalTime > 0) {
							msg += "\nlock : " + log.LockTime + " / " + log.LockTotalTime + " ms";
						}
						
						BririlinPlugin.ShowToast(msg, 0);
					}
					
				}
				while (asRedo_);
				
			}
			catch (Exception e) {
				if (Config.PRINT) {
					Log.Info(e);
				}
				if (asLog_) {
					BririlinPlugin.ShowToast(e.ToString(), 0);
				}
			}
			finally {
				// Cleared on every exit, which is the condition CancelAutoSave waits for.
				asThread_ = null;
			}
		}
		
		/// <summary>
		/// Packs every bin twice and accepts the result when both packs agree or when a pack
		/// finished without a frame update starting and without an exception. Returns null when
		/// cancelled, redone, or when WaitLateUpdate fails. secureId is a permutation of data ids
		/// kept sorted by secureMiss, its mismatch count, with the two arrays swapped together.
		/// </summary>
		private Property MakeSaveData(PropertyBase src, out AutoSaveLogData log) {
			
			IApplication app = IApplication.GetCurrentApp();
			FormManagerBase fm = app.GetFormManager();
			
			Property dst = src.ToProperty();
			
			log = new AutoSaveLogData();
			
			int c = src.bins.Length;
			byte[][][] securedarr = java.util.JTool.MakeArray<byte[][][]>(new int[] { 2, c, 0 });
			int[] secureId = new int[c];
			int[] secureMiss = new int[c];
			
			for (int i = 0; i < secureId.Length; i++) {
				secureId[i] = i;
			}
			
			log.DataIds = secureId;
			log.DataMis = secureMiss;
			
			int f = 0;
			for (;;) {
				if (IsBreak()) {
					return null;
				}
				
				log.TryCount++;
				// From the fifth try every id counts as missed, so all of them are packed with
				// updates locked; if they still differ the method throws at the end of the try.
				bool logging = log.TryCount >= 5;
				if (logging) {
					for (int i = 0; i < secureMiss.Length; i++) {
						secureMiss[i]++;
					}
				}
				
				// First try: up to two passes, one into each slot of securedarr. If the update
				// start time did not move during a pass and no pack threw, that pass is returned
				// at once; otherwise the two passes are compared below.
				if (f == 0) {
					for (int i = 0; i < securedarr.Length; i++) {
						if (!fm.WaitLateUpdate()) {
							return null;
						}
						WaitSaveForm();
						
						long startTime = fm.GetUpdateStartTime();
						
						if (IsBreak()) {
							return null;
						}
						if (asPrePackMethod_ != null) {
							asPrePackMethod_();
						}
						if (IsBreak()) {
							return null;
						}
						CopyProperty(dst, src);
						
						Exception exc = null;
						for (int j = 0; j < secureId.Length; j++) {
							if (IsBreak()) {
								return null;
							}
							try {
								securedarr[i][secureId[j]] = asPackMethod_(secureId[j]);
							}
							catch (Exception e) {
								// A failed pack leaves a null bin, which can never compare equal,
								// so that id counts as a miss.
								exc = e;
								securedarr[i][secureId[j]] = null;
							}
							if (IsBreak()) {
								return null;
							}
						}
						
						if (IsBreak()) {
							return null;
						}
						if (asPostPackMethod_ != null) {
							asPostPackMethod_(securedarr[i]);
						}
						if (IsBreak()) {
							return null;
						}
						
						if (startTime == fm.GetUpdateStartTime() && exc == null) {
							return SetBin(dst, securedarr[i]);
						}
						
					}
					f = 1;
				}
				else if (f == 1) {
					
					// Since secureId is sorted by miss count, the first num entries are exactly
					// the ids that have missed at least once.
					int num = 0;
					for (int i = 0; i < secureMiss.Length; i++) {
						if (secureMiss[i] > 0) {
							num ++;
						}
					}
					if (!fm.WaitLateUpdate()) {
						return null;
					}
					WaitSaveForm();
					// Ids that missed are packed once with updates locked and stored in both
					// slots, so they match by construction; the lock time is added to the log even
					// when the block exits early.
					fm.LockUpdate();
					try {
						if (IsBreak()) {
							return null;
						}
						if (asPrePackMethod_ != null) {
							asPrePackMethod_();
						}
						if (IsBreak()) {
							return null;
						}
						CopyProperty(dst, src);
						
						for (int j = 0; j < num; j++) {
							if (IsBreak()) {
								return null;
							}
							securedarr[0][secureId[j]] = securedarr[1][secureId[j]] = asPackMethod_(secureId[j]);
							if (IsBreak()) {
								return null;
							}
						}
					}
					finally {
						long t = fm.UnlockUpdate();
						log.LockTotalTime += t;
						log.LockTime = t;
					}
					// The remaining ids move their previous pack into slot 0 and are packed again
					// into slot 1 without the lock, so comparing the slots checks that two
					// consecutive packs agree.
					for (int j = num; j < secureId.Length; j++) {
						if (IsBreak()) {
							return null;
						}
						securedarr[0][secureId[j]] = securedarr[1][secureId[j]];
						securedarr[1][secureId[j]] = asPackMethod_(secureId[j]);
						if (IsBreak()) {
							return null;
						}
					}
					if (IsBreak()) {
						return null;
					}
					if (asPostPackMethod_ != null) {
						asPostPackMethod_(securedarr[1]);
					}
					if (IsBreak()) {
						return null;
					}
				}
				
				if (IsBreak()) {
					return null;
				}
				
				// An id matches only when both bins are non-null, of equal length and equal byte
				// by byte; each mismatch raises its miss count.
				bool equ = true;
				for (int i = 0; i < secureId.Length; i++) {
					int d = secureId[i];
					bool same = securedarr[0][d] != null && securedarr[1][d] != null
						&& securedarr[0][d].Length == securedarr[1][d].Length;
					if (same) {
						for (int j = 0; j < securedarr[0][d].Length; j++) {
							if (securedarr[0][d][j] != securedarr[1][d][j]) {
								same = false;
								break;
							}
						}
					}
					if (!same) {
						secureMiss[i]++;
						equ = false;
					}
				}
				
				if (IsBreak()) {
					return null;
				}
				if (equ) {
					return SetBin(dst, securedarr[1]);
				}
				
				// Bubble sort by descending miss count, moving ids and counts together. For
				// example ids [0,1,2] with misses [0,0,1] become ids [2,0,1] with misses [1,0,0],
				// so the next try packs id 2 under the lock.
				for (int i = 0; i < secureId.Length - 1; i++) {
					for (int j = secureId.Length - 1; j > i; j--) {
						if (secureMiss[j - 1] < secureMiss[j]) {
							int t = secureId[j];
							secureId[j] = secureId[j - 1];
							secureId[j - 1] = t;
							t = secureMiss[j];
							secureMiss[j] = secureMiss[j - 1];
							secureMiss[j - 1] = t;
						}
					}
				}
				
				if (logging) {
					throw new Exception("serialize failure (full syncro)");
				}
			}
		}
		
		/// <summary>
		/// Blocks until an allowed form is on top again, polling every 100 ms. It throws when one
		/// form or none remains, because an allowed form can then no longer return; cancellation
		/// ends the wait without throwing.
		/// </summary>
		private void WaitSaveForm() {
			while (!asCancel_ ) {
				FormManagerBase fm = IApplication.GetCurrentApp().GetFormManager();
				if (CheckSaveForm()) {
					break;
				}
				else if (fm.GetFormsNum() <= 1) {
					throw new Exception("serialize failure (changed form)");
				}
				java.lang.JThread.Sleep(100);
			}
		}
		
		/// <summary>
		/// Any exception while reading the top form, including an asForms_ that is still null,
		/// counts as not allowed.
		/// </summary>
		private bool CheckSaveForm() {
			bool checkSaveForm;
			FormManagerBase fm;
			FormBase topForm;
			try {
				fm = IApplication.GetCurrentApp().GetFormManager();
				topForm = fm.GetTopForm();
				checkSaveForm = asForms_.Contains(topForm);
			}
			catch {
				checkSaveForm = false;
			}
			return checkSaveForm;
		}
		
		private bool IsBreak() {
			return asCancel_ || asRedo_;
		}
		
		/// <summary>
		/// Copies the int, long and string arrays into dst, reusing dst's arrays when their lengths
		/// match and replacing them otherwise; a null source array makes dst's null. Secure sources
		/// are read through Get or casts into plain values. Nested properties are copied
		/// recursively, but dst.pros is indexed directly and never resized, so it must already be
		/// at least as long as src.pros.
		/// </summary>
		private void CopyProperty(Property dst, PropertyBase srcobj) {
			if (dst == null && srcobj == null) {
				return;
			}
			
			if (srcobj is Property) {
				Property src = (Property)srcobj;
				
				if (src.ints == null) {
					dst.ints = null;
				}
				else if (dst.ints == null || src.ints.Length != dst.ints.Length) {
					dst.ints = new int[src.ints.Length];
				}
				if (src.ints != null) {
					Array.Copy(src.ints, dst.ints, src.ints.Length);
				}
				
				if (src.lngs == null) {
					dst.lngs = null;
				}
				else if (dst.lngs == null || src.lngs.Length != dst.lngs.Length) {
					dst.lngs = new long[src.lngs.Length];
				}
				if (src.lngs != null) {
					Array.Copy(src.lngs, dst.lngs, src.lngs.Length);
				}
				
				if (src.strs == null) {
					dst.strs = null;
				}
				else if (dst.strs == null || src.strs.Length != dst.strs.Length) {
					dst.strs = new string[src.strs.Length];
				}
				if (src.strs != null) {
					Array.Copy(src.strs, dst.strs, src.strs.Length);
				}
				
				if (src.pros != null) {
					for (int i = 0; i < src.pros.Length; i++) {
						if (src.pros[i] == null) {
							dst.pros[i] = null;
						}
						else if (dst.pros[i] == null) {
							dst.pros[i] = new Property();
						}
						CopyProperty(dst.pros[i], src.pros[i]);
					}
				}
			}
			
			if (srcobj is SecureProperty) {
				SecureProperty src = (SecureProperty)srcobj;
				
				if (src.ints == null) {
					dst.ints = null;
				}
				else if (dst.ints == null || src.ints.Length != dst.ints.Length) {
					dst.ints = new int[src.ints.Length];
				}
				if (src.ints != null) {
					for (int i = 0; i < src.ints.Length; i++) {
						dst.ints[i] = src.ints[i].Get();
					}
				}
				
				if (src.lngs == null) {
					dst.lngs = null;
				}
				else if (dst.lngs == null || src.lngs.Length != dst.lngs.Length) {
					dst.lngs = new long[src.lngs.Length];
				}
				if (src.lngs != null) {
					for (int i = 0; i < src.lngs.Length; i++) {
						dst.lngs[i] = src.lngs[i].Get();
					}
				}
				
				if (src.strs == null) {
					dst.strs = null;
				}
				else if (dst.strs == null || src.strs.Length != dst.strs.Length) {
					dst.strs = new string[src.strs.Length];
				}
				if (src.strs != null) {
					for (int i = 0; i < src.strs.Length; i++) {
						dst.strs[i] = src.strs[i].Get();
					}
				}
				
				if (src.pros != null) {
					for (int i = 0; i < src.pros.Length; i++) {
						if (src.pros[i] == null) {
							dst.pros[i] = null;
						}
						else if (dst.pros[i] == null) {
							dst.pros[i] = new Property();
						}
						CopyProperty(dst.pros[i], src.pros[i]);
					}
				}
			}
			
			if (srcobj is bririlin.unity.secure.XProperty) {
				bririlin.unity.secure.XProperty src = (bririlin.unity.secure.XProperty)srcobj;
				
				if (src.ints == null) {
					dst.ints = null;
				}
				else if (dst.ints == null || src.ints.Length != dst.ints.Length) {
					dst.ints = new int[src.ints.Length];
				}
				if (src.ints != null) {
					for (int i = 0; i < src.ints.Length; i++) {
						dst.ints[i] = (int)src.ints[i];
					}
				}
				
				if (src.lngs == null) {
					dst.lngs = null;
				}
				else if (dst.lngs == null || src.lngs.Length != dst.lngs.Length) {
					dst.lngs = new long[src.lngs.Length];
				}
				if (src.lngs != null) {
					for (int i = 0; i < src.lngs.Length; i++) {
						dst.lngs[i] = (long)src.lngs[i];
					}
				}
				
				if (src.strs == null) {
					dst.strs = null;
				}
				else if (dst.strs == null || src.strs.Length != dst.strs.Length) {
					dst.strs = new string[src.strs.Length];
				}
				if (src.strs != null) {
					for (int i = 0; i < src.strs.Length; i++) {
						dst.strs[i] = (string)src.strs[i];
					}
				}
				
				if (src.pros != null) {
					for (int i = 0; i < src.pros.Length; i++) {
						if (src.pros[i] == null) {
							dst.pros[i] = null;
						}
						else if (dst.pros[i] == null) {
							dst.pros[i] = new Property();
						}
						CopyProperty(dst.pros[i], src.pros[i]);
					}
				}
			}
		}
		
		/// <summary>
		/// Copies only the bin references into dst.bins, which must be at least as long as src.
		/// </summary>
		private Property SetBin(Property dst, byte[][] src) {
			Array.Copy(src, dst.bins, src.Length);
			return dst;
		}
		
		public bool IsAutoSaving() {
			// True only while a save thread exists, is still building its data and an allowed form
			// is on top.
			return asThread_ != null && asCheckSaveForm_ && CheckSaveForm();
		}
		
		/// <summary>
		/// Raises the cancel flag polled through IsBreak and WaitSaveForm, waits until the thread
		/// has cleared asThread_, then lowers the flag so later saves can run.
		/// </summary>
		public void CancelAutoSave() {
			asCancel_ = true;
			IApplication.GetCurrentApp().Wait(
			delegate {
				return asThread_ == null;
			}, 1, 0);
			asCancel_ = false;
		}

		/// <summary>
		/// Returns the packed bytes for one data id; the id indexes both property.bins and the
		/// packed sets.
		/// </summary>
		public delegate byte[] PackMethod(int id);
		public delegate void PreSaveMethod();
		public delegate void PostSaveMethod(byte[] save);
		public delegate void PrePackMethod();
		public delegate void PostPackMethod(byte[][] data);
		
	}
	
}
