// Settings the game's scenes and scripts share; only the members the dispenser reads and writes.
public class SharedSettings
{
		static public int LoadLevel;
		static public int scenceStart;
		static public float positionX;
		static public string strMode;
}
