/*
 * Abstract base that opens the Lobi chat or ranking screen through the native plugin. Open first
 * checks IsEnabled, saves all game data, builds a binary payload with WriteSendData, packs it with
 * IntentUtil and hands it to BririlinPlugin.LaunchLobi, logging any exception instead of throwing.
 * Subclasses supply the score table and decide whether use outside Japan is allowed. The shared
 * instance_ is only read here, so a subclass has to assign it for GetInstance to return anything.
 */
using System;

namespace bririlin.unity.system.lobi {
	using java.io;
	using java.util;

	using bririlin.common.cfg;

	using bririlin.unity.native;

	using bririlin.unity.util;

	public abstract class LobiManager {

        public const int TYPE_CHAT = 0;
        public const int TYPE_RANKING = 1;

		protected static LobiManager instance_;

        private SecureString country_;

        protected LobiManager() {
            // The country is read once, at construction, from the default locale, so IsEnabled
            // never sees a later locale change.
            this.country_ = new SecureString(JLocale.GetDefault().GetCountry());
        }

        // LobiManager のインスタンスを取得します。
		// $return Lobi Manager
		public static LobiManager GetInstance() {
            return LobiManager.instance_;
        }

        protected abstract long[][] GetScoreList();

        protected abstract bool IsGlobal();

        /// <summary>
        /// Payload layout: PID as int, then number as long, and for ranking only a row count
        /// followed by each row's length and its longs. For example, rows {5,7} and {9} add 2, 2,
        /// 5, 7, 1, 9 after the header.
        /// </summary>
        private byte[] WriteSendData(int type, int number) {

            ByteArrayOutputStream output = new ByteArrayOutputStream();
            StreamUtil.WriteInt(output, Config.PID);
            StreamUtil.WriteLong(output, (long)number);
            if (type == TYPE_RANKING) {
                long[][] ret = GetScoreList();
                StreamUtil.WriteInt(output, ret.Length);
                for (int i=0; i<ret.Length; i++) {
                    long[] scores = ret[i];
                    StreamUtil.WriteInt(output, scores.Length);
                    for (int j=0; j<scores.Length; j++) {
                        StreamUtil.WriteLong(output, scores[j]);
                    }
                }
            }
            return output.ToByteArray();
        }

        public void Open(int type, int number) {

            if (!IsEnabled()) {
                return;
            }

            BririlinBase bririlin = BririlinBase.GetInstance();
            // Game state is persisted before the plugin hands control to the Lobi screen.
            bririlin.SaveAll();

            SecureString data = IntentUtil.PackSendData(WriteSendData(type, number));

            try {
                BririlinPlugin.LaunchLobi((string)data, type, number);
            } catch (Exception e) {
                Log.Info("LobiManager: Open Lobi failed.");
                if (Config.PRINT) {
                    Log.Info(e);
                }
            }
        }

        public bool IsEnabled() {
            // Builds that are not global only work on devices whose locale country is JP.
            if (!IsGlobal() && !country_.Equals("JP")) {
                return false;
            }
            return true;
        }
	}
}
