/*
 * Finishes the form: after base cleanup it disposes and drops each event resource, then runs any
 * pending delayed event's script. Resume only defers to the base.
 */
using main;
using bririlin;
using bririlin.unity.ui;
using game;
using UnityEngine;

namespace form
{
	public partial class SubForm:MyFormBase
	{
		//==========================================================================================
		// 終了処理
		//------------------------------------------------------------------------------------------
		public override bool Finish()
		{
			base.Finish();

			// リソースマネージャの破棄
			if ( resEvents_ != null )
			{
				for ( var i = resEvents_.Length - 1; i >= 0; i-- )
				{
					if ( resEvents_[i] != null )
					{
						resEvents_[i].Dispose();
					}
					// Each slot is cleared, whether or not it was disposed, before the array
					// reference itself is dropped.
					resEvents_[i] = null;
				}
				resEvents_ = null;
			}

			if ( delayEvent_ != null )
			{
				// Stored before the script executes, so the value is already in save data when the
				// script runs.
				apdat_.save_.ints[main.AppData.SAVEI_RIDE_TALK_CHARA] = delayEvent_.rideChara_;
				apdat_.ExecuteScript( apdat_.GetDelayScript( delayEvent_.delayId_ ), true, delayEvent_.args_, delayEvent_.argi_, delayEvent_.line_ );
			}

			return true;
		}

		public override bool Resume()
		{
			base.Resume();
			
			return true;
		}
	}
}
