namespace bririlin.unity.ui
{
	/// <summary>
	/// サウンドの種類 (SoundBase.SetSoundType).
	/// </summary>
	public interface ISound
	{
		const int SoundType0BGM = 0;
		const int SoundType1SE = 1;
	}
}
