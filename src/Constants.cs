/// <summary>
/// SelectedLevel -1 is the tutorial and 0 to 2 the three levels.
/// </summary>
public class Constants {
	public enum LevelAlias { Tutorial = -1, Farm, Quarry, Forest }
}
