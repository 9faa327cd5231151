/*
 * A single shared sound manager that keeps volume, mute and master-volume settings per sound type,
 * a list of sounds in play, and a pool of AudioSource ports on one GameObject. GetInstance builds
 * it on first use, and the constructor's Init creates the GameObject, four ports and the default
 * settings. Play hands each sound its type's combined volume and mute, and SetVolume or SetMute
 * push changed settings to every listed sound of that type. GetPort, SetPort and RemovePort lend
 * AudioSources to sounds, reclaiming finished ones first and otherwise taking one from a
 * low-priority sound. SetPortMax grows or shrinks the pool.
 */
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
	public class SoundPlayer
	{
		//------------------------------------------------
		// 定数定義
		//------------------------------------------------
		/** 最大音量 */
		public const int MAX_VOLUME = 255;
		/** 優先度 */
		public const int MAX_PRIO = 255;
		/** サウンドの種類 */
		public const int TYPE_BGM = 0;
		/// <summary>
		/// TYPE_BGM and TYPE_SE index volume_, mute_ and masterVolume_, which all have TYPE_MAX
		/// entries; any other type value throws IndexOutOfRangeException where those arrays are
		/// read.
		/// </summary>
		public const int TYPE_SE = 1;
		public const int TYPE_MAX = 2;
		/** ループ回数 */
		public const int LOOP_NONE = 0;
		public const int LOOP_INFINITY = -1;
		public const int LOOP_MAX = 255;

		//--------------------------------------------
		// メンバー変数
		//--------------------------------------------
		/** シングルトン */
		private static SoundPlayer instance_;
		/** 再生中BGMリスト */
		private Vector/*<SoundBase>*/     playingList_;
		/** ボリューム */
		private int[] volume_ = new int[TYPE_MAX];
		/** ミュート */
		private bool[] mute_ = new bool[TYPE_MAX];
		/** マスターボリューム */
		private int[] masterVolume_ = new int[TYPE_MAX];

		// プレイヤーポート
		internal Port[] port_;

		/** サウンドの一時停止 */
		private bool suspend_;
		private SoundBase[] suspendSoundList_;
		/** アプリケーションの一時停止 */
		private bool suspend2_;
		/// <summary>
		/// Set once in Init; while true, Play returns without starting anything.
		/// </summary>
		private bool  isSilentMode_;
		private bool  isOtherAudioPlay_;

		//--------------------------------------------
		// コンストラクタ
		//--------------------------------------------
		private SoundPlayer()
		{
			// The constructor is private, so GetInstance is the only way an instance is made.
			this.Init();
		}
		static SoundPlayer()
		{
		}

		//--------------------------------------------
		/** 初期化 */
		protected void Init()
		{
			// Every port's AudioSource lives on this one GameObject; SetPortMax finds it again by
			// the name "SoundPlayer".
			var go = new GameObject("SoundPlayer");
			playingList_ = new Vector();

			// ボリューム、ミュート関連
			volume_[0] = 127;
			volume_[1] = 127;
			mute_[0] = false;
			mute_[1] = false;
			// SetMasterVolume clamps master volume to 0 or 1, so it switches a type off or on: the
			// value sent to sounds is 127 * 1 = 127 by default, or 0 when the master is 0.
			masterVolume_[0] = 1;
			masterVolume_[1] = 1;

			//-----------------------------
			// ポートの初期化
			//-----------------------------
			port_ = new Port[4];
			// Four ports to start with; playOnAwake is off so a new AudioSource never starts by
			// itself.
			for (int i = 0; i < port_.Length; i++) {
				port_[i] = new Port();
				port_[i].component = go.AddComponent<AudioSource>();
				port_[i].component.playOnAwake = false;
			}

			//-----------------------------
			// サイレントモード判定
			//-----------------------------
			isSilentMode_ = IsSilentMode();

			//-----------------------------
			// 他音楽プレイヤー再生中判定
			//-----------------------------
			UpdateOtherAudioPlay();
		}

		//--------------------------------------------
		/** SEを常駐リストに追加 */
		internal void AddPlayingList(SoundBase sb)
		{
			// The Contains check keeps each sound in the list once, so SetVolume and StopAll reach
			// it exactly once.
			if(!playingList_.Contains(sb)){
				playingList_.AddElement(sb);
			}
		}

		//------------------------------------------------
		/** 再生中BGMリスト */
		protected Vector GetPlayingList()
		{
			return playingList_;
		}

		//--------------------------------------------
		/** SEを常駐リストから削除 */
		internal void RemovePlayingList(SoundBase sb)
		{
			// Removes the first match, and does nothing if the sound is not listed.
			playingList_.RemoveElement(sb);
		}

		//------------------------------------------------
		/** 解放 */
		public void Dispose()
		{
			if (instance_ == null) {
				return;
			}
			StopAll();
			instance_ = null;
		}

		//------------------------------------------------
		/** インスタンスを取得 */
		public static SoundPlayer GetInstance()
		{
			if (instance_ == null) {
				instance_ = new SoundPlayer();
			}
			return instance_;
		}

		//------------------------------------------------
		/** SoundPlayerを初期化 */
		public static void Init(bool usePort)
		{
			// Disposing first stops all listed sounds and clears instance_, so GetInstance then
			// builds a fresh SoundPlayer with new ports and default settings.
			if (instance_ != null) {
				instance_.Dispose();
			}
			instance_ = GetInstance();
		}

		//------------------------------------------------
		/** ボリュームの設定 */
		public void SetVolume(int type, int volume)
		{
			// The raw volume is stored; what listed sounds receive is volume times master. For
			// example, volume 200 with master 0 sends 0.
			volume_[type] = volume;
			for (int i = 0; i < playingList_.Size(); i++) {
				SoundBase sb = (SoundBase) playingList_.ElementAt(i);
				if (type == sb.type_) {
					sb.SetVolume(volume_[type] * masterVolume_[type], mute_[type]);
				}
			}
		}

		//------------------------------------------------
		/** ミュートの設定 */
		public void SetMute(int type, bool mute)
		{
			// Only listed sounds of this type are updated; sounds played later read mute_ in Play.
			mute_[type] = mute;
			for (int i = 0; i < playingList_.Size(); i++) {
				SoundBase sb = (SoundBase) playingList_.ElementAt(i);
				if (type == sb.type_) {
					sb.SetVolume(volume_[type] * masterVolume_[type], mute_[type]);
				}
			}
		}

		//------------------------------------------------
		/** ミュートの取得 */
		public bool IsMute(int type)
		{
			return mute_[type];
		}

		//------------------------------------------------
		/** ボリュームとミュートを再反映 */
		public void ReflectVolumeAndMute()
		{
			// Re-sends the stored settings unchanged, so sounds added to the list since the last
			// change are brought in line.
			SetVolume(TYPE_BGM, volume_[TYPE_BGM]);
			SetMute(TYPE_BGM, mute_[TYPE_BGM]);
			SetVolume(TYPE_SE, volume_[TYPE_SE]);
			SetMute(TYPE_SE, mute_[TYPE_SE]);
		}

		//------------------------------------------------
		/** サウンドの再生 */
		public void Play(SoundBase s)
		{
			if (isSilentMode_) {
				return;
			}
			s.Play(volume_[s.type_] * masterVolume_[s.type_], mute_[s.type_]);
		}

		//------------------------------------------------
		/** サウンドの停止 */
		public void Stop(SoundBase s)
		{
			s.Stop();
		}

		//------------------------------------------------
		/** 全てのサウンドを停止 */
		public void StopAll()
		{
			// Removing each sound after Stop keeps the loop moving even if Stop leaves the sound
			// in the list.
			while (!playingList_.IsEmpty()) {
				SoundBase sb = (SoundBase) playingList_.FirstElement();
				sb.Stop();
				playingList_.RemoveElement(sb);
			}
			playingList_.RemoveAllElements();
		}

		//------------------------------------------------
		/** アプリケーションの再開 */
		public void Resume()
		{
			// Resume and Suspend only flip suspend2_; calling either twice in a row changes
			// nothing the second time.
			if (!suspend2_) {
				return;
			}
			suspend2_ = false;
		}

		//------------------------------------------------
		/** アプリケーションの一時停止 */
		public void Suspend()
		{
			if (suspend2_) {
				return;
			}
			suspend2_ = true;
		}

		//------------------------------------------------
		/** ポートの獲得 */
		internal int GetPort(int priority)
		{
			// First pass: any port that holds a sound whose AudioSource is no longer playing is
			// freed.
			int socket;
			for (socket = 0; socket < port_.Length; socket++) {
				if (port_[socket].sound != null) {
					if (!port_[socket].component.isPlaying) {
						RemovePort(socket);
					}
				}
			}
			// Second pass: the first free port wins.
			for (int i = 0; i < port_.Length; i++) {
				Port port = port_[i];
				if (port.sound == null) {
					return i;
				}
			}
			// Third pass: every port is taken, so none has a null sound. The port to take is the
			// first whose sound priority equals the lowest value from 0 up to the requested
			// priority. For example, with priorities 3, 5, 2, 7, a request at 4 returns port 2,
			// and a request at 1 returns -1.
			for (int i = 0; i <= priority; i++) {
				for (int j = 0; j < port_.Length; j++) {
					Port port = port_[j];
					if (port.sound.priority_ == i) {
						return j;
					}
				}
			}
			return -1;
		}

		//------------------------------------------------
		/** AudioSourceを取得 */
		internal AudioSource GetAudioSource(SoundBase sound)
		{
			// Only the first port that holds this sound is returned, or null if no port holds it.
			foreach (var port in port_)
			{
				if(port.sound == sound){
					return port.component;
				}
			}
			return null;
		}

		//------------------------------------------------
		/** ポートに指定されたplayerを削除する */
		internal void RemovePort(int port)
		{
			// Clearing the clip detaches the audio data; a null sound marks the port as free for
			// GetPort.
			port_[port].component.clip = null;
			port_[port].sound = null;
		}

		//------------------------------------------------
		/** ポートに指定されたplayerを削除する */
		internal void RemovePort(SoundBase sound)
		{
			// Every port that holds the sound is freed, not only the first.
			for (int i = 0; i < port_.Length; i++) {
				Port port = port_[i];
				if (port.sound == sound) {
					RemovePort(i);
				}
			}
		}

		//------------------------------------------------
		/** ポートにplayerを設定 */
		internal void SetPort(int port, SoundBase sound)
		{
			// Any earlier occupant is freed first. The clip is only assigned here; nothing starts
			// playing.
			if (port_[port].sound != null) {
				RemovePort(port);
			}
			port_[port].component.clip = sound.data_;
			port_[port].sound = sound;
		}

		//------------------------------------------------
		/** サイレントモードかどうか */
		public bool IsSilentMode()
		{
			bool r = false;
			return r;
		}

		//------------------------------------------------
		/** 受信 */
		public void OnReceive(System.Object context, System.Object intent)
		{
		}

		//--------------------------------------------
		/** マスターボリュームを設定 */
		private void SetMasterVolume(int type, int vol)
		{
			if (vol < 0) vol = 0;
			if (vol > 1) vol = 1;
			// type % 2 picks the master slot, but SetVolume then indexes with the original type,
			// so only 0 and 1 work end to end.
			masterVolume_[type % 2] = vol;
			SetVolume(type, volume_[type]);
		}

		//--------------------------------------------
		/** 他プレイヤーの演奏判定 */
		public bool IsOtherAudioPlay()
		{
			UpdateOtherAudioPlay();
			return isOtherAudioPlay_;
		}

		//------------------------------------------------
		/** 他プレイヤーの演奏判定 */
		public void UpdateOtherAudioPlay()
		{
		}

		//--------------------------------------------
		/** 各ポートを最大いくつ使用できるかを指定する */
		public void SetPortMax(int max)
		{
			if (max == port_.Length) {
				return;
			}
			GameObject go = GameObject.Find("SoundPlayer");
			Port[] temp = new Port[max];
			// Ports below the new size are kept with their sounds. The rest are freed and their
			// AudioSources destroyed: 4 to 2 keeps ports 0 and 1, and 4 to 6 keeps all four and
			// adds two new ones.
			for (int i = 0; i < port_.Length; i++) {
				if (i < temp.Length) {
					temp[i] = port_[i];
				} else {
					RemovePort(i);
					AudioSource.Destroy(port_[i].component);
				}
			}
			for (int i = 0; i < temp.Length; i++) {
				if (temp[i] != null) {
					continue;
				}
				temp[i] = new Port();
				temp[i].component = go.AddComponent<AudioSource>();
				temp[i].component.playOnAwake = false;
			}
			port_ = temp;
		}

		//--------------------------------------------
		/** ポートの取得 */
		public int GetPortMax()
		{
			return port_.Length;
		}

		//------------------------------------------------
		//サウンド再生用ポートクラス
		//------------------------------------------------
		internal class Port
		{
			/// <summary>
			/// The AudioSource lent to whichever SoundBase is in sound; a null sound means the port
			/// is free.
			/// </summary>
			internal AudioSource component;
			internal SoundBase sound;
		}
	}
}
