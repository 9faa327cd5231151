/*
 * Manages Unity AudioClip sounds. SoundBase holds the clip, sound type, loop count and priority,
 * and registers each constructed sound in a static list until Dispose. SoundOGG loads clips from
 * Resources and drives playback. The AudioSource is never stored: track_ asks the SoundPlayer
 * singleton for the source bound to this sound, and Play binds one by claiming a port through
 * SetPort. Play stops the sound, picks a priority, claims a port, sets volume and loop, then
 * starts the source, while Stop releases the port and the looping-sound registration.
 */
using System;
using java.lang;
using java.util;
using UnityEngine;

//*******************************************************
// 音声の管理
//*******************************************************
namespace bririlin.unity.ui
{
	//*******************************************************
	// 音声の管理
	//*******************************************************
	public abstract class SoundBase
	{
		// 定数定義--------------------------------
		protected const int MAX_VOLUME_SPF = 127;
		// イベント
		protected const int EVENT_END = -1;
		protected const int EVENT_LOOP = -2;
		protected const int EVENT_PAUSE = -3;
		// 状態
		public const int NO_DATA = 0;
		/// <summary>
		/// State codes reported by GetState; the state_ property yields only NO_DATA, PLAYING or
		/// PAUSED.
		/// </summary>
		public const int READY = 1;
		public const int PLAYING = 2;
		public const int PAUSED = 3;
		// 再生プライオリティ
		public const int MIN_PRIORITY = 0;
		/// <summary>
		/// Ranks passed to SoundPlayer.GetPort; Play chooses MAX for looping sounds, NORM for
		/// non-looping BGM and MIN for everything else.
		/// </summary>
		public const int NORM_PRIORITY = 1;
		public const int MAX_PRIORITY = 2;

		// メンバー変数----------------------------
		// 音声データ
		internal AudioClip data_ = null;
		// サウンドの種類
		internal int type_;
		// ループ回数
		internal int loop_;
		// 再生プライオリティ
		internal int          priority_;
		public abstract void Play(int volume, bool mute);
		public abstract void SetVolume(int volume, bool mute);
		public abstract void Stop();
		public abstract int GetState();

		//================================================
		/** サウンド名 */
		internal String name_ = String.Empty;
		/// <summary>
		/// Registers the instance in the static soundList_, where it stays referenced until Dispose
		/// removes it; priority starts at NORM and is recomputed on each Play.
		/// </summary>
		public SoundBase(AudioClip data, int type, int loop)
		{
			data_ = data;
			type_ = type;
			loop_ = loop;
			priority_ = NORM_PRIORITY;
			// アクティブサウンドリストに追加
			soundList_.AddElement(this);
		}

		//--------------------------------------------
		/** 再生中のサウンドリスト */
		protected static Vector soundList_ = new Vector();

		//--------------------------------------------
		/** サウンドトラック */
		protected AudioSource track_
		{
			get {
				// Looked up on every access, so it follows the player's current mapping rather
				// than a cached source.
				var player = SoundPlayer.GetInstance();
				return player.GetAudioSource(this);
			}
		}

		//--------------------------------------------
		/** サウンドトラック */
		protected int state_ {
			get {
				if(object.ReferenceEquals(data_, null)) return NO_DATA;
				// A sound with a clip but no bound source reports PAUSED, the same as one whose
				// source has stopped.
				if(object.ReferenceEquals(track_, null)) return PAUSED;

				// isPlaying is read inside RunOnUiThread, and the boxed result is cast back to
				// bool.
				var state = (bool) IApplication.GetCurrentApp().RunOnUiThread(()=>{
				                                                               	return track_.isPlaying;
					}, true);
				if(state){
					return PLAYING;
				}else{
					return PAUSED;
				}
			}
		}

		//------------------------------------------------
		/** サウンド名の設定 */
		public void SetName(String name)
		{
			name_ = name;
		}

		//------------------------------------------------
        /** サウンド名の取得 */
        public String GetName()
        {
        	return name_;
        }

		//--------------------------------------------
		/** データを開放 */
		public virtual void Dispose()
		{
			// The clip is unloaded through RunOnUiThread before the fields are cleared, and only
			// when a clip is held.
			if(!object.ReferenceEquals(data_, null)){
				IApplication.GetCurrentApp().RunOnUiThread(()=>{
					Resources.UnloadAsset(data_);
				}, true);
			}
			data_ = null;
			// After disposal GetSoundType returns 0 and GetData returns null.
			type_ = 0;

			// アクティブサウンドリストから削除
			soundList_.RemoveElement(this);
		}

		//--------------------------------------------
		/** サウンドの種類 */
		public int GetSoundType()
		{
			return type_;
		}

		//--------------------------------------------
		/** サウンドの種類 */
		public void SetSoundType(int type)
		{
			type_ = type;
		}

		//--------------------------------------------
		/** サウンドのループ回数 */
		public int GetLoop()
		{
			return loop_;
		}

		//--------------------------------------------
		/** サウンドのループ回数 */
		public void SetLoop(int loop)
		{
			loop_ = loop;
			// Without a bound source only loop_ changes, and Play applies the loop setting later.
			// Here only LOOP_INFINITY makes the source loop, whereas Play loops for any value
			// other than LOOP_NONE.
			if(!object.ReferenceEquals(track_, null)){
				track_.loop = (loop == SoundPlayer.LOOP_INFINITY);
			}
		}

		//--------------------------------------------
		/** データ */
		public object GetData()
		{
			return data_;
		}

		//--------------------------------------------
	    // ToString
	    //--------------------------------------------
	    public override String ToString()
	    {
	    	// Example: name "bgm1" gives "[bgm1] " followed by the object's type name from base
	    	// ToString.
	    	return "[" + name_ + "] " + base.ToString();
	    }

	    //--------------------------------------------
	    // ハッシュコード取得
	    //--------------------------------------------
	    public override int GetHashCode()
	    {
	    	return base.GetHashCode();
	    }
	}

	//*******************************************************
	// OGGサウンド
	//*******************************************************
	public class SoundOGG : SoundBase
	{
		//--------------------------------------------
		/** コンストラクタ */
		private SoundOGG(AudioClip p, int type, int loop) : base(p, type, loop)
		{
		}

		//--------------------------------------------
		// InputStreamから生成
		//--------------------------------------------
		public static SoundOGG Load(java.io.InputStream stream)
		{
			// Only the file-name overload loads a clip; stream and byte-array input throw.
			throw new System.Exception("load:ストリームからのロードは対応していません。");
		}

		//--------------------------------------------
		// バイト配列から生成
		//--------------------------------------------
		public static SoundOGG Load(byte[] data)
		{
			throw new System.Exception("load:バイナリからのロードは対応していません。");
		}

		//--------------------------------------------
		// ファイル名指定で生成
		//--------------------------------------------
		public static SoundOGG Load(String file)
		{
			// Resources.Load takes a path without extension, so text after the last dot is
			// dropped: "se/click.ogg" becomes "se/click", and a name with no dot is used
			// unchanged.
			var i = file.LastIndexOf('.');
			if(i != -1){
				file = file.Substring(0, i);
			}
			return (SoundOGG) IApplication.GetCurrentApp().RunOnUiThread(()=>{
					// Resources.Load returns null when no asset matches, which gives a sound whose
					// GetState is NO_DATA. New sounds start as non-looping SE until SetSoundType
					// or SetLoop change them.
					AudioClip data = Resources.Load<AudioClip>(file);
					return new SoundOGG(data, SoundPlayer.TYPE_SE, SoundPlayer.LOOP_NONE);
				}, true);
		}

		//------------------------------------------------
		/** 再生の開始 */
		public override void Play(int volume, bool mute)
		{
			// The whole start runs in one RunOnUiThread call. Any exception is logged when
			// Config.PRINT is set and the sound is stopped, so a failed start gives its port back.
			IApplication.GetCurrentApp().RunOnUiThread(()=>{
				SoundPlayer player = SoundPlayer.GetInstance();
				try {
					//--------------------------------------
					// 既に演奏中の場合は演奏位置を戻す
					//--------------------------------------
					if (track_ != null && state_ == PLAYING && track_.isPlaying) {
						// 音量の設定
						SetVolume(volume, mute);
						// 再生位置
						track_.time = 0;
						// Replaying a sound that is already playing only refreshes its volume and
						// rewinds it, and keeps its port and list entry.
						return;
					}

					// プレイヤを停止
					Stop();

					//--------------------------------------
					// ミュート中はSEを抑制
					//--------------------------------------
					if (type_ == SoundPlayer.TYPE_SE) {
						// A muted sound effect returns after Stop, so it stays silent and holds no
						// port. A muted BGM still starts, and SetVolume gives it volume 0.
						if (mute) {
							return;
						}
					}


					//--------------------------------------
					// プライオリティ、ポート取得
					//--------------------------------------
					if (loop_ != SoundPlayer.LOOP_NONE) {
						// Example: a BGM with LOOP_NONE gets NORM_PRIORITY, and an SE with any
						// loop value other than LOOP_NONE gets MAX_PRIORITY.
						priority_ = MAX_PRIORITY;
					} else {
						if (type_ == SoundPlayer.TYPE_BGM) {
							priority_ = NORM_PRIORITY;
						} else {
							priority_ = MIN_PRIORITY;
						}
					}
					int port = player.GetPort(priority_);
					// -1 means no port is available for this priority, and the sound stays
					// stopped.
					if (port == -1) {
						return;
					}
					// The port is cleared before SetPort binds this sound to it; SetVolume and the
					// loop setting below reach the source through track_.
					player.RemovePort(port);

					//--------------------------------------
					// プレイヤ生成
					//--------------------------------------
					player.SetPort(port, this);
					// 音量の設定
					SetVolume(volume, mute);
					track_.loop = ! (loop_ == SoundPlayer.LOOP_NONE);

					// 常駐リストに登録
					if (loop_ != SoundPlayer.LOOP_NONE) {
						// Stop uses the same loop_ test to take the sound off the playing list.
						player.AddPlayingList(this);
					}

					track_.Play();
				} catch (System.Exception e) {
					if (bririlin.common.cfg.Config.PRINT) {
						bririlin.unity.util.Log.Info(e);
					}
					Stop();
				}
			}, true);
		}

		//------------------------------------------------
		/** 音量の設定 */
		public override void SetVolume(int volume, bool mute)
		{
			// The null check runs before the UI-thread call, so the volume of an unbound sound is
			// ignored; Play sets it again after binding.
			if(track_ == null) return;

			IApplication.GetCurrentApp().RunOnUiThread(()=>{
				// In the editor, volume is cut to a tenth with integer arithmetic: 200 becomes 20.
				if(bririlin.common.cfg.Config.UNITY_EDITOR) volume = volume * 10 / 100;
				try {
					if(mute){
						track_.volume = 0;
					}else{
						// Volume maps onto 0 to 1 by division by 255: 255 gives 1.0 and 127 gives
						// about 0.5.
						track_.volume = volume / 255.0f;
					}
				} catch (System.Exception e) {
					if (bririlin.common.cfg.Config.PRINT) {
						bririlin.unity.util.Log.Info(e);
					}
					Stop();
				}
			}, true);
		}

		//------------------------------------------------
		/** 再生を終了する */
		public override void Stop()
		{
			IApplication.GetCurrentApp().RunOnUiThread(()=>{
				try {
					SoundPlayer player = SoundPlayer.GetInstance();
					//--------------------------------------
					// プレイヤーを停止
					//--------------------------------------
					if (track_ != null) {
						// Without a bound source, only the port release and list removal run.
						track_.Stop();
					}

					// ポート開放
					player.RemovePort(this);

					// 常駐BGMを削除
					if (loop_ != SoundPlayer.LOOP_NONE) {
						// Non-looping sounds are never added to the playing list, so only looping
						// ones are removed from it.
						player.RemovePlayingList(this);
					}
				} catch (System.Exception e) {
					// Errors are logged only when Config.PRINT is set, and are otherwise ignored.
					if (bririlin.common.cfg.Config.PRINT) {
						bririlin.unity.util.Log.Info(e);
					}
				}
			}, true);
		}

		//------------------------------------------------
				/** データを開放 */
		public override void Dispose()
		{
			// Stopping first releases the port and list entry while the clip is still loaded;
			// base.Dispose then unloads the clip and removes the sound from soundList_.
			Stop();
			base.Dispose();
		}

		//--------------------------------------------
		/** 状態を取得する */
		public override int GetState()
		{
			return state_;
		}
	}
}
