// Вид фоновой музыки: обычная или боевая
public enum BackMusicType
{
	/// <summary>
	/// DEFAULT is 0, so an unset field of this type means normal music.
	/// </summary>
	DEFAULT,
	BATTLE
}
