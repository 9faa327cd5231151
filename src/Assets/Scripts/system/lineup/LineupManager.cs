/*
 * Keeps one lazily created MyLineup in the base class's shared slot, and the parameterless Start
 * forwards to Start(1).
 */
using bririlin.unity.system.lineup.ui;
using system.lineup;

namespace system.lineup
{
public class MyLineup : LineupManager {
	internal MyLineup() {
	}

	public static MyLineup GetInstance() {
		if (LineupManager.instance_ == null) {
			LineupManager.instance_ = new MyLineup();
		}
		return (MyLineup)LineupManager.instance_;
	}

	public void Start() {
		Start(1);
	}
}
}
